using System;

namespace ZennoNix.UserSession
{
	public class USLoginFBWithGuestUpgradeError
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

		public USLoginFBWithGuestUpgradeError(ErrorCode code) : this(code, code.ToString()) { }

		public USLoginFBWithGuestUpgradeError(ErrorCode code, string description)
		{
			Code = code;
			ErrorDescription = description;
		}

		public ErrorCode Code { get; private set; }
		public string ErrorDescription { get; private set; }

		public override string ToString()
		{
			return Code + "/" + ErrorDescription;
		}
	}
}
