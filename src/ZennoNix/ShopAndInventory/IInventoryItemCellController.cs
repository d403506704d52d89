using System;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// An inventory cell: its button raises ManipulateClicked, and the popup then opens the cell's action sheet.
	/// </summary>
	public interface IInventoryItemCellController
	{
		event Action ManipulateClicked;

		void SetupActionSheet(iGUI.SmartPrefab<iGUISmartPrefab_ActionSheet> actionSheet);

		event Action NotEnoughMoney;

		event Action NotEnoughCoins;
	}
}
