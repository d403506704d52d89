/*
 * Failure of fetching global tournaments; without a description, the session error code's name
 * serves as one.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetGlobalTournamentsError : USBaseSessionalRequestError
	{
		public USGetGlobalTournamentsError(ErrorCode code) : base(code) { }
		public USGetGlobalTournamentsError(ErrorCode code, string description) : base(code, description) { }
	}
}
