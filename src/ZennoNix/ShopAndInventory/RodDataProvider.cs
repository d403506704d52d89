/*
 * Shows a rod's cell with two lines, power and then length, in that order; the rest of the cell
 * data comes from the base provider.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class RodDataProvider : InventoryItemDataProvider<Rod>
	{
		public RodDataProvider(Rod item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_ROD_POWER", m_item.XmlModel.Power);
			AddParam(result, "IDS_ITEM_DESC_ROD_LENGTH", m_item.XmlModel.Length);
		}
	}
}
