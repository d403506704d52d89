using iGUI;
using ZennoNix.Catalog;
using UnityEngine;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// Cell data of a fish stock in the shop: the species, its stock price and its selling price.
	/// </summary>
	public class FishStockDataProvider : IItemCellDataProvider
	{
		private readonly FishSpecies m_fishSpecies;

		public FishStockDataProvider(FishSpecies fishSpecies)
		{
			m_fishSpecies = fishSpecies;
		}

		public string GetName()
		{
			return m_fishSpecies.XmlModel.Name;
		}

		public ItemParameterGUI[] GetParams()
		{
			return new ItemParameterGUI[] {
				new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_FISH_SELLING_PRICE", m_fishSpecies.XmlModel.SellingPrice))
			};
		}

		public ItemParameterGUI[] GetDetails()
		{
			return new ItemParameterGUI[0];
		}

		public void GetCost(out int amount, out Currency currency)
		{
			var price = m_fishSpecies.XmlModel.BuyingPrice;
			ShopAndInventoryHelper.ExtractCost(price == null ? new ZennoNix.Catalog.XMLModel.Cost() : price.Cost, out amount, out currency);
		}

		/// <summary>
		/// Fish stocks have no unlock conditions of their own.
		/// </summary>
		public UnlockConditionVariants GetUnlockConditions()
		{
			return null;
		}

		public ZennoNix.Catalog.XMLModel.Asset GetImageAsset()
		{
			return m_fishSpecies.XmlModel.Image;
		}

		public Texture2D GetImageTexture()
		{
			return null;
		}

		public bool DisplayCaviar()
		{
			return false;
		}

		public bool DisplayBroken()
		{
			return false;
		}
	}
}
