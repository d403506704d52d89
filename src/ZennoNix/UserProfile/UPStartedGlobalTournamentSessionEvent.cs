using System;

namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The server's answer to starting a global tournament: its code and the session that runs.
	/// </summary>
	public class UPStartedGlobalTournamentSessionEvent
	{
		public UPStartedGlobalTournamentSessionEvent(GlobalTournamentCode code, string tournamentId, string sessionId, int castsLeft, DateTime startTime)
		{
			Code = code;
			TournamentId = tournamentId;
			SessionId = sessionId;
			CastsLeft = castsLeft;
			StartTime = startTime;
		}

		public GlobalTournamentCode Code { get; private set; }
		public string TournamentId { get; private set; }
		public string SessionId { get; private set; }
		public int CastsLeft { get; private set; }
		public DateTime StartTime { get; private set; }
	}
}
