/*
 * Runs the player's side of a server-driven, cast-based global tournament and feeds the standings
 * panel through ITournamentDataSource. RequestCatchable asks the session manager for the next
 * catch with the equipped gear and stores the returned fish number and casts left. ReportCatch
 * then confirms that same fish, so it relies on an earlier successful request. AddFishToPlayerBag
 * scores catches locally through GlobalTornamentBag and copies the result to the player's
 * competitor entry, which Standings and PlayerPlace then rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Common;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using UnityEngine;
using IxleNor;

using log4net;


namespace Minigame {

	public class GlobalTornamentInstance : ITournamentDataSource {
        public delegate void RequestCatchableDelegate(Catchable catchable);
        public delegate void RequestCatchableDelegateTournamentOver();
        public delegate void RequestCatchableDelegateFailure(USRequestGlobalTournamentFishError.ErrorCode code);

        public delegate void ReportCatchDelegate();
        public delegate void ReportCatchDelegateTournamentOver();
        public delegate void ReportCatchDelegateFailure(USBaseSessionalRequestError.ErrorCode code);

        private static ILog LOG = LogManager.GetLogger(typeof(GlobalTornamentInstance));


        private String m_sessionId;

		/// <summary>
		/// Starts true; callers change it through IsFishing.
		/// </summary>
		private Boolean m_fishing = true;
		private Int32 m_castsLeft;
		private Int32 m_speciesCount;
		private FishSpecies m_fishSpecies;
		private String m_name;
		private ZennoNix.Catalog.Reward[] m_prizes;
		private List<GlobalTournamentCompetitor> m_competitors;
		private GlobalTournamentCompetitor m_player;
		private GlobalTornamentBag m_bag;

        /// <summary>
        /// Set by each successful RequestCatchable and sent by ReportCatch; null until the first
        /// fish is served.
        /// </summary>
        private String lastFishUniqueNumber;

		public GlobalTornamentInstance(String name, String sessionId, Int32 castsLeft, Int32 speciesCount, FishSpecies fishSpecies, GlobalTournamentCompetitor[] competitors, ZennoNix.Catalog.Reward[] prizes, Boolean createPlayer) {
			m_name = name;
			m_sessionId = sessionId;
			m_castsLeft = castsLeft;
			m_speciesCount = speciesCount;
			m_fishSpecies = fishSpecies;
			m_competitors = ContainerHelper.CreateList(competitors);
			// The species count and species become the bag's scoring rule: how many of the
			// heaviest fish count and which species, with null meaning any species.
			m_bag = new GlobalTornamentBag(m_speciesCount, m_fishSpecies);
			
			if (createPlayer) {
				m_player = new GlobalTournamentCompetitor(UserProfileManager.GetInstance().GetProfile().UserId, UserProfileManager.GetInstance().GetProfile().Profile.Name, 0, true);
				// Removes any server entry for the current user so that the locally scored player
				// entry is the only one.
				m_competitors.RemoveAll(x => x.ID.Equals(UserProfileManager.GetInstance().GetProfile().UserId));
				m_competitors.Add(m_player);
			} else {
				// Reuses the server's entry for the current user; Find returns null when none
				// matches.
				this.m_player = m_competitors.Find(x => x.ID.Equals(UserProfileManager.GetInstance().GetProfile().UserId));
			}
			
			m_prizes = prizes;
		}

        public void RequestCatchable(RequestCatchableDelegate success, RequestCatchableDelegateTournamentOver over, RequestCatchableDelegateFailure fail) {
            UPUser user = UserProfileManager.GetInstance().GetProfile();
            UPWorkingFishFood[] workingChums = UserProfileManager.GetInstance().GetWorkingChumsForCurrentLocation();
            UPWorkingFishFood workingChum = null;
            // Only the first working chum for the current location is sent; none is sent when the
            // list is empty.
            if ( workingChums.Length > 0 ) {
                workingChum = workingChums[0];
            }
            UserSessionManager.GetInstance().RequestGlobalTournamentFish(
                this.m_sessionId,
                user.Profile.EquippedItems.Rod,
                user.Profile.EquippedItems.Reel,
                user.Profile.EquippedItems.Baits,
                user.Profile.EquippedItems.Lure,
                workingChum,
                obj => {
                    LOG.Info("RequestGlobalTournamentFish success: "+obj.Evnt);

                    // Any code other than OK ends the tournament for the caller; SESSION_IS_OVER
                    // is the expected one, and any other code is also logged as an error.
                    if(obj.Evnt.Code == GlobalTournamentCode.OK) {
                        this.lastFishUniqueNumber = obj.Evnt.UniqueFishNumber;
                        this.m_castsLeft = obj.Evnt.CastsLeft;
                        success(obj.Evnt.Catchable);
                    }
                    else {
                        over();
                        if (obj.Evnt.Code != GlobalTournamentCode.SESSION_IS_OVER) {
                            LOG.Error("RequestCatchable - Error code is not SESSION_IS_OVER which means error in logic - "+obj.Evnt.Code);
                        }
                    }
                },
                obj => {
                    LOG.Info("RequestGlobalTournamentFish failed: "+obj.Code);
                    fail(obj.Code);
                }
                );
        }

        public void ReportCatch(ReportCatchDelegate success, ReportCatchDelegateTournamentOver over, ReportCatchDelegateFailure fail) {
            UserSessionManager.GetInstance().CatchGlobalTournamentFish(
                this.m_sessionId,
                this.lastFishUniqueNumber,
                obj => {
                    LOG.Info("CatchGlobalTournamentFish success: "+obj.Evnt);

                    if(obj.Evnt.Code == GlobalTournamentCode.OK) {
                        success();
                    }
                    else {
                        over();
                        if (obj.Evnt.Code != GlobalTournamentCode.SESSION_IS_OVER)
                        {
                            LOG.Error("ReportCatch - Error code is not SESSION_IS_OVER which means error in logic - " + obj.Evnt.Code);
                        }
                    }
                },
                obj => {
                    LOG.Info("CatchGlobalTournamentFish failed: "+obj.Code);
                    fail(obj.Code);
                }
                );
        }

		public void AddFishToPlayerBag(FishInstance fish) {
			m_bag.AddFish(fish.SpecieOfFish, fish.Weight);
			// Points are recomputed from the whole bag on each catch rather than added, since only
			// the heaviest matching fish count.
			m_player.Points = m_bag.Points;
		}
		
		#region ITournamentDataSource implementation
		
		public bool IsFishing {
			get {return m_fishing; }
			set { m_fishing = value;}
		}
		
		public String Name {
			get { return m_name; }
		}
		
		public ZennoNix.Catalog.Reward[] Prizes {
			get { return m_prizes; }
		}
		
		public String PanelTitle {
			get { return Localization.Translate("IDS_GLOBAL_TOURNAMENTS_STANDINGS_PANEL_TITLE"); }
		}
		
		public String VictoryConditionDescription {
			get { return GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().VictoryConditionDescription(m_speciesCount, m_fishSpecies); }
		}
		
		public Int32 CompetitorsCount {
			get { return Standings.Length; }
		}

		public Boolean CastsBased {
			get { return true; }
		}
		
		public TimeSpan TimeToFinish {
			// This tournament is cast based, so callers use CastsLeft instead.
			get { throw new Exception("Should not be called"); }
		}
		
		public Int32 CastsLeft {
			get { return m_castsLeft; }
		}
		
		public ICompetitorDataSource[] Standings {
			get {
				// Highest points come first; because OrderBy keeps ties in list order and Reverse
				// flips them, a player appended by the constructor ranks ahead of rivals with
				// equal points.
				return m_competitors.OrderBy(comp => comp.Points).Reverse().ToArray();
			}
		}
		
		public Int32 PlayerPlace {
			get {
				Int32 counter = 0;
				foreach (GlobalTournamentCompetitor competitor in Standings) {
					// Returns a zero-based place; if the player is not in the standings, the last
					// index is reported.
					if (competitor==m_player) {
						return counter;
					} else {
						counter++;
					}
				}
				return CompetitorsCount-1;
			}
		}
		
		public String ResultFormat {
			// Formats points to one decimal, e.g. 12.34 shows as 12.3 lbs.
			get { return "{0:F1} lbs"; }
		}
		#endregion
	}

}
