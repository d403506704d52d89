/*
 * Error of a profile update, with one of five codes and a description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USUpdateProfileError : USError<USUpdateProfileError.ErrorCode>
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			SessionExpired,
			ProfileUpdatedOnAnotheDevice,
			ParsingError
		}

		/// <summary>
		/// With no description given, the code's enum name is used as the description.
		/// </summary>
		public USUpdateProfileError(ErrorCode code) : this(code, code.ToString()) { }

		public USUpdateProfileError(ErrorCode code, string description) : base(code, description) { }
	}
}
