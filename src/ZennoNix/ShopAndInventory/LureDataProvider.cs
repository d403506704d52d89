/*
 * Shows a lure's cell with its pack size, taken from XmlModel.Number, and details listing the fish
 * species that the helper builds from the lure's FishSpecies.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class LureDataProvider : InventoryItemDataProvider<Lure>
	{
		public LureDataProvider(Lure item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_PACK_SIZE", m_item.XmlModel.Number);
		}

		public override ItemParameterGUI[] GetDetails()
		{
			return ShopAndInventoryHelper.GetFishDetailsForBaitsOrLures(m_item.FishSpecies);
		}
	}
}
