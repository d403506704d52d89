/*
 * Error of a Facebook login that may upgrade a guest, with one of six codes and a description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USLoginFBWithGuestUpgradeError : USError<USLoginFBWithGuestUpgradeError.ErrorCode>
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			UserCancelled,
			FBAuthFailed,
			UnsupportedProfileVersion,
			ParsingError
		}

		/// <summary>
		/// With no description given, the code's enum name is used, so UserCancelled reads
		/// "UserCancelled".
		/// </summary>
		public USLoginFBWithGuestUpgradeError(ErrorCode code) : this(code, code.ToString()) { }

		public USLoginFBWithGuestUpgradeError(ErrorCode code, string description) : base(code, description) { }
	}
}
