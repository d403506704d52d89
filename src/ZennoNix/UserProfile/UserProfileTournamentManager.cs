using ZennoNix.Catalog;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The player's part in the catalog tournaments: joining one uses up an invitation to it, and
	/// the places taken are kept.
	/// </summary>
	public class UserProfileTournamentManager
	{
		private UserProfileManager m_manager;

		public UserProfileTournamentManager(UserProfileManager manager)
		{
			m_manager = manager;
		}

		public UPProfile Profile { get; set; }

		private UPTournament GetOrCreateState(Tournament tournament)
		{
			UPTournament state = Profile.Tournaments.GetObjectByIdentifier(tournament.XmlModel.id);
			if (state == null)
			{
				state = new UPTournament(tournament);
				Profile.Tournaments.AddObject(state);
			}
			return state;
		}

		public void CompeteTournament(Tournament tournament)
		{
			foreach (UPBaseItem item in Profile.TournamentInvitationItems)
			{
				if (((TournamentInvitation)item.BaseItemType).Tournament == tournament)
				{
					UPTournamentInvitation invitation = (UPTournamentInvitation)item;
					invitation.Amount -= 1;
					if (invitation.Amount <= 0)
					{
						Profile.Items.RemoveObject(invitation);
					}
					break;
				}
			}
			GetOrCreateState(tournament).Competed += 1;
			m_manager.UpdateProfile();
		}

		/// <summary>
		/// Place is zero-based: 0 is a win. The catalog's prize for the place is paid.
		/// </summary>
		public void FinishTournamentAtPlace(Tournament tournament, int place)
		{
			UPTournament state = GetOrCreateState(tournament);
			if (place < state.BestPlace)
			{
				state.BestPlace = place;
			}
			if (place == 0)
			{
				state.Won += 1;
			}
			if (place < tournament.Prizes.Length)
			{
				m_manager.Inventory.ReceiveReward(tournament.Prizes[place]);
			}
			m_manager.UpdateProfile();
		}
	}
}
