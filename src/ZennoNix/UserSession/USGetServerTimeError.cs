/*
 * Error for a server-time request, built on the sessional request error's codes and description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetServerTimeError : USBaseSessionalRequestError
	{
		public USGetServerTimeError(ErrorCode code) : base(code) { }
		public USGetServerTimeError(ErrorCode code, string description) : base(code, description) { }
	}
}
