/*
 * Error for a user-exists check, built on the sessional request error's codes and description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USIsUserExistError : USBaseSessionalRequestError
	{
		public USIsUserExistError(ErrorCode code) : base(code) { }
		public USIsUserExistError(ErrorCode code, string description) : base(code, description) { }
	}
}
