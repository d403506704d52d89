using System;

namespace ZennoNix.UserSession
{
	public class USAutoLoginError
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

		public USAutoLoginError(ErrorCode code) : this(code, code.ToString()) { }

		public USAutoLoginError(ErrorCode code, string description)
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
