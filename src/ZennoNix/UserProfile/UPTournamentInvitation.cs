/*
 * Wraps a tournament invitation item whose Amount reads and writes the count held in its raw JSON
 * data.
 */
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// Owned invitations to a tournament.
	/// </summary>
	public class UPTournamentInvitation : UPBaseItem, IUPCountableItem
	{
		public UPTournamentInvitation(TournamentInvitation type) : base(type)
		{
		}

		public UPTournamentInvitation(JMItem raw) : base(raw)
		{
		}

		public int Amount { get { return ItemRaw.amount; } set { ItemRaw.amount = value; } }
	}
}
