/*
 * Shows a cloth's cell with one extra line, its maximum stamina bonus, on top of the shared
 * InventoryItemDataProvider behaviour.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class ClothesDataProvider : InventoryItemDataProvider<Cloth>
	{
		public ClothesDataProvider(Cloth item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_MAX_STAMINA_BONUS", m_item.XmlModel.MaximumStaminaBonus);
		}
	}
}
