using System;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// A shop cell: asks for the store when the player lacks shiners or coins for the item.
	/// </summary>
	public interface IShopItemCellController
	{
		event Action NotEnoughMoney;

		event Action NotEnoughCoins;
	}
}
