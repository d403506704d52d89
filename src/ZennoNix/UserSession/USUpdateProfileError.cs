using System;

namespace ZennoNix.UserSession
{
	public class USUpdateProfileError
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			SessionExpired,
			ProfileUpdatedOnAnotheDevice,
			ParsingError
		}

		public USUpdateProfileError(ErrorCode code) : this(code, code.ToString()) { }

		public USUpdateProfileError(ErrorCode code, string description)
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
