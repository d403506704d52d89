/*
 * Models a timed record competition in which the player competes live against fixed scores from a
 * stored standings list. RecordCompetitorInstance either returns a stored score or, for the
 * player, scores a bag of caught fish by the competition's record term. RecordCompetitionInstance
 * seeds the list with the player first, tracks time from StartFishing, and ranks entries for the
 * standings panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoNix;
using ZennoNix.Catalog;
using static ZennoNix.Catalog.RecordsUnlock;
using ZennoNix.Common;
using ZennoNix.UserProfile;
using UnityEngine;


namespace Minigame {
	public class RecordCompetitorInstance : ICompetitorDataSource {
		
		private String m_id;
		private String m_name;
		private Single m_score;
		private RecordTerm m_term;
		
		private TournamentBag m_bag;
		private Boolean m_player;
		
		public RecordCompetitorInstance(String id, String name, Single score) {
			m_id = id;
			m_name = name;
			m_score = score;
		}
		
		/// <summary>
		/// Player constructor: there is no stored score, and the bag and term make Points compute
		/// from catches.
		/// </summary>
		public RecordCompetitorInstance(String name, RecordTerm term) {
			m_id = string.Empty;
			m_name = name;
			m_bag = new TournamentBag();
			m_term = term;
			m_player = true;
		}
		
		public void AddFish(FishInstance fish) {
			m_bag.AddFish(fish);
		}
		
		public String ID {
			get { return m_id; }
		}
		
		public String Name {
			get { return m_name; }
		}
		
		public Boolean IsPlayer {
			get { return m_player; }
		}
		
		public Single Points {
			get { 
				if (m_bag == null) {
					return m_score;
				} else {
					return CalculateScoreInBag();
				}
			}
		}
		
		private Single CalculateScoreInBag() {
			// Heaviest fish keeps the largest weight and every other term sums weights, so fish of
			// 4 and 2 lbs give 4 or 6, and an empty bag gives 0.
			if (m_term == RecordTerm.HeaviestFish) {
				Single runningPoints = 0.0F;
				
				runningPoints = m_bag.Fishes.Aggregate(runningPoints,
					(Single runningPoints_, FishInstance nextFish) => Mathf.Max(runningPoints_, nextFish.Weight));
				
				return runningPoints;
				
			} else {
				Single runningPoints = 0.0F;
				
				runningPoints = m_bag.Fishes.Aggregate(runningPoints,
					(Single runningPoints_, FishInstance nextFish) => runningPoints_+nextFish.Weight);
				
				return runningPoints;
			}
		}
	}
	
	public class RecordCompetitionInstance : ITournamentDataSource {
		
		private List<RecordCompetitorInstance> m_competitors = new List<RecordCompetitorInstance>();
		private Competition m_competition;
		
		private DateTime m_fishingStartTime;
		private Boolean m_isFishing = false;
		
		private RecordCompetitorInstance m_playerCompetitor;
		
		public RecordCompetitionInstance(Competition competition, String playerName) {
			m_competition = competition;
			
			m_playerCompetitor = new RecordCompetitorInstance(playerName, competition.competitionTerm);
			m_competitors.Add(m_playerCompetitor);
			
			foreach (RecordEntry entry in competition.standings) {
				m_competitors.Add(new RecordCompetitorInstance(entry.UserId, entry.UserName, entry.Result));
			}
		}

		public void StartFishing() {
			m_fishingStartTime = MainTimer.Now;
			m_isFishing = true;
		}

		public void StopFishing() {
			m_isFishing = false;
		}

        public void AddFishToPlayerBag(FishInstance fish) {
			m_playerCompetitor.AddFish(fish);
        }

		public String PanelTitle {
			get { return Localization.Translate("IDS_COMPETITION_STANDINGS_PANEL_TITLE"); }
		}

		public Boolean CastsBased {
			get { return false; }
		}

		public TimeSpan TimeToFinish {
			get { 
				// Duration minus the time since StartFishing, floored at zero, e.g. 300 seconds
				// with 120 elapsed leaves 180; before any StartFishing the start time is
				// DateTime's default, so the result reads zero.
				TimeSpan rv = TimeSpan.FromSeconds(m_competition.competitionDurationSeconds).Subtract(MainTimer.Now - m_fishingStartTime);
				if (rv < TimeSpan.FromSeconds(0)) {
					return TimeSpan.FromSeconds(0);
				} else {
					return rv;
				}
			}
		}
		
		public Int32 CastsLeft {
			// This competition is time based, so callers use TimeToFinish instead.
			get { throw new Exception("Should not be called"); }
		}
		
		public Int32 PlayerPlace {
			get {
				Int32 counter = 0;
				foreach (RecordCompetitorInstance competitor in Standings) {
					if (competitor==m_playerCompetitor) {
						return counter;
					} else {
						counter++;
					}
				}
				return CompetitorsCount-1;
			}
		}
		
		public RecordCompetitorInstance Player {
			get { return m_playerCompetitor; }
		}
		
		public Int32 CompetitorsCount {
			get { return Standings.Length; }
		}
		
		public ICompetitorDataSource[] Standings {
			get {
				// On equal points, entries added later rank first, so the player, who is added
				// first, sits below rivals with the same score.
				List<RecordCompetitorInstance> all = new List<RecordCompetitorInstance>(m_competitors.OrderBy(comp => comp.Points).Reverse());
				// Drops entries whose id matches the current user's id; CompetitorsCount and
				// PlayerPlace count this filtered list.
				all.RemoveAll(x=>x.ID.Equals(UserProfileManager.GetInstance().GetProfile().UserId));
				return all.ToArray();
			}
		}
		
		public Boolean IsFishing {
			get {
				return m_isFishing;
			}
		}
		
		public String VictoryConditionDescription {
			get { return MiscLogicHelper.GetRecordCompetitionVictoryConditionText(m_competition.competitionTerm); }
		}
		
		public Competition Competition {
			get { return m_competition; }
		}
		
		public String ResultFormat {
			get { return "{0:F1} lbs"; }
		}
	}
}
