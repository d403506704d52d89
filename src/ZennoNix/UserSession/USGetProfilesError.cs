/*
 * Failure of fetching profiles, with the shared session request error codes.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetProfilesError : USBaseSessionalRequestError
	{
		public USGetProfilesError(ErrorCode code) : base(code) { }
		public USGetProfilesError(ErrorCode code, string description) : base(code, description) { }
	}
}
