/*
 * Shop cell for baits whose parameters include pack size; the buy button adds one pack to the
 * inventory and plays the buy sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class BaitsShopCellController : ShopItemCellController<Baits> 
	{
		public BaitsShopCellController( Baits baits ) : base( baits, new BaitsDataProvider( baits, displayPackSize: true )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData, 1 );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
