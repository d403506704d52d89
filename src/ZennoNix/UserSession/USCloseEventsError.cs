/*
 * Failure of closing events, with the shared session request error codes.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USCloseEventsError : USBaseSessionalRequestError
	{
		public USCloseEventsError(ErrorCode code) : base(code) { }
		public USCloseEventsError(ErrorCode code, string description) : base(code, description) { }
	}
}
