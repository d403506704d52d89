/*
 * Error for a server-version request, built on the sessional request error's codes and
 * description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetServerVersionError : USBaseSessionalRequestError
	{
		public USGetServerVersionError(ErrorCode code) : base(code) { }
		public USGetServerVersionError(ErrorCode code, string description) : base(code, description) { }
	}
}
