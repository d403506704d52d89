/*
 * Shop cell for rods; the buy button hands the rod to BuyItem without a count, then plays the buy
 * sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class RodShopCellController : ShopItemCellController<Rod> 
	{
		public RodShopCellController( Rod rod ) : base( rod, new RodDataProvider( rod )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
