/*
 * Failure of creating a new user, using the session request error codes unchanged.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USCreateNewUserError : USBaseSessionalRequestError
	{
		public USCreateNewUserError(ErrorCode code) : base(code) { }
		public USCreateNewUserError(ErrorCode code, string description) : base(code, description) { }
	}
}
