using iGUI;
using ZennoNix.Catalog;
using System;
using UnityEngine;

namespace ZennoNix.ShopAndInventory
{
    /// <summary>
    /// Class sets up inventory cell with given cell data provider.
    /// Used in inventory (last tab)
    /// </summary>
    public class CustomInventoryItemCellController<T> : IItemCellController, IInventoryItemCellController where T : ICustomInventoryItem
    {
        /// <summary>
        /// Assigned in SetupItemCell. SetupDetailsSheet and SetupActionSheet read its rects, so
        /// both need the cell set up first.
        /// </summary>
        protected iGUI.SmartPrefab<iGUISmartPrefab_ItemObject>  m_itemCell;
        protected T                                             m_data;
        protected IItemCellDataProvider                         m_dataProvider;

        /// <summary>
        /// Basic custom inventory item constructor
        /// </summary>
        /// <param name="item">Custom inventory item</param>
        /// <param name="dataProvider">Item data provider</param>
        public CustomInventoryItemCellController( T item, IItemCellDataProvider dataProvider )
        {
            m_data = item;
            m_dataProvider = dataProvider;
        }

        #region IInventoryItemCellController

        /// <summary>
        /// Event for manipulate button clicked => inventory should be reloaded
        /// </summary>
        public event System.Action ManipulateClicked;

        /// <summary>
        /// Event used to show shop when not enough money. Custom inventory cells should never call it.
        /// </summary>
        public event System.Action NotEnoughMoney;

        /// <summary>
        /// Event used to show shop when not enough coins. Custom inventory cells should never call it.
        /// </summary>
        public event System.Action NotEnoughCoins;
        #endregion


        public object GetData()
        {
            return m_data;
        }

        /// <summary>
        /// Fills inventory item cell with proper data
        /// </summary>
        /// <param name="itemCell">Item cell to fill</param>
        public void SetupItemCell(iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> itemCell)
        {
            m_itemCell = itemCell;
            itemCell.Script.SetItemName(m_dataProvider.GetName());
            itemCell.Script.SetItemParams(m_dataProvider.GetParams());
            // The asset takes precedence. The provider's texture is used only when there is no
            // asset.
            Catalog.XMLModel.Asset image = m_dataProvider.GetImageAsset();
            if(image != null)
            {
                itemCell.Script.SetItemImage(image);
            }
            else
            {
                itemCell.Script.SetItemImage(m_dataProvider.GetImageTexture());
            }
            itemCell.Script.SetBackColor(iGUISmartPrefab_ItemObject.BackColor.Green);
            // -1 means "not countable". A countable item keeps its real count, even 0, and that
            // count changes the button label.
            int count = -1;
            if(m_data.IsCountable())
            {
                count = m_data.GetCount();
            }
            if(m_dataProvider.DisplayCaviar())
            {
                itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.Roe);
            }
            else
            {
                itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.None);
            }
            // The button appears only for sellable or usable items. Pressing it only raises
            // ManipulateClicked. The sell and use choices themselves are built in
            // SetupActionSheet.
            if(HaveActions() == true)
            {
                string buttonText;
                if(count != -1)
                {
                    //inventory item is countable
                    buttonText = Localization.Translate("IDS_BUTTON_USE_COUNTABLE", count);
                }
                else
                {
                    //inventory item is not countable
                    buttonText = Localization.Translate("IDS_BUTTON_USE");
                }
                // Example: a countable item with count 5 gets IDS_BUTTON_USE_COUNTABLE formatted
                // with 5. A non-countable item gets plain IDS_BUTTON_USE.
                itemCell.Script.SetButton(iGUISmartPrefab_ItemObject.ButtonColor.Blue, buttonText, OnManipulateClicked);
            }
            else
            {
                itemCell.Script.SetNoButton();
            }
            itemCell.Script.SetItemClickAction(ShowDetails);
        }

        /// <summary>
        /// Sets up 'details' popup 
        /// </summary>
        /// <param name="actionSheet">Popup to setup</param>
        public virtual void SetupDetailsSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet)
        {
            ShopAndInventoryHelper.FillActionSheetWithDetailsAndShow(actionSheet.Script, m_dataProvider.GetDetails(), m_itemCell.Script.GetItemButtonAbsoluteRect());
        }

        /// <summary>
        /// Checks if item is usable or sellable
        /// </summary>
        /// <returns>True when item can be sold or used, false otherwise</returns>
        private bool HaveActions()
        {
            // Drives both the cell button here and which rows SetupActionSheet adds.
            return m_data.IsSellable() || m_data.IsUsable();
        }

        /// <summary>
        /// Default sell function - should be overriden in derived classes.
        /// Sell one item.
        /// </summary>
        protected virtual void Sell()
        {
        }

        /// <summary>
        /// Default sell function - should be overriden in derived classes.
        /// Sell all items from that cell.
        /// </summary>
        protected virtual void SellAll()
        {
        }

        /// <summary>
        /// Default use function - should be overriden in derived classes.
        /// Use the item.
        /// </summary>
        protected virtual void Use()
        {
        }

        /// <summary>
        /// Sets up actions popup
        /// </summary>
        /// <param name="actionSheet">Popup to setup</param>
        public void SetupActionSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet)
        {
            iGUISmartPrefab_ActionSheet popup = actionSheet.Script;
            // Rows are rebuilt on each call so they match the current count and flags.
            popup.SetElementsCount(0); //remove all elements from popup and add new ones
            if( m_data.IsSellable() == true )
            {
                int count = -1;
                if(m_data.IsCountable() == true)
                {
                    //user has this item in bunch
                    count = m_data.GetCount();
                }

                int amount;
                iGUI.Currency currency;
                // One item, or an unknown number, gets a single SELL row. A count of 0 is not -1
                // or 1, so it falls into the SELL ONE / SELL ALL branch.
                if(count == -1 || count == 1)
                {
                    //user has one or unspecified number of items, only offer SELL
                    string sellButtonText = Localization.Translate("IDS_BUTTON_SELL");
                    // Price for one unit. The "+" prefix shows the amount gained.
                    m_data.GetSellPrice(1, out amount, out currency);
                    // The lambda closes the popup first, then calls the virtual Sell. Sell does
                    // nothing unless a derived class overrides it.
                    popup.AddButton(sellButtonText, "+" + amount, currency, true, () => { popup.Dismiss(); Sell(); });
                }
                else
                {
                    //user has more than one item, offer SELL ONE and SELL ALL
                    string sellOneButtonText = Localization.Translate("IDS_BUTTON_SELL_ONE");
                    m_data.GetSellPrice(1, out amount, out currency);
                    popup.AddButton(sellOneButtonText, "+" + amount, currency, true, () => { popup.Dismiss(); Sell(); });
                    string sellAllButtonText = Localization.Translate("IDS_BUTTON_SELL_ALL");
                    // The stack price comes from the item for the whole count. For example, count
                    // 4 asks GetSellPrice(4, ...); nothing here multiplies the single price.
                    m_data.GetSellPrice(count, out amount, out currency);
                    popup.AddButton(sellAllButtonText, "+" + amount, currency, true, () => { popup.Dismiss(); SellAll(); });
                }
            }
            // Checked separately from sellable, so an item that is both gets its sell rows first
            // and then Use.
            if( m_data.IsUsable() == true )
            {
                //user can just USE that item
                string useButtonText = Localization.Translate("IDS_BUTTON_USE");
                // CanUse() is passed as the button's flag alongside the text and callback.
                popup.AddButton(useButtonText, m_data.CanUse(), () => { popup.Dismiss(); Use(); });
            }
            // Sized once all rows are added, then anchored to the cell's action button.
            popup.AutoSize();
            popup.SetPosition(m_itemCell.Script.GetActionButtonAbsoluteRect());
        }

        /// <summary>
        /// Called when user clicks manipulate button (Sell or Use) on any inventory cell
        /// </summary>
        private void OnManipulateClicked()
        {
            if( ManipulateClicked != null )
            {
                ManipulateClicked();
            }
        }

        /// <summary>
        /// Called when there was not enough money when use button was clicked
        /// </summary>
        private void OnNotEnoughMoney()
        {
            if( NotEnoughMoney != null )
            {
                NotEnoughMoney();
            }
        }

        /// <summary>
        /// Called when there was not enough coins when use button was clicked
        /// </summary>
        private void OnNotEnoughCoins()
        {
            if( NotEnoughCoins != null )
            {
                NotEnoughCoins();
            }
        }

        /// <summary>
        /// Called when user clicks item cell
        /// </summary>
        protected virtual void ShowDetails()
        {
            iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> popup = PopupBase.Create<iGUISmartPrefab_ActionSheet>();
            SetupDetailsSheet(popup);
        }
    }
}
