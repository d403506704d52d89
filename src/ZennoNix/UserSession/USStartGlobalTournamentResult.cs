/*
 * Holds the started global tournament session event that the start request returns.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USStartGlobalTournamentResult
	{
		public UPStartedGlobalTournamentSessionEvent Evnt { get; set; }
	}
}
