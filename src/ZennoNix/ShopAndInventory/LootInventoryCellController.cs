using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using UnityEngine;

namespace ZennoNix.ShopAndInventory
{
    /// <summary>
    /// Controller class for loot inventory item/cell
    /// </summary>
    public class LootInventoryCellController : IItemCellController, IInventoryItemCellController
    {
        /// <summary>
        /// Assigned in SetupItemCell. SetupDetailsSheet reads its rect, so details can only be
        /// shown after the cell has been set up.
        /// </summary>
        protected iGUI.SmartPrefab<iGUISmartPrefab_ItemObject>  m_itemCell;
        protected LootInventoryItem                             m_data;
        protected IItemCellDataProvider                         m_dataProvider;

        private iGUISmartPrefab_ItemObject.BackColor            m_backColor; // Cell background color should be different for different inventories

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="item">Inventory item</param>
        /// <param name="color">Color for background</param>
        public LootInventoryCellController(LootInventoryItem item, iGUISmartPrefab_ItemObject.BackColor color)
        {
            m_data = item;
            // The same object is held through two types.
            m_dataProvider = item;
            m_backColor = color;
        }

        #region IInventoryItemCellController

        /// <summary>
        /// Event for manipulate button clicked => inventory should be reloaded
        /// </summary>
        public event System.Action ManipulateClicked;

        /// <summary>
        /// Event used to show shop when not enough money. Loot cells should never call it.
        /// </summary>
        public event System.Action NotEnoughMoney;

        /// <summary>
        /// Event used to show shop when not enough coins. Loot cells should never call it.
        /// </summary>
        public event System.Action NotEnoughCoins;
        #endregion

        public object GetData()
        {
            return m_data;
        }

        /// <summary>
        /// Fills all loot item cell with proper data
        /// </summary>
        /// <param name="itemCell">Item cell to fill</param>
        public void SetupItemCell(iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> itemCell)
        {
            m_itemCell = itemCell;
            // When the count is zero or negative, the cell stays blank: no name, params or image.
            // It still gets its background and click action below.
            if(m_data.GetCount() > 0)
            {
                itemCell.Script.SetItemName(m_dataProvider.GetName());
                itemCell.Script.SetItemParams(m_dataProvider.GetParams());
                itemCell.Script.SetItemImage(m_dataProvider.GetImageAsset());
            }
            else
            {
                itemCell.Script.SetItemName(string.Empty);
                itemCell.Script.SetItemParams(null);
                itemCell.Script.SetItemImage((Texture2D)null);
            }
            // Loot never shows the roe icon, whatever the provider reports.
            itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.None);
            itemCell.Script.SetBackColor(m_backColor);
            // Loot cells get no action button. Loot has no sell or use action here.
            itemCell.Script.SetNoButton();
            // A click still opens details, even on a blank cell.
            itemCell.Script.SetItemClickAction(ShowDetails);
        }

        /// <summary>
        /// Sets up`show details` popup
        /// </summary>
        /// <param name="actionSheet">Show details popup</param>
        public void SetupDetailsSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet)
        {
            // Anchored to the cell's item button, so SetupItemCell must have run first.
            ShopAndInventoryHelper.FillActionSheetWithDetailsAndShow(actionSheet.Script, m_dataProvider.GetDetails(), m_itemCell.Script.GetItemButtonAbsoluteRect());
        }

        /// <summary>
        /// Sets up `loot` version of action popup which is empty
        /// </summary>
        /// <param name="actionSheet">Action popup - should be empty</param>
        public void SetupActionSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet)
        {
            // Loot has no actions to offer, so the sheet is closed as soon as it is handed over.
            actionSheet.Script.Dismiss();
        }

        /// <summary>
        /// Called by action sheet popup when Sell or Use button clicked
        /// </summary>
        private void OnManipulateClicked()
        {
            if(ManipulateClicked != null)
            {
                ManipulateClicked();
            }
        }

        /// <summary>
        /// Called by action sheet popup when there was not enough money when use button was clicked
        /// </summary>
        private void OnNotEnoughMoney()
        {
            if(NotEnoughMoney != null)
            {
                NotEnoughMoney();
            }
        }

        /// <summary>
        /// Called by action sheet popup when there was not enough coins when use button was clicked
        /// </summary>
        private void OnNotEnoughCoins()
        {
            if(NotEnoughCoins != null)
            {
                NotEnoughCoins();
            }
        }

        /// <summary>
        /// Called when loot item is pressed
        /// </summary>
        protected virtual void ShowDetails()
        {
            // do not show "loot" popup - it does not make sense
            iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> popup = PopupBase.Create<iGUISmartPrefab_ActionSheet>();
            // A new popup is created on every click.
            SetupDetailsSheet(popup);
        }
    }
}
