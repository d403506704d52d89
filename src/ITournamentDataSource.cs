using System;

/// <summary>What the fishing screen's tournament panel and end popup show of a running tournament.</summary>
public interface ITournamentDataSource
{
	string PanelTitle { get; }
	bool CastsBased { get; }
	TimeSpan TimeToFinish { get; }
	int CastsLeft { get; }
	ICompetitorDataSource[] Standings { get; }
	int PlayerPlace { get; }
	int CompetitorsCount { get; }
	string VictoryConditionDescription { get; }
	string ResultFormat { get; }
}
