namespace ZennoNix.UserProfile
{
	/// <summary>
	/// The end of a global tournament the player took part in, with its final standings.
	/// </summary>
	public class UPGlobalTournamentResultEvent : UPEvent
	{
		public UPGlobalTournamentResultEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			Tournament = new UPGlobalTournament(eventRaw.@params.tournament);
		}

		public UPGlobalTournament Tournament { get; private set; }

		public override string ToString()
		{
			return base.ToString() + "/" + Tournament;
		}
	}
}
