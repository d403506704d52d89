/*
 * Shop cell for reel-and-line items; the buy button calls BuyItem with the item and no count, then
 * plays the buy sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class ReelAndLineShopCellController : ShopItemCellController<ReelAndLine> 
	{
		public ReelAndLineShopCellController( ReelAndLine reelAndLine ) : base( reelAndLine, new ReelAndLineDataProvider( reelAndLine )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
