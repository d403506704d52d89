/*
 * Supplies a shop cell with a building's catalog data: name, description, image, cost and unlock
 * conditions come straight from the wrapped Building and its XmlModel, while GetParams builds
 * localized income and bonus lines. GetImageTexture returns null, so the image asset is the only
 * picture offered, and no caviar or broken marker is ever shown.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;
using UnityEngine;

namespace ZennoNix.ShopAndInventory
{
	/// <summary>
	/// Cell data of a building in the shop: its price, locks and what it yields.
	/// </summary>
	public class BuildingDataProvider : IItemCellDataProvider
	{
		private readonly Building m_building;

		public BuildingDataProvider(Building building)
		{
			m_building = building;
		}

		public string GetName()
		{
			return m_building.XmlModel.Name;
		}

		public ItemParameterGUI[] GetParams()
		{
			// Lines appear in a fixed order (coin income, bait generation, client bonus, energy
			// bonus), and each one is skipped when absent, so a building with none yields an empty
			// array, not null.
			var result = new List<ItemParameterGUI>();
			var xml = m_building.XmlModel;
			if (xml.CoinsIncome != null)
			{
				result.Add(new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_COINS_INCOME", xml.CoinsIncome.IncomeAmount,
					ShopAndInventoryHelper.GetCollectionPeriodString(xml.CoinsIncome.CollectionPeriod))));
			}
			if (xml.BaitGeneration != null)
			{
				result.Add(new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_BAIT_GENERATION", xml.BaitGeneration.Amount,
					ShopAndInventoryHelper.GetCollectionPeriodString(xml.BaitGeneration.CollectionPeriod))));
			}
			// Bonuses of zero or below are left out: a MaximumClientsBonus of 0 adds nothing,
			// while 3 adds one line carrying 3.
			if (xml.MaximumClientsBonus > 0)
			{
				result.Add(new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_MAX_CLIENTS_BONUS", xml.MaximumClientsBonus)));
			}
			if (xml.MaximumEnergyBonus > 0)
			{
				result.Add(new ItemParameterGUI(Localization.Translate("IDS_ITEM_DESC_MAX_ENERGY_BONUS", xml.MaximumEnergyBonus)));
			}
			return result.ToArray();
		}

		public ItemParameterGUI[] GetDetails()
		{
			return new ItemParameterGUI[] { new ItemParameterGUI(m_building.XmlModel.Description) };
		}

		public void GetCost(out int amount, out Currency currency)
		{
			// A missing Cost is replaced by a new empty Cost, so ExtractCost always receives an
			// object and sets both out values.
			ShopAndInventoryHelper.ExtractCost(m_building.XmlModel.Cost ?? new ZennoNix.Catalog.XMLModel.Cost(), out amount, out currency);
		}

		public UnlockConditionVariants GetUnlockConditions()
		{
			return m_building.UnlockConditionVariants;
		}

		public ZennoNix.Catalog.XMLModel.Asset GetImageAsset()
		{
			return m_building.XmlModel.Image;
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
