/*
 * Drives the global tournament screens: it checks connectivity and policy acceptance, requests the
 * tournament list from the GlobalTournamentsManager singleton, sorts it, and wires GUI callbacks
 * for details, joining, results and the more-info link. Joining checks both entry fees, asks the
 * manager to start a session, then branches on the server's result code to resume a session, offer
 * a choice between two sessions, or charge the fees and launch the minigame. All GUI work goes
 * through m_guiDirector, so SetGUIDirector must be called before any show method or callback runs.
 * The constructor subscribes to profile updates and Reset unsubscribes, so each instance should be
 * Reset when its screen closes.
 */
using System;
using System.Collections.Generic;
using iGUI;
using Minigame;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using IxleNor;

/// <summary>
/// Common tournally independent logic goes here
/// </summary>
public class GlobalTournamentsLogicHelper {
	/// <summary>
	/// GUI Director
	/// </summary>
	private GlobalTournamentsGUIDirector m_guiDirector;
	/// <summary>
	/// Identifier passed to the constructor; here it only appears in log messages.
	/// </summary>
	private string m_id;

	/// <summary>
	/// The subscription made here holds this instance through the shared GameEventsManager until
	/// Reset removes it, and the handler dereferences m_guiDirector, which is not yet set at this
	/// point.
	/// </summary>
	public GlobalTournamentsLogicHelper(string id) {
		m_id = id;
		LOG.Debug("GlobalTournamentsLogicHelper started: " + m_id);
		GameEventsManager.SharedInstance.UserProfileWasUpdated += OnUserProfileWasUpdated;
	}
	
	private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(GlobalTournamentsLogicHelper));

	/// <summary>
	/// Reset this instance when screen is closed
	/// </summary>
	public void Reset() {
		LOG.Debug("GlobalTournamentsLogicHelper resetted: " + m_id);
		// Removing a handler that is not registered does nothing in C#, so calling Reset twice is
		// harmless.
		GameEventsManager.SharedInstance.UserProfileWasUpdated -= OnUserProfileWasUpdated;
	}

	/// <summary>
	/// Sets the GUI director
	/// </summary>
	/// <param name="guiDirector">GUI director</param>
	public void SetGUIDirector(GlobalTournamentsGUIDirector guiDirector) {
		Debug.Assert(guiDirector != null);
		// Every later GUI step, including the callbacks handed out by this class, goes through
		// this director.
		m_guiDirector = guiDirector;
	}
	
	/// <summary>
	/// Requests the global tournamemnts list and shows it if everythig is Ok
	/// </summary>
	public void ShowGlobalTournamentsList() {
		// Connectivity is checked first, so an offline player sees a message and no request is
		// sent.
		if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsInternetAvailable) {
			// The accepted flag is kept through PrefsManager, so once accepted the policy dialog
			// is skipped and the list is requested directly.
			if (PrefsManager.IsGTPolicyAccepted) {
				// The success and failure callbacks both hide this throbber.
				m_guiDirector.ShowThrobber();
				GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().GetGlobalTournamentsList(OnGlobalTournamentsRequested, OnGlobalTournamentsRequestFailed);
			} else {
				// The first callback is the accept path: it stores acceptance before hiding the
				// dialog, then makes the same request as the accepted branch. The second is the
				// decline path: it only hides the dialog and requests nothing.
				m_guiDirector.ShowTournamentPolicy(screen => {
					PrefsManager.IsGTPolicyAccepted = true;
					m_guiDirector.HideTournamentPolicy(screen);
					m_guiDirector.ShowThrobber();
					GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().GetGlobalTournamentsList(OnGlobalTournamentsRequested, OnGlobalTournamentsRequestFailed);
				}, screen => {
					m_guiDirector.HideTournamentPolicy(screen);
				});
			}
		} else {
			m_guiDirector.ShowInternetOfflineMessage();
		}
	}
	
	/// <summary>
	/// Determines whether this instance has global tournament result
	/// </summary>
	/// <returns><c>true</c> if this instance has global tournament result; otherwise, <c>false</c>.</returns>
	public bool IsGlobalTournamentResultAvailable() {
		// Delegates to the manager; callers should check this before calling
		// ShowGlobalTournamentResult.
		return GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().IsGlobalTournamentResultAvailable();
	}

	/// <summary>
	/// Shows the global tournament result.
	/// </summary>
	public void ShowGlobalTournamentResult() {
		LOG.Info("ShowGlobalTournamentResult");
		// Precondition: a result must be available, because the result event read next is
		// dereferenced without a null check.
		Debug.Assert(GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().IsGlobalTournamentResultAvailable());
		UPGlobalTournamentResultEvent resultEvent = GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().GetGlobalTournamentResultEvent();
		List<GlobalTournamentCompetitor> competitors = new List<GlobalTournamentCompetitor>();
		
		// The current user's id marks which competitor entry belongs to the player.
		string currentUserId = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().UserId;
		
		// Competitors keep the order of TopSessions; no sorting happens here.
		foreach (UPGlobalTournamentSession s in resultEvent.Tournament.TopSessions) {
			LOG.InfoFormat("ShowGlobalTournamentResult, competitor: {0}/{1}/{2}/{3}", s.UserId, s.UserName, s.Points, s.UserId.Equals(currentUserId));
			competitors.Add(new GlobalTournamentCompetitor(s.UserId, s.UserName, s.Points, s.UserId.Equals(currentUserId)));
		}

		// Each TourPrize entry is mapped to its Reward, keeping list order.
		Reward[] _prizes = resultEvent.Tournament.TourPrize.ConvertAll<Reward>(prize => prize.Reward).ToArray();

		Minigame.GlobalTornamentInstance _tournament = new Minigame.GlobalTornamentInstance(resultEvent.Tournament.TourName, string.Empty, 0,
		                                                                                    resultEvent.Tournament.WinConditionFishesAmount, resultEvent.Tournament.WinConditionFish,
		                                                                                    competitors.ToArray(), _prizes, false);

		// The result is applied only when the GUI invokes this callback, using the PlayerPlace
		// computed by the instance built above.
		m_guiDirector.ShowGlobalTournamentResult(_tournament, () => {
			GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().ApplyGlobalTournamentResult(_tournament.PlayerPlace);
		});
	}

	/// <summary>
	/// Handles succesfull global tournaments request results
	/// </summary>
	/// <param name="tournaments">List of global tournaments</param>
	private void OnGlobalTournamentsRequested(UPGlobalTournament[] tournaments) {
		// The throbber is hidden first, so it disappears in both the list and the empty-list
		// branches.
		m_guiDirector.HideThrobber();
		// A null or empty array shows the no-tournaments message instead of an empty list.
		if ((tournaments != null) && (tournaments.Length > 0)) {
			// Tournaments are split by end date against MainTimer.Now; one ending exactly now
			// counts as past.
			UPGlobalTournament[] activeTournaments = Array.FindAll(tournaments, trn => trn.EndDate.CompareTo(MainTimer.Now) > 0);
			UPGlobalTournament[] pastTournaments = Array.FindAll(tournaments, trn => trn.EndDate.CompareTo(MainTimer.Now) <= 0);
			
			// Active tournaments sort soonest-ending first and past ones most-recently-ended
			// first, then active precede past. Example: active ending in 3h and 1h, past ended 2d
			// and 1h ago give the order 1h, 3h, then ended 1h ago, ended 2d ago.
			Array.Sort(activeTournaments, (x, y) => x.EndDate.CompareTo(y.EndDate));
			Array.Sort(pastTournaments, (x, y) => y.EndDate.CompareTo(x.EndDate));
			
			List<UPGlobalTournament> allTournaments = ContainerHelper.CreateList(activeTournaments);
			ContainerHelper.AddRange(allTournaments, pastTournaments);
			
			// The callback passes the unsorted original array; lookups later go by tournament id,
			// so order does not matter there.
			m_guiDirector.ShowGlobalTournamentsList(allTournaments.ToArray(), (tournamentsListDialog, tournamentId) => {
				OnTournamentDetails(tournamentId, tournaments);
			});
		} else {
			m_guiDirector.ShowNoTournamentsNowMessage();
		}
	}
	
	/// <summary>
	/// Handles unsuccesful global tournaments request results
	/// </summary>
	/// <param name="error">Errror information</param>
	private void OnGlobalTournamentsRequestFailed(USGetGlobalTournamentsError error) {
		LOG.Info("OnGlobalTournamentsRequestFailed: " + error.Code);
		m_guiDirector.HideThrobber();
		// Only a parsing error gets its own message; every other error code shows the generic
		// request error.
		if (error.Code == USBaseSessionalRequestError.ErrorCode.ParsingError) {
			m_guiDirector.ShowTournamentsListParsingErrorMessage();
		} else {
			m_guiDirector.ShowTournamentsListRequestErrorMessage();
		}
	}

	/// <summary>
	/// Show tournament details
	/// </summary>
	/// <param name="tournamentId">Identifier of a tournament that should be shown</param>
	/// <param name="tournaments">All tournaments list. Needed for determining whether session for selected tournament already exists</param>
	private void OnTournamentDetails(string tournamentId, UPGlobalTournament[] tournaments) {
		LOG.Info("Join Tournament was clicked: " + tournamentId);
		// The list is hidden before the lookup; if the id is not found, the only other action is
		// the error log.
		m_guiDirector.HideTournamentsList();
		UPGlobalTournament tournament = Array.Find(tournaments, tour => tour.TournamentId.Equals(tournamentId));
		if (tournament != null) {
			// The four callbacks are join without overriding an existing session, more info,
			// results, and back, which shows the list again.
			m_guiDirector.ShowGlobalTournamentDetails(tournament, false,
			                                          (tournamentDetailsDialog) => {
				OnJoinTournament(tournament, tournaments, false);
			},
			                                          (tournamentDetailsDialog) => {
				OnMoreInfo(tournament);
			},
			                                          (tournamentDetailsDialog) => {
				OnTournamentResults(tournament);
			},
			                                          (obj) => {
				m_guiDirector.ShowTournamentsList();
			});
		} else {
			LOG.Error("Tournament is unexpectedly not found: " + tournamentId);
		}
	}
	
	/// <summary>
	/// Handles tournament join logic
	/// </summary>
	/// <param name="tournament">Selected tournament</param>
	/// <param name="tournaments">All tournaments list. Needed for determining whether session for selected tournament already exists</param>
	/// <param name="overrideExistingSession">If set to <c>true</c> override existing session.</param>
	private void OnJoinTournament(UPGlobalTournament tournament, UPGlobalTournament[] tournaments, bool overrideExistingSession) {
		LOG.Info("OnJoinTournament was clicked: " + tournament.TournamentId);
		// Connectivity is checked again here because joining needs another server request.
		if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsInternetAvailable) {
			// Both fees are checked independently, so a player short of both gets both prompts;
			// hideAndShowAgain is handed to each prompt so the details dialog can be refreshed.
			bool hasEnoughMoney = true;
			Action hideAndShowAgain = () => {
				m_guiDirector.HideTournamentDetails();
				m_guiDirector.ShowTournamentDetails();
			};
			if (!GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.HaveEnoughMoneyOrCoins(tournament.ShinersEntryFee, Currency.Money)) {
				hasEnoughMoney = false;
				GameObjectSceneSingleton<ResourceSpendController>.GetInstance().HandleNotEnoughMoney(true, hideAndShowAgain);
			}
			
			if (!GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.HaveEnoughMoneyOrCoins(tournament.CoinsEntryFee, Currency.Coins)) {
				hasEnoughMoney = false;
				GameObjectSceneSingleton<ResourceSpendController>.GetInstance().HandleNotEnoughCoins(true, hideAndShowAgain);
			}
			
			// The start request is sent only when both fees are covered; nothing is deducted yet,
			// since charging happens in ApplyFeeAndStartTournament after the server answers OK.
			if (hasEnoughMoney) {
				m_guiDirector.ShowThrobber();
				// overrideExistingSession is false on a first join and true when the player
				// chooses the new tournament in OnActiveSessionFound.
				GameObjectGameSingleton<GlobalTournamentsManager>.GetInstance().StartGlobalTournament(tournament, overrideExistingSession, result => {
					OnGlobalTournamentStartRequestResult(tournament, result, tournaments);
				}, error => {
					OnGlobalTournamentStartFailed(error);
				});
			}
		} else {
			m_guiDirector.ShowInternetOfflineMessage();
		}
	}
	
	/// <summary>
	/// Handles successfull tournament start
	/// </summary>
	/// <param name="startingTournament">Starting tournament.</param>
	/// <param name="result">Tournament start request result data</param>
	/// <param name="tournaments">All tournaments list. Needed for determining whether session for selected tournament already exists</param>
	private void OnGlobalTournamentStartRequestResult(UPGlobalTournament startingTournament, UPStartedGlobalTournamentSessionEvent result, UPGlobalTournament[] tournaments) {
		LOG.Info("OnGlobalTournamentStartRequestResult");
		// The lookup uses the id returned by the server, which differs from startingTournament
		// when another tournament's session is active.
		UPGlobalTournament foundTournament = Array.Find(tournaments, tour => tour.TournamentId.Equals(result.TournamentId));
		string tournamentSessionId = result.SessionId;
		// Not-found and is-over codes hide the throbber and show their own message.
		if (result.Code == GlobalTournamentCode.TOURNAMENT_NOT_FOUND) {
			LOG.Error("Starting activeTournament has not been found");
			m_guiDirector.HideThrobber();
			m_guiDirector.ShowStartingTournamentNotFoundMessage();
		} else if (result.Code == GlobalTournamentCode.TOURNAMENT_IS_OVER) {
			LOG.Info("Starting tournament is over");
			m_guiDirector.HideThrobber();
			m_guiDirector.ShowStartingTournamentIsOverMessage();
		} else if ((result.Code == GlobalTournamentCode.ACTIVE_SESSION_FOUND) && result.TournamentId.Equals(startingTournament.TournamentId)) {
			LOG.Info("Active session for starting tournament found");
			StartTournament(foundTournament, tournamentSessionId, result.StartTime, result.CastsLeft);
		} else if (result.Code == GlobalTournamentCode.ACTIVE_SESSION_FOUND) {
			LOG.InfoFormat("Active session for tournament {0} found", foundTournament.TourName);
			m_guiDirector.HideThrobber();
			OnActiveSessionFound(startingTournament, foundTournament, tournamentSessionId, result.CastsLeft, tournaments, result.StartTime);
		} else if (result.Code == GlobalTournamentCode.OK) {
			LOG.Info("Starting tournament");
			ApplyFeeAndStartTournament(foundTournament, tournamentSessionId, result.StartTime, result.CastsLeft);
		} else {
			LOG.Error("Unexpected starting tournament result code: " + result.Code);
			m_guiDirector.HideThrobber();
			m_guiDirector.ShowTournamentStartFailedMessage();
		}
	}
	
	/// <summary>
	/// Resuming the other session charges no fee. Choosing the new tournament reruns
	/// OnJoinTournament with override set, which checks funds again and sends a new request.
	/// Cancelling only logs, because the caller has already hidden the throbber.
	/// </summary>
	private void OnActiveSessionFound(UPGlobalTournament startingTournament, UPGlobalTournament activeTournament, string activeSessionId, int activeSessionCastsLeft, UPGlobalTournament[] tournaments, DateTime startTime) {
		LOG.InfoFormat("OnActiveSessionFound: {0}/{1}/{2}", activeSessionId, activeTournament.TourName, activeTournament.TournamentId);
		m_guiDirector.ShowActiveSessionFound(activeTournament.TourName, () => {
			LOG.Info("Proceeding previous tournament has been selected");
			m_guiDirector.ShowThrobber();
			StartTournament(activeTournament, activeSessionId, startTime, activeSessionCastsLeft);
		}, () => {
			LOG.Info("Proceeding new tournament has been selected");
			OnJoinTournament(startingTournament, tournaments, true);
		}, () => {
			LOG.Info("Proceeding tournament has been cancelled");
		});
	}
	
	private void ApplyFeeAndStartTournament(UPGlobalTournament startingTournament, string sessionId, DateTime startTime, int castsCount) {
		// Coins are deducted before money, and && skips the money change when the coin change
		// returns false; if either call fails, the error path runs and no minigame starts.
		if (GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeCoins(-startingTournament.CoinsEntryFee) &&
		    GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeMoney(-startingTournament.ShinersEntryFee)) {

			// Fee pairs decide how the join event is reported: free tournaments as 0 Money, equal
			// pairs from 1000 to 5000 as one Invitation, anything else as one event per non-zero
			// currency. Example: 500 coins and 0 shiners send one event of 500 Coins; 1000 and
			// 1000 send 1 Invitation.
			if (startingTournament.CoinsEntryFee == 0 && startingTournament.ShinersEntryFee == 0) {
				GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, 0, Currency.Money);
			} else if (startingTournament.CoinsEntryFee == 1000 && startingTournament.ShinersEntryFee == 1000) {
				GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, 1, Currency.Invitation);
			} else if (startingTournament.CoinsEntryFee == 2000 && startingTournament.ShinersEntryFee == 2000) {
				GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, 1, Currency.Invitation);
			} else if (startingTournament.CoinsEntryFee == 3000 && startingTournament.ShinersEntryFee == 3000) {
				GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, 1, Currency.Invitation);
			} else if (startingTournament.CoinsEntryFee == 4000 && startingTournament.ShinersEntryFee == 4000) {
				GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, 1, Currency.Invitation);
			} else if (startingTournament.CoinsEntryFee == 5000 && startingTournament.ShinersEntryFee == 5000) {
				GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, 1, Currency.Invitation);
			} else {
				if (startingTournament.CoinsEntryFee > 0) {
					GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, startingTournament.CoinsEntryFee, Currency.Coins);
				}
				
				if (startingTournament.ShinersEntryFee > 0) {
					GameEventsManager.SharedInstance.OnGlobalTournamentJoin(startingTournament.TourName, startingTournament.ShinersEntryFee, Currency.Money);
				}
			}
			
			StartTournament(startingTournament, sessionId, startTime, castsCount);
		} else {
			LOG.Error("User resources have unexpected decreased during starting tournament, it means a logic error");
			m_guiDirector.HideThrobber();
			m_guiDirector.ShowTournamentStartFailedMessage();
		}
	}

	/// <summary>
	/// Builds the minigame parameters from the tournament and the server session data, then hands
	/// them to SceneLoader; the throbber is not hidden here.
	/// </summary>
	private void StartTournament(UPGlobalTournament tournament, string sessionId, DateTime startTime, int castsCount) {
		LOG.InfoFormat("StartTournament: {0}/{1}/{2}", sessionId, tournament.TourName, tournament.TournamentId);
		MiniGameParams miniGameParams = new MiniGameParams();
		miniGameParams.Location = tournament.Location;
		// The scene name comes from the tournament location's XmlModel, so Location must be set
		// first.
		miniGameParams.SceneName = miniGameParams.Location.XmlModel.Scene;

		
		Minigame.GlobalTournament globalTournament = new Minigame.GlobalTournament();
		// The casts left come from the server response, so a resumed session continues with its
		// remaining count.
		globalTournament.castsLeft = castsCount;
		globalTournament.sessionId = sessionId;
		globalTournament.name = tournament.TourName;
		globalTournament.fishesCount = tournament.WinConditionFishesAmount;
		globalTournament.fishSpecies = tournament.WinConditionFish;
		
		List<GlobalTournamentCompetitor> competitors = new List<GlobalTournamentCompetitor>();
		
		string currentUserId = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().UserId;
		
		// Competitors are built the same way as in ShowGlobalTournamentResult, with the player's
		// entry marked by user id.
		foreach (UPGlobalTournamentSession s in tournament.TopSessions) {
			competitors.Add(new GlobalTournamentCompetitor(s.UserId, s.UserName, s.Points, s.UserId.Equals(currentUserId)));
		}
		
		globalTournament.competitors = competitors;
		globalTournament.prizes = tournament.TourPrize.ConvertAll<Reward>(prize => prize.Reward).ToArray();
		
		miniGameParams.GlobalTournament = globalTournament;

		SceneLoader.LaunchMiniGame(miniGameParams);
	}
	
	/// <summary>
	/// Handles unsuccessfull tournament start. Shows start error message
	/// </summary>
	/// <param name="error">Error value</param>
	private void OnGlobalTournamentStartFailed(USStartGlobalTournamentError error) {
		// Every error code gets the same message; the code is only logged.
		LOG.Info("OnGlobalTournamentStartFailed: " + error.Code);
		m_guiDirector.HideThrobber();
		m_guiDirector.ShowTournamentStartFailedMessage();
	}
	
	/// <summary>
	/// Open more info URL in browser
	/// </summary>
	/// <param name="tournament">Tournament whose URL should be opened</param>
	private void OnMoreInfo(UPGlobalTournament tournament) {
		LOG.Info("OnMoreInfo was clicked: " + tournament.TournamentId);
		// Opens the tournament's MoreInfoURL through Unity's Application.OpenURL.
		UnityEngine.Application.OpenURL(tournament.MoreInfoURL);
	}
	
	/// <summary>
	/// Show all tournament results
	/// </summary>
	/// <param name="tournament">Tournament whose results should be displayed</param>
	private void OnTournamentResults(UPGlobalTournament tournament) {
		LOG.Info("Tournament results was clicked: " + tournament.TournamentId);
		// The details dialog is hidden while results are shown, and the results' close callback
		// shows it again.
		m_guiDirector.HideTournamentDetails();
		m_guiDirector.ShowGlobalTournamentResults(tournament,
		                                          (obj) => {
			m_guiDirector.ShowTournamentDetails();
		});
	}

	/// <summary>
	/// Handles user profile update evenets
	/// </summary>
	/// <param name="profile">User profile with updated data</param>
	private void OnUserProfileWasUpdated(UPProfile profile) {
		LOG.Info("OnUserProfileWasUpdated");
		// Recolors the join button on each profile update; this needs m_guiDirector set, because
		// the subscription starts in the constructor.
		m_guiDirector.UpdateTournamentDetailsJoinButtonColor();
	}
}
