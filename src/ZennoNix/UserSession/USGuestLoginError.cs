/*
 * Error of a guest login with one of its own four codes and a description.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USGuestLoginError : USError<USGuestLoginError.ErrorCode>
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			UnsupportedProfileVersion,
			ParsingError
		}

		/// <summary>
		/// With no description given, the code's enum name is used, so ParsingError reads
		/// "ParsingError".
		/// </summary>
		public USGuestLoginError(ErrorCode code) : this(code, code.ToString()) { }

		public USGuestLoginError(ErrorCode code, string description) : base(code, description) { }
	}
}
