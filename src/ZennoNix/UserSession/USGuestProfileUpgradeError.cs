using System;
using ZennoNix.UserProfile;

namespace ZennoNix.UserSession
{
	public class USGuestProfileUpgradeError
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

		public USGuestProfileUpgradeError(ErrorCode code) : this(code, code.ToString()) { }

		public USGuestProfileUpgradeError(ErrorCode code, string description)
		{
			Code = code;
			ErrorDescription = description;
		}

		public ErrorCode Code { get; private set; }
		public string ErrorDescription { get; private set; }
		public UPEvent[] InitialEvents { get; set; }

		public override string ToString()
		{
			return Code + "/" + ErrorDescription;
		}
	}
}
