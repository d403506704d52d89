using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// A caught fish in the inventory: sold for its weight, or put into an owned lake.
	/// </summary>
	public class FishInventoryItem : IItemCellDataProvider, ICustomInventoryItem
	{
		public FishInventoryItem(UPFish fish)
		{
			Fish = fish;
		}

		public UPFish Fish { get; private set; }

		public bool IsCountable() { return false; }
		public int GetCount() { return 1; }
		public bool IsSellable() { return true; }

		public void GetSellPrice(int count, out int amount, out Currency currency)
		{
			UserProfileManager.GetInstance().Inventory.GetSellPrice(Fish, out amount, out currency);
		}

		public bool IsUsable() { return true; }

		/// <summary>
		/// A fish can go into a lake only on the home site, with the breeding pond built and an owned lake to take it.
		/// </summary>
		public bool CanUse()
		{
			return !UserProfileManager.GetInstance().IsInLocation() && UserProfileManager.GetInstance().Lakes.IsFishAddingUnlocked()
				&& UserProfileManager.GetInstance().Lakes.GetLakeToAddFish(Fish.Species) != null;
		}

		public string GetName() { return Fish.Species.XmlModel.Name; }

		public ItemParameterGUI[] GetParams()
		{
			return new ItemParameterGUI[] { new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_WEIGHT", Fish.Weight.ToString("0.00"))) };
		}

		public ItemParameterGUI[] GetDetails() { return null; }

		public void GetCost(out int amount, out Currency currency)
		{
			GetSellPrice(1, out amount, out currency);
		}

		public UnlockConditionVariants GetUnlockConditions() { return null; }
		public Asset GetImageAsset() { return Fish.Species.XmlModel.Image; }
		public UnityEngine.Texture2D GetImageTexture() { return null; }
		public bool DisplayCaviar() { return Fish.Roe; }
		public bool DisplayBroken() { return false; }
	}
}
