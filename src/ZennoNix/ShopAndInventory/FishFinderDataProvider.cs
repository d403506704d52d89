/*
 * Shows a fish finder's cell with its maximum charge as the only parameter line; all other cell
 * data comes from the base provider.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class FishFinderDataProvider : InventoryItemDataProvider<FishFinder>
	{
		public FishFinderDataProvider(FishFinder item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_FISH_FINDER_CHARGE", m_item.XmlModel.MaxCharge);
		}
	}
}
