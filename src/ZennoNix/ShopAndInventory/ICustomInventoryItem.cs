using iGUI;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// An inventory entry that is not a catalog item (a caught fish, a fish stock, loot, a record):
	/// what its cell may offer.
	/// </summary>
	public interface ICustomInventoryItem
	{
		bool IsCountable();
		int GetCount();
		bool IsSellable();
		void GetSellPrice(int count, out int amount, out Currency currency);
		bool IsUsable();
		bool CanUse();
	}
}
