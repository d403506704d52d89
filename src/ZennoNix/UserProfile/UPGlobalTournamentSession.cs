namespace ZennoNix.UserProfile
{
	/// <summary>
	/// One player's session in a global tournament and its points.
	/// </summary>
	public class UPGlobalTournamentSession
	{
		public UPGlobalTournamentSession(string userId, string userName, float points)
		{
			UserId = userId;
			UserName = userName;
			Points = points;
		}

		public string UserId { get; private set; }
		public string UserName { get; private set; }
		public float Points { get; private set; }
	}
}
