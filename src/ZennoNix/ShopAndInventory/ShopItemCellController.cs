using System;
using iGUI;

namespace ZennoNix.ShopAndInventory
{
    /// <summary>
    /// Special controller for shops.
    /// </summary>
	public class ShopItemCellController<T> : IItemCellController, IShopItemCellController
    {
        protected T m_itemData;
        /// <summary>
        /// Supplies every value the cell and sheets display.
        /// </summary>
        private IItemCellDataProvider m_dataProvider;

        /// <summary>
        /// Assigned in SetupItemCell. SetupDetailsSheet and SetupLockedSheet read its rects, so
        /// they need the cell set up first.
        /// </summary>
        private iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> m_itemCell; // reference to current prefab

        /// <summary>
        /// Creates controller for shop item. This controller is passed to cells in view controller
        /// </summary>
        /// <param name="itemData"> Catalog Entity Or Catalog Entity Group</param>
        /// <param name="itemCellDataProvider">Helper class that extracts needed data from Catalog items/groups</param>
        public ShopItemCellController(T itemData, IItemCellDataProvider itemCellDataProvider)
        {
            m_itemData = itemData;
            m_dataProvider = itemCellDataProvider;
        }

        #region IShopItemCellController

        /// <summary>
        /// Event used to show shop when here is not enough money
        /// </summary>
		public event Action NotEnoughMoney;

		/// <summary>
		/// Event used to show shop when there is not enough coins
		/// </summary>
		public event Action NotEnoughCoins;

		#endregion
		

		#region IItemCellController

		public object GetData()
        {
            return m_itemData;
        }

		/// <summary>
		/// Fills data in given cell prefab
		/// </summary>
		/// <param name="itemCell">Cell prefab</param>
		public void SetupItemCell(iGUI.SmartPrefab<iGUISmartPrefab_ItemObject> itemCell)
        {
            //get data from helper object
            m_itemCell = itemCell;
            itemCell.Script.SetItemName(m_dataProvider.GetName());
            itemCell.Script.SetItemParams(m_dataProvider.GetParams());
            Catalog.XMLModel.Asset image = m_dataProvider.GetImageAsset();
            if (image != null)
            {
                itemCell.Script.SetItemImage(image);
            }
            else
            {
                itemCell.Script.SetItemImage(m_dataProvider.GetImageTexture());
            }

            //Check and setup caviar icon
            if (m_dataProvider.DisplayCaviar())
            {
                itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.Roe);
            }
            else
            {
                itemCell.Script.SetIcon(iGUISmartPrefab_ItemObject.ItemIcon.None);
            }

            //Check if item is locked and what currency is used to buy
            //Look for all locked options and select Currency to display as this was first action to unlock Item
            bool itemIsLocked = false;
            string reasonInfo = null;
            int amount;
            iGUI.Currency currency;
            // Cost is read once. It is used both for the funds check and for the price shown on
            // the button.
            m_dataProvider.GetCost(out amount, out currency);

            //check additional locks
            if (!itemIsLocked)
            {
                // Checks run in a fixed order: additional locks, then unlock conditions, then
                // funds. The first that locks wins, so its reason is the one shown.
                AdditionalLockReason[] additionalLockReasons = GetAdditionalLockReasons();
                // Null and empty both mean no extra lock. Only the first reason's short text is
                // used.
                if (additionalLockReasons != null && additionalLockReasons.Length > 0)
                {
                    itemIsLocked = true;
                    reasonInfo = additionalLockReasons[0].ShortDescription;
                }
            }

            //check unlock conditions
            if (!itemIsLocked)
            {
                Catalog.UnlockConditionVariants unlockConditions = m_dataProvider.GetUnlockConditions();
                // A null result means there are no conditions to meet. Only an explicit false
                // result locks the item.
                var result = ShopAndInventoryHelper.CheckUnlockConditionVariantsNullable(unlockConditions);

                if (result != null && result.Result == false)
                {
                    itemIsLocked = true;
                    reasonInfo = ShopAndInventoryHelper.GetLockedButtonTitle(result);
                }
            }

            //check enough currency
            if (!itemIsLocked)
            {
                // Too few funds lock the cell but leave reasonInfo null, so the red button shows
                // the price instead of a reason.
                var userHaveEnoughFunds = UserProfileManager.GetInstance().Resource.HaveEnoughMoneyOrCoins(amount, currency);
                if(userHaveEnoughFunds == false)
                {
                    itemIsLocked = true;
                    reasonInfo = null;
                }
            }

            //setup
            if (itemIsLocked == true)
            {
                itemCell.Script.SetBackColor(iGUISmartPrefab_ItemObject.BackColor.Red);
                // Both red variants open the locked sheet through Locked, never Buy.
                if (reasonInfo == null)
                {
                    itemCell.Script.SetButton(iGUISmartPrefab_ItemObject.ButtonColor.Red, amount, currency, Locked);
                }
                else
                {
                    itemCell.Script.SetButton(iGUISmartPrefab_ItemObject.ButtonColor.Red, reasonInfo, Locked);
                }
            }
            else
            {
                itemCell.Script.SetBackColor(iGUISmartPrefab_ItemObject.BackColor.Green);
                // Only an unlocked item gets a button wired to Buy.
                itemCell.Script.SetButton(iGUISmartPrefab_ItemObject.ButtonColor.Green, amount, currency, Buy);
            }
            itemCell.Script.SetItemClickAction(ShowDetails);
        }

        /// <summary>
        /// Sets up `show details` popup
        /// </summary>
        /// <param name="actionSheet">Show details popup</param>
        public void SetupDetailsSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet)
        {
            // Anchored to the cell's item button rect.
            ShopAndInventoryHelper.FillActionSheetWithDetailsAndShow(actionSheet.Script, m_dataProvider.GetDetails(), m_itemCell.Script.GetItemButtonAbsoluteRect());
        }

        /// <summary>
        /// Sets up 'locked'/'buy' popup
        /// </summary>
        /// <param name="actionSheet">Popup to setup</param>
        public void SetupLockedSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet)
        {
            int amount;
            iGUI.Currency currency;
            m_dataProvider.GetCost(out amount, out currency);

            // The sheet is given every lock source again plus the cost. It reports shortfalls
            // through the two callbacks, which forward to NotEnoughMoney and NotEnoughCoins.
            ShopAndInventoryHelper.FillActionSheetForBuyableEntity(actionSheet.Script, GetAdditionalLockReasons(), m_dataProvider.GetUnlockConditions(), amount, currency, OnNotEnoughMoney, OnNotEnoughCoins);
            // Sized before positioning, then anchored to the cell's action button.
            actionSheet.Script.AutoSize();
            actionSheet.Script.SetPosition(m_itemCell.Script.GetActionButtonAbsoluteRect());
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Returns additional lock reason for derived cell
        /// </summary>
        protected virtual AdditionalLockReason[] GetAdditionalLockReasons()
        {
            // Null means the item has no extra lock beyond unlock conditions and funds.
            return null;
        }

        /// <summary>
        /// Default buy function - should be overriden in derived classes.
        /// </summary>
        protected virtual void Buy()
        {
        }

        /// <summary>
        /// Called when user presses locked button
        /// </summary>
        protected virtual void Locked()
        {
            // A new popup is created on each press.
            iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> popup = PopupBase.Create<iGUISmartPrefab_ActionSheet>();
            SetupLockedSheet(popup);
        }

        /// <summary>
        /// Called when user clicks item
        /// </summary>
        protected virtual void ShowDetails()
        {
            iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> popup = PopupBase.Create<iGUISmartPrefab_ActionSheet>();
            SetupDetailsSheet(popup);
        }

        #endregion

        #region IShopItemCellController

        /// <summary>
		/// Called by sheet popup when user clicked buy coins and there is not enough of them in account
		/// </summary>
		private void OnNotEnoughCoins()
        {
			if( NotEnoughCoins != null )
			{
				NotEnoughCoins();
			}
		}

		/// <summary>
		/// Called by sheet popup when user clicked buy money and there is not enough of them in account
		/// </summary>
		private void OnNotEnoughMoney()
        {
			if( NotEnoughMoney != null )
			{
				NotEnoughMoney();
			}
		}

        #endregion
    }
}
