/*
 * Shop cell for food; the buy button adds one food item to the inventory, passing a count of one,
 * then plays the buy sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class FoodShopCellController : ShopItemCellController<Food> 
	{
		public FoodShopCellController( Food food ) : base( food, new FoodDataProvider( food )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData, 1 );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
