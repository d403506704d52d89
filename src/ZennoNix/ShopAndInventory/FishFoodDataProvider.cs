/*
 * Shows fish food with a duration line and, in place of the base's empty details, the fish species
 * it serves.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class FishFoodDataProvider : InventoryItemDataProvider<FishFood>
	{
		public FishFoodDataProvider(FishFood item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			// The duration is turned into a period string first, so the translation receives text
			// rather than the raw DurationTime.
			AddParam(result, "IDS_ITEM_DESC_FISH_FOOD_DURATION", ShopAndInventoryHelper.GetCollectionPeriodString(m_item.XmlModel.DurationTime));
		}

		public override ItemParameterGUI[] GetDetails()
		{
			return ShopAndInventoryHelper.GetFishDetailsForBaitsOrLures(m_item.FishSpecies);
		}
	}
}
