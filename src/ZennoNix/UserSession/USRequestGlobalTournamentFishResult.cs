/*
 * Holds one global tournament fish event: its code, unique fish number, casts left and catchable.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USRequestGlobalTournamentFishResult
	{
		public class FishEvent
		{
			public GlobalTournamentCode Code { get; set; }
			public string UniqueFishNumber { get; set; }
			public int CastsLeft { get; set; }
			public Minigame.Catchable Catchable { get; set; }

			public override string ToString()
			{
				// Joins the code, fish number and casts left with slashes and leaves Catchable
				// out.
				return Code + "/" + UniqueFishNumber + "/" + CastsLeft;
			}
		}

		public FishEvent Evnt { get; set; }
	}
}
