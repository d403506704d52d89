/*
 * Presents the player's catch statistics for one species as a read-only cell. Name and image come
 * from the species, and GetParams gives two lines: the heaviest weight with two decimals, then the
 * total caught. It has no details or unlock conditions and shows no markers.
 */
using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// The player's record for a fish species: how many were caught and the heaviest one.
	/// </summary>
	public class FishRecordInventoryItem : IItemCellDataProvider
	{
		public FishRecordInventoryItem(UPStatsFishSpecies fishStats)
		{
			FishStats = fishStats;
		}

		public UPStatsFishSpecies FishStats { get; private set; }

		public string GetName() { return FishStats.Species.XmlModel.Name; }

		public ItemParameterGUI[] GetParams()
		{
			// The weight is formatted with "0.00" before translation, so 3.456 is passed as
			// "3.46", using the current culture's separator.
			return new ItemParameterGUI[] {
				new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_WEIGHT", FishStats.MaxWeight.ToString("0.00"))),
				new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_PACK_SIZE", FishStats.Total))
			};
		}

		public ItemParameterGUI[] GetDetails() { return null; }

		public void GetCost(out int amount, out Currency currency)
		{
			// Reports a fixed zero in coins; no price is looked up.
			amount = 0;
			currency = Currency.Coins;
		}

		public UnlockConditionVariants GetUnlockConditions() { return null; }
		public Asset GetImageAsset() { return FishStats.Species.XmlModel.Image; }
		public UnityEngine.Texture2D GetImageTexture() { return null; }
		public bool DisplayCaviar() { return false; }
		public bool DisplayBroken() { return false; }
	}
}
