/*
 * Shop cell selling a fish species as stock; the buy button passes the species to BuyItem without
 * a count, then plays the buy sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class FishStockShopCellController : ShopItemCellController<FishSpecies> 
	{
		public FishStockShopCellController( FishSpecies fishSpecies ) : base( fishSpecies, new FishStockDataProvider( fishSpecies )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
