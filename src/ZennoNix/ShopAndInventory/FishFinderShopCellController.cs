/*
 * Shop cell for fish finders; the buy button calls BuyItem without a count, unlike bait or food
 * cells, and then plays the buy sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class FishFinderShopCellController : ShopItemCellController<FishFinder> 
	{
		public FishFinderShopCellController( FishFinder fishFinder ) : base( fishFinder, new FishFinderDataProvider( fishFinder )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
