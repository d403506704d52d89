/*
 * Result of catching a global tournament fish: one event, whose code is also its string form.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USCatchGlobalTournamentFishResult
	{
		public class CatchEvent
		{
			public GlobalTournamentCode Code { get; set; }

			public override string ToString()
			{
				return Code.ToString();
			}
		}

		public CatchEvent Evnt { get; set; }
	}
}
