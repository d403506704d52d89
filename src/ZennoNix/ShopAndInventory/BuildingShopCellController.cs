/*
 * Shop cell for buildings that, unlike the other shop cells, does not buy by itself: the buy
 * button raises an event for a listener to handle, and the cell is locked while the profile has no
 * valid empty slot for the building.
 */
using System;
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;


namespace ZennoNix.ShopAndInventory
{
    /// <summary>
    /// Special class for building shop cell. 
    /// Overrides GetAdditionalLockReasons for condition: avaiable empty slots for building, and buy action
    /// </summary>
	public class BuildingShopCellController : ShopItemCellController<Building> 
    {
        /// <summary>
        /// Listener that performs the purchase; if nothing is subscribed, the buy button does
        /// nothing.
        /// </summary>
        public Action<Building> BuyBuildingClicked;

		public BuildingShopCellController( Building building ) : base( building, new BuildingDataProvider( building )) 
		{
		}

		protected override void Buy()
		{
            if(BuyBuildingClicked != null)
            {
                BuyBuildingClicked(m_itemData);
            }
		}

		/// <summary>
		/// A null result means no extra lock; otherwise the single reason's short text becomes the
		/// red button title in the base class. Example: no slot for building.ichthyologist gives
		/// the generic short text and the fish-lab long text.
		/// </summary>
		protected override AdditionalLockReason[] GetAdditionalLockReasons()
		{
            AdditionalLockReason[] additionalLocks = null;
            if (!UserProfileManager.GetInstance().Buildings.AreThereValidEmptySlotsForBuilding(m_itemData))
            {
                string locDescription = Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_LONG");
                if (m_itemData.XmlModel.id.Equals("building.fishFarm"))
                {
                    locDescription = Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_LONG_FISH_FARM");
                }
                if (m_itemData.XmlModel.id.Equals("building.ichthyologist"))
                {
                    locDescription = Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_LONG_FISH_LAB");
                }

                if  (  (m_itemData.XmlModel.id.Equals("building.totalWeightCompetition"))
                    || (m_itemData.XmlModel.id.Equals("building.singleWeightCompetition"))
                    )
                {
                    locDescription = Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_LONG_RECORD_COMP");
                }

                additionalLocks = new AdditionalLockReason[]
                    {
                        new AdditionalLockReason(Localization.Translate("IDS_UNLOCK_CONDITION_NO_SLOTS_SHORT"), locDescription)
                    };
            }

            return additionalLocks;
        }
	}
}
