/*
 * Shop cell for drinks; the buy button adds one drink to the inventory, passing a count of one,
 * then plays the buy sound.
 */
using UnityEngine;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.ShopAndInventory
{
	public class DrinkShopCellController : ShopItemCellController<Drink> 
	{
		public DrinkShopCellController( Drink drink ) : base( drink, new DrinkDataProvider( drink )) 
		{
		}

		protected override void Buy()
		{
			UserProfileManager.GetInstance().Inventory.BuyItem( m_itemData, 1 );
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.ButtonBuy);
		}
	}
}
