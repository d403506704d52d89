/*
 * Error for a promos request, built on the sessional request error's codes and description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGetPromosError : USBaseSessionalRequestError
	{
		public USGetPromosError(ErrorCode code) : base(code) { }
		public USGetPromosError(ErrorCode code, string description) : base(code, description) { }
	}
}
