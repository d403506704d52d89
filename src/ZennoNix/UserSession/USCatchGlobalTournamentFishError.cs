/*
 * Failure of catching a fish in a global tournament; it reuses the session request error codes
 * unchanged.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USCatchGlobalTournamentFishError : USBaseSessionalRequestError
	{
		public USCatchGlobalTournamentFishError(ErrorCode code) : base(code) { }
		public USCatchGlobalTournamentFishError(ErrorCode code, string description) : base(code, description) { }
	}
}
