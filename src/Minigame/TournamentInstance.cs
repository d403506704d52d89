/*
 * Runs one timed tournament round. It builds a competitor for each supplied profile plus one for
 * the local player. It drives the profiled competitors' bots through creation, start, stop and
 * destruction, and reports standings. Remaining time is measured from StartFishing against the
 * tournament duration. Standings and the player's place are recomputed from live points on every
 * read.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using ZennoNix.Common;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.UserProfile;
using ZennoNix;

namespace Minigame
{
	public class TournamentInstance: ITournamentDataSource
	{
		private Tournament m_tournament;

		private List<CompetitorInstance> m_competitors = new List<CompetitorInstance>();

		private CompetitorInstance m_playerCompetitor;

		private DateTime m_fishingStartTime;

		private bool m_isFishing = false;

		/// <summary>
		/// The player is appended after all profiled competitors, so 3 profiles give a list of 4
		/// with the player last.
		/// </summary>
		public TournamentInstance(Tournament tournament, UPProfile[] competitorsProfiles)
		{
			m_tournament = tournament;
			
			foreach (UPProfile competitor in competitorsProfiles) {
				m_competitors.Add(new CompetitorInstance(competitor, m_tournament));
			}
			
			m_playerCompetitor = new CompetitorInstance(m_tournament);
			
			m_competitors.Add(m_playerCompetitor);
		}

		/// <summary>
		/// Must run before StartFishing, StopFishing and DestroyBots, which call Bot on each
		/// profiled competitor without a null check.
		/// </summary>
		public void InitBots()
		{
			foreach (CompetitorInstance competitor in m_competitors.Where(inst=>!(inst.Profile == null))) {
				competitor.Bot = Bot.CreateBot(competitor.Profile, m_tournament, competitor.Bag);
			}
		}

		public void StartFishing()
		{
			m_fishingStartTime = MainTimer.Now;

			foreach (var competitor in m_competitors.Where(inst=>!(inst.Profile == null))) {
				competitor.Bot.StartFishing();
			}

			m_isFishing = true;
		}

		public void StopFishing()
		{
			foreach (var competitor in m_competitors.Where(inst=>!(inst.Profile == null))) {
				competitor.Bot.StopFishing();
			}
			
			m_isFishing = false;
		}

		public void DestroyBots()
		{
			foreach (var competitor in m_competitors.Where(inst=>!(inst.Profile == null))) {
				competitor.Bot.DestroyBot();
			}
		}

		#region ObjectiveDataSource implementation

		public string PanelTitle
		{
			get
			{
				return Localization.Translate("IDS_TOURNAMENT_STANDINGS_PANEL_TITLE");
			}
		}

		public bool CastsBased
		{
			get
			{
				return false;
			}
		}

		public TimeSpan TimeToFinish
		{
			get
			{
				// Duration in minutes minus elapsed time, clamped at zero: 10 minutes with 4
				// elapsed leaves 6, with 12 elapsed leaves 0. Before StartFishing the start time
				// is the default DateTime, so the result is 0.
				TimeSpan ret = TimeSpan.FromMinutes(m_tournament.XmlModel.Duration).Subtract(MainTimer.Now - m_fishingStartTime);
				
				if (ret < TimeSpan.FromSeconds(0))
				{
					return TimeSpan.FromSeconds(0);
				}
				
				return ret;
			}
		}

		public int CastsLeft
		{
			get
			{
				// CastsBased is false, so this source is time-based and callers are expected to
				// use TimeToFinish instead.
				throw new Exception("Should not be called");
			}
		}

		public ICompetitorDataSource[] Standings
		{
			get
			{
				// Ascending stable sort then Reverse gives highest points first.
				return m_competitors.OrderBy(comp=>comp.Points).Reverse().ToArray();
			}
		}

		/// <summary>
		/// Zero-based: 0 means first place.
		/// </summary>
		public int PlayerPlace
		{
			get
			{
				int counter = 0;
				foreach (CompetitorInstance competitor in Standings) {
					if (competitor.IsPlayer) {
						return counter;
					}
					counter++;
				}
				return CompetitorsCount - 1;
			}
		}

		public int CompetitorsCount
		{
			get
			{
				// Taken from the tournament definition, not from the number of competitors
				// actually built.
				return m_tournament.XmlModel.PlayersNumber;
			}
		}

		public string VictoryConditionDescription
		{
			get
			{ 
				return MiscLogicHelper.GetTournamentVictoryConditionText(m_tournament);
			}
		}

		#endregion

		public CompetitorInstance Player
		{
			get
			{
				return m_playerCompetitor;
			}
		}

		public bool IsFishing
		{
			get
			{
				return m_isFishing;
			}
		}

		public Tournament Tournament
		{
			get
			{
				return m_tournament;
			}
		}

		public string ResultFormat
		{
			get
			{
				// A species count prints as a whole number; weights print with one decimal, so
				// 3.26 shows as "3.3 lbs".
				if (Tournament.VictoryTerm is SpeciesNumber) {
					return "{0:F0}";
				}
				else {
					return "{0:F1} lbs";
				}
			}
		}
	}
}
