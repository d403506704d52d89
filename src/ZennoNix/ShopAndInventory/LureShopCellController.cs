/*
 * Shop cell for lures; the buy button adds one lure to the inventory, passing a count of one, then
 * plays the buy sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class LureShopCellController : ShopItemCellController<Lure> 
	{
		public LureShopCellController( Lure lure ) : base( lure, new LureDataProvider( lure )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData, 1 );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
