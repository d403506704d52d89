/*
 * Error of a global tournament fish request, with seven codes of its own, three of them for a rod,
 * reel or baits that is not set.
 */
using System;

namespace ZennoNix.UserSession
{
	public class USRequestGlobalTournamentFishError : USError<USRequestGlobalTournamentFishError.ErrorCode>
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

		/// <summary>
		/// With no description given, the code's enum name is used instead.
		/// </summary>
		public USRequestGlobalTournamentFishError(ErrorCode code) : this(code, code.ToString()) { }

		public USRequestGlobalTournamentFishError(ErrorCode code, string description) : base(code, description) { }
	}
}
