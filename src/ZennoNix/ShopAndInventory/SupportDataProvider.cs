/*
 * Shows a support's cell with its efficiency, read from XmlModel.Efficienty, as the only line; the
 * rest comes from the base provider.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class SupportDataProvider : InventoryItemDataProvider<Support>
	{
		public SupportDataProvider(Support item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_SUPPORT_EFFICIENCY", m_item.XmlModel.Efficienty);
		}
	}
}
