using System;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// An inventory cell: ManipulateClicked after equip, use, fix or sell, so the list is reloaded.
	/// </summary>
	public interface IInventoryItemCellController
	{
		event Action ManipulateClicked;

		event Action NotEnoughMoney;

		event Action NotEnoughCoins;
	}
}
