/*
 * Shows a drink's cell with a single stamina bonus line; everything else comes from the
 * InventoryItemDataProvider base.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class DrinkDataProvider : InventoryItemDataProvider<Drink>
	{
		public DrinkDataProvider(Drink item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			AddParam(result, "IDS_ITEM_DESC_STAMINA_BONUS", m_item.XmlModel.StaminaBonus);
		}
	}
}
