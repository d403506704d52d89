/*
 * Error for posting a custom event, built on the sessional request error's codes and description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USPostCustomEventError : USBaseSessionalRequestError
	{
		public USPostCustomEventError(ErrorCode code) : base(code) { }
		public USPostCustomEventError(ErrorCode code, string description) : base(code, description) { }
	}
}
