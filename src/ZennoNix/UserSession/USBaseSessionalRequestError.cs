/*
 * Error codes for requests made within a session, including an expired session; the other request
 * errors here derive from it.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USBaseSessionalRequestError : USError<USBaseSessionalRequestError.ErrorCode>
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			SessionExpired,
			ParsingError,
			UnsupportedVersions
		}

		/// <summary>
		/// Without a description, the code's enum name serves as one.
		/// </summary>
		public USBaseSessionalRequestError(ErrorCode code) : this(code, code.ToString()) { }

		public USBaseSessionalRequestError(ErrorCode code, string description) : base(code, description) { }
	}
}
