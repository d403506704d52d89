using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// A stock of fish in the inventory: sold fish by fish, or put into an owned lake.
	/// </summary>
	public class FishStockInventoryItem : IItemCellDataProvider, ICustomInventoryItem
	{
		public FishStockInventoryItem(UPLargeStockOfFishes fishStock)
		{
			FishStock = fishStock;
		}

		public UPLargeStockOfFishes FishStock { get; private set; }

		public bool IsCountable() { return true; }
		public int GetCount() { return FishStock.Count; }
		public bool IsSellable() { return true; }

		public void GetSellPrice(int count, out int amount, out Currency currency)
		{
			UserProfileManager.GetInstance().Inventory.GetSellPrice(FishStock, count, out amount, out currency);
		}

		public bool IsUsable() { return true; }

		/// <summary>
		/// No lake call takes a fish stock, so its Use stays off.
		/// </summary>
		public bool CanUse()
		{
			return false;
		}

		public string GetName() { return FishStock.Species.XmlModel.Name; }

		public ItemParameterGUI[] GetParams()
		{
			return new ItemParameterGUI[] { new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_PACK_SIZE", GetCount())) };
		}

		public ItemParameterGUI[] GetDetails() { return null; }

		public void GetCost(out int amount, out Currency currency)
		{
			GetSellPrice(1, out amount, out currency);
		}

		public UnlockConditionVariants GetUnlockConditions() { return null; }
		public Asset GetImageAsset() { return FishStock.Species.XmlModel.Image; }
		public UnityEngine.Texture2D GetImageTexture() { return null; }
		public bool DisplayCaviar() { return false; }
		public bool DisplayBroken() { return false; }
	}
}
