/*
 * Shop cell for support items; the buy button calls BuyItem without a count and plays the buy
 * sound, and the helper's property-item locks are checked before unlock conditions and funds.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class SupportShopCellController : ShopItemCellController<Support> 
	{
		public SupportShopCellController( Support support ) : base( support, new SupportDataProvider( support )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}

		protected override AdditionalLockReason[] GetAdditionalLockReasons()
		{
			return ShopAndInventoryHelper.GetAdditionalLocksForPropertyItem( m_itemData );
        }
	}
}
