/*
 * Error of upgrading a guest profile, with one of nine codes and a description, plus an array of
 * initial events that can be set on it after construction.
 */
using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USGuestProfileUpgradeError : USError<USGuestProfileUpgradeError.ErrorCode>
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			SessionExpired,
			FBAuthCancelled,
			FBAuthFailed,
			FBProfileAlreadyExist,
			GuestReAuthFailed,
			UnsupportedProfileVersion,
			ParsingError
		}

		/// <summary>
		/// With no description given, the code's enum name is used instead.
		/// </summary>
		public USGuestProfileUpgradeError(ErrorCode code) : this(code, code.ToString()) { }

		public USGuestProfileUpgradeError(ErrorCode code, string description) : base(code, description) { }

		public UPEvent[] InitialEvents { get; set; }
	}
}
