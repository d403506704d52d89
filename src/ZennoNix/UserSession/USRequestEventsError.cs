/*
 * Error for an events request, built on the sessional request error's codes and description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USRequestEventsError : USBaseSessionalRequestError
	{
		public USRequestEventsError(ErrorCode code) : base(code) { }
		public USRequestEventsError(ErrorCode code, string description) : base(code, description) { }
	}
}
