/*
 * Shows the tournament held in m_tournament and redraws it when it is set and again on every Unity
 * frame, so the countdown moves without outside calls. Redraw does nothing until a tournament is
 * set. The left label shows casts or time depending on CastsBased. The standings text comes from
 * the static FormatStandings, which can also be called without a panel.
 */
using System;
using System.Text;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>The running tournament on the fishing screen: title, condition, time or casts left and the standings, refreshed each frame.</summary>
public class iGUISmartPrefab_FishingTournamentPanel : SmartObjectBase
{
	[HideInInspector]
	public iGUILabel tournamentTitleLabel;
	[HideInInspector]
	public iGUILabel tournamentConditionLabel;
	[HideInInspector]
	public iGUILabel tournamentLeftLabel;
	[HideInInspector]
	public iGUILabel tournamentStandingsLabel;

	private ITournamentDataSource m_tournament;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	public void Show() { GetRootElement().enabled = true; }

	public void Hide() { GetRootElement().enabled = false; }

	public void SetTournament(ITournamentDataSource tournament)
	{
		m_tournament = tournament;
		Redraw();
	}

	void Update()
	{
		Redraw();
	}

	private void Redraw()
	{
		if (m_tournament == null) {
			return;
		}
		tournamentTitleLabel.label.text = m_tournament.PanelTitle;
		tournamentConditionLabel.label.text = m_tournament.VictoryConditionDescription;
		if (m_tournament.CastsBased) {
			tournamentLeftLabel.label.text = Localization.Translate("IDS_TOURNAMENT_CASTS_LEFT", m_tournament.CastsLeft);
		} else {
			TimeSpan left = m_tournament.TimeToFinish;
			// Minutes are the total, not the remainder within the hour, so 1 h 5 min 7 s shows
			// 65:07.
			tournamentLeftLabel.label.text = Localization.Translate("IDS_TOURNAMENT_TIME_LEFT", string.Format("{0:00}:{1:00}", (int)left.TotalMinutes, left.Seconds));
		}
		tournamentStandingsLabel.label.text = FormatStandings(m_tournament);
	}

	/// <summary>One line per competitor: place, name and result in the tournament's format; the player is marked.</summary>
	public static string FormatStandings(ITournamentDataSource tournament)
	{
		var text = new StringBuilder();
		ICompetitorDataSource[] standings = tournament.Standings;
		for (int i = 0; i < standings.Length; i++) {
			text.AppendFormat("{0}. {1}{2} ", i + 1, standings[i].Name, standings[i].IsPlayer ? "*" : "");
			// Negative points are clamped to 0 before the tournament's own format string is
			// applied to them.
			text.AppendFormat(tournament.ResultFormat, Mathf.Max(0f, standings[i].Points));
			// The separator follows every entry but the last, giving text such as "1. Ann* 10; 2.
			// Bob 7".
			text.Append(i + 1 < standings.Length ? "; " : "");
		}
		return text.ToString();
	}
}
