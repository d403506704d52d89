/*
 * Shows a reel-and-line cell with one strength line read from XmlModel.Strenght; other cell data
 * comes from the base provider.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class ReelAndLineDataProvider : InventoryItemDataProvider<ReelAndLine>
	{
		public ReelAndLineDataProvider(ReelAndLine item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_REEL_STRENGTH", m_item.XmlModel.Strenght);
		}
	}
}
