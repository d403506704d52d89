/*
 * Shows a tournament invitation with the linked tournament's name as its only parameter line.
 */
using System.Collections.Generic;
using iGUI;
using ZennoNix.Catalog;

namespace ZennoNix.ShopAndInventory
{
	public class TournamentInvitationDataProvider : InventoryItemDataProvider<TournamentInvitation>
	{
		public TournamentInvitationDataProvider(TournamentInvitation item) : base(item)
		{
		}

		protected override void AddParams(List<ItemParameterGUI> result)
		{
			// With no linked tournament, no line is added and the parameter array stays empty.
			if (m_item.Tournament != null)
			{
				AddParam(result, "IDS_ITEM_DESC_TOURNAMENT", m_item.Tournament.XmlModel.Name);
			}
		}
	}
}
