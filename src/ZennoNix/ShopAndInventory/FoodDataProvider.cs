/*
 * Shows a food's cell with its energy bonus as the only parameter line; the rest comes from the
 * base provider.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class FoodDataProvider : InventoryItemDataProvider<Food>
	{
		public FoodDataProvider(Food item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_ENERGY_BONUS", m_item.XmlModel.EnergyBonus);
		}
	}
}
