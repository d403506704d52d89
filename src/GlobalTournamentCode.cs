/// <summary>
/// Answer codes of the server's global tournament requests.
/// </summary>
public enum GlobalTournamentCode
{
	OK,
	ACTIVE_SESSION_FOUND,
	TOURNAMENT_NOT_FOUND,
	TOURNAMENT_IS_OVER,
	SESSION_IS_OVER,
	SESSION_NOT_FOUND
}
