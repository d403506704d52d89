using System;

namespace ZennoNix.UserSession
{
	public class USRequestGlobalTournamentFishError
	{
		public enum ErrorCode
		{
			UnknownError,
			LostConnection,
			SessionExpired,
			ParsingError,
			RodIsNotSet,
			ReelIsNotSet,
			BaitsIsNotSet
		}

		public USRequestGlobalTournamentFishError(ErrorCode code) : this(code, code.ToString()) { }

		public USRequestGlobalTournamentFishError(ErrorCode code, string description)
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
