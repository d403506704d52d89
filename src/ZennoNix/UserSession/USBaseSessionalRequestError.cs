using System;

namespace ZennoNix.UserSession
{
	public class USBaseSessionalRequestError
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			SessionExpired,
			ParsingError,
			UnsupportedVersions
		}

		public USBaseSessionalRequestError(ErrorCode code) : this(code, code.ToString()) { }

		public USBaseSessionalRequestError(ErrorCode code, string description)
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
