/*
 * Shows a transport's cell with no parameter lines, using only the base provider's data.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class TransportDataProvider : InventoryItemDataProvider<Transport>
	{
		public TransportDataProvider(Transport item) : base(item)
		{
		}

	}
}
