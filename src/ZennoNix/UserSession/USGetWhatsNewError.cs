/*
 * Error for a what's-new request, built on the sessional request error's codes and description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetWhatsNewError : USBaseSessionalRequestError
	{
		public USGetWhatsNewError(ErrorCode code) : base(code) { }
		public USGetWhatsNewError(ErrorCode code, string description) : base(code, description) { }
	}
}
