/*
 * Automatic login's failure: one of six codes and a description, both held by USError.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USAutoLoginError : USError<USAutoLoginError.ErrorCode>
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			NoSavedCredentials,
			UserNotFound,
			UnsupportedProfileVersion,
			ParsingError
		}

		/// <summary>
		/// Uses the code's own name as description, so ToString gives "UserNotFound/UserNotFound".
		/// </summary>
		public USAutoLoginError(ErrorCode code) : this(code, code.ToString()) { }

		public USAutoLoginError(ErrorCode code, string description) : base(code, description) { }
	}
}
