/*
 * Error for starting a global tournament, built on the sessional request error's codes and
 * description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USStartGlobalTournamentError : USBaseSessionalRequestError
	{
		public USStartGlobalTournamentError(ErrorCode code) : base(code) { }
		public USStartGlobalTournamentError(ErrorCode code, string description) : base(code, description) { }
	}
}
