using System;

namespace ZennoNix.UserSession
{
	public class USGuestLoginError
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			UnsupportedProfileVersion,
			ParsingError
		}

		public USGuestLoginError(ErrorCode code) : this(code, code.ToString()) { }

		public USGuestLoginError(ErrorCode code, string description)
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
