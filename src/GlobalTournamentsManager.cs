/*
 * Keeps a queue of global tournament result events that the user session manager pushes in, and
 * hands them out one at a time for the caller to resolve. It also wraps two session requests,
 * listing tournaments and starting one, each with a timeout. On every user login the queue is
 * rebuilt and the session handler is subscribed again, and incoming events are dropped when their
 * ID is already queued or being processed. A caller checks IsGlobalTournamentResultAvailable, then
 * calls GetGlobalTournamentResultEvent, then ApplyGlobalTournamentResult; no new event is offered
 * until the current one is applied. For each request, a delayed timeout routine and the server
 * callbacks share an isTimeout flag, so whichever fires first reaches the caller and a late server
 * reply is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using IxleNor;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;

public class GlobalTournamentsManager : GameObjectGameSingleton<GlobalTournamentsManager>
{
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(GlobalTournamentsManager));

    /// <summary>
    /// Pending result events in arrival order. It stays null until the first login runs Init, which
    /// is why IsGlobalTournamentResultAvailable checks for null.
    /// </summary>
    private Queue<UPGlobalTournamentResultEvent> m_globalTournamentResultEvents;
    /// <summary>
    /// The event returned by GetGlobalTournamentResultEvent and not yet applied. While it is
    /// non-null IsIdle is false, so no further event is offered, and it is still the queue head
    /// because it was only peeked.
    /// </summary>
    private UPGlobalTournamentResultEvent m_processingGlobalTournamentResultEvent;
    /// <summary>
    /// Timeout for both server requests, passed to RunDelayed as 20 * 1000 = 20000.
    /// </summary>
    private int m_tournamentRequestTimeout = 20 * 1000;

    protected override void InitSingletonInstance()
    {
        // Init runs on each login rather than here, so the queue and the session subscription are
        // recreated for every user session.
        GameEventsManager.SharedInstance.UserLogin += Init;
    }

    public bool IsGlobalTournamentResultAvailable()
    {
        // This is false while an event is being processed, so a caller cannot fetch the next event
        // before applying the current one.
        return m_globalTournamentResultEvents != null && m_globalTournamentResultEvents.Count > 0 && IsIdle();
    }

    public UPGlobalTournamentResultEvent GetGlobalTournamentResultEvent()
    {
        IxleNor.Debug.Assert(IsGlobalTournamentResultAvailable());
        // Peek rather than Dequeue leaves the event in the queue until
        // ApplyGlobalTournamentResult, so the duplicate check in the handler still sees it.
        m_processingGlobalTournamentResultEvent = m_globalTournamentResultEvents.Peek();
        return m_processingGlobalTournamentResultEvent;
    }

    public void ApplyGlobalTournamentResult(int playerPlace)
    {
        LOG.Info("ApplyGlobalTournamentResult: " + playerPlace);
        IxleNor.Debug.Assert(m_processingGlobalTournamentResultEvent != null);
        UPGlobalTournamentResultEvent resultEvent = m_processingGlobalTournamentResultEvent;
        // playerPlace indexes TourPrize directly. With 3 prizes, places 0 to 2 receive the
        // matching reward, while place 3 or -1 only closes the event by ID and grants nothing.
        if (playerPlace >= 0 && playerPlace < resultEvent.Tournament.TourPrize.Count)
        {
            GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.ReceiveReward(resultEvent.Tournament.TourPrize[playerPlace].Reward, resultEvent.ID);
        }
        else
        {
            UserSessionManager.GetInstance().CloseEvent(resultEvent.ID);
        }
        // This removes the head of the queue, which is the processing event, because
        // GetGlobalTournamentResultEvent peeked it and nothing else dequeues.
        m_globalTournamentResultEvents.Dequeue();
        // Clearing this makes IsIdle true again, so the next queued event becomes available.
        m_processingGlobalTournamentResultEvent = null;
    }

    public void GetGlobalTournamentsList(Action<UPGlobalTournament[]> resultHandler, Action<USGetGlobalTournamentsError> errorHandler)
    {
        // Captured by the timeout delegate and by both callbacks; the side that runs first decides
        // which of the caller's handlers is invoked.
        bool isTimeout = false;
        // On timeout the caller gets LostConnection. The server request is not cancelled, so its
        // callbacks may still arrive, and they then only log.
        int routineId = DelayedRoutineManager.GetInstance().RunDelayed(delegate
        {
            LOG.Warn("GetGlobalTournamentsList timeout");
            isTimeout = true;
            errorHandler(new USGetGlobalTournamentsError(USBaseSessionalRequestError.ErrorCode.LostConnection));
        }, m_tournamentRequestTimeout);

        Action<USGetGlobalTournamentsResult> successHandler = 
            delegate(USGetGlobalTournamentsResult result)
            {
                LOG.InfoFormat("GetGlobalTournaments success: {0}", result.Tournaments.Length);
                UPGlobalTournament [] tournaments = result.Tournaments;
                if (!isTimeout)
                {
                    // Cancelling the timer here stops the timeout from also calling errorHandler
                    // after a successful result.
                    DelayedRoutineManager.GetInstance().CancelAndRemoveDelayedRoutine(routineId);
                    resultHandler(tournaments);
                }
                else
                {
                    LOG.Warn("GetGlobalTournamentsList result handler is not invoked due to timeout");
                }
            };

        Action<USGetGlobalTournamentsError> failureHandler = 
            delegate(USGetGlobalTournamentsError error)
            {
                // Session-expired and lost-connection failures are logged as warnings and every
                // other code as an error. Either way the error is forwarded to errorHandler unless
                // the timeout already fired.
                if(error.Code != USGetGlobalTournamentsError.ErrorCode.SessionExpired && error.Code != USGetGlobalTournamentsError.ErrorCode.LostConnection)
                {
                    LOG.Error("GetGlobalTournaments failed: " + error.ErrorDescription);
                }
                else
                {
                    LOG.Warn("GetGlobalTournaments failed: " + error.ErrorDescription);
                }
                if (!isTimeout)
                {
                    DelayedRoutineManager.GetInstance().CancelAndRemoveDelayedRoutine(routineId);
                    errorHandler(error);
                }
                else
                {
                    LOG.Warn("GetGlobalTournamentsList error handler is not invoked due to timeout");
                }
            };

        // The request is sent after the timer is started, so the timeout covers the whole round
        // trip.
        UserSessionManager.GetInstance().GetGlobalTournaments(successHandler, failureHandler);
    }

    public void StartGlobalTournament(UPGlobalTournament tournament, bool overrideExisting,
                                      Action<UPStartedGlobalTournamentSessionEvent> resultHandler, Action<USStartGlobalTournamentError> errorHandler)
    {
        bool isTimeout = false;
        // Follows the same timeout race as GetGlobalTournamentsList, and on timeout reports
        // LostConnection through errorHandler.
        int routineId = DelayedRoutineManager.GetInstance().RunDelayed(delegate
        {
            LOG.Warn("StartGlobalTournament timeout");
            isTimeout = true;
            errorHandler(new USStartGlobalTournamentError(USBaseSessionalRequestError.ErrorCode.LostConnection));
        }, m_tournamentRequestTimeout);
        
        Action<USStartGlobalTournamentResult> successHandler =
            (result) =>
            {
                LOG.InfoFormat("StartGlobalTournament success: {0}/{1}/{2}", result.Evnt.Code, result.Evnt.TournamentId, result.Evnt.SessionId);
                if (!isTimeout)
                {
                    DelayedRoutineManager.GetInstance().CancelAndRemoveDelayedRoutine(routineId);
                    // Only the started-session event inside the result is passed to the caller.
                    resultHandler(result.Evnt);
                }
                else
                {
                    LOG.Warn("StartGlobalTournament result handler is not invoked due to timeout");
                }
            };

        Action<USStartGlobalTournamentError> failureHandler =
            delegate(USStartGlobalTournamentError error)
            {
                if (error.Code != USStartGlobalTournamentError.ErrorCode.SessionExpired && error.Code != USStartGlobalTournamentError.ErrorCode.LostConnection)
                {
                    LOG.Error("StartGlobalTournament failed: " + error.ErrorDescription);
                }
                else
                {
                    LOG.Warn("StartGlobalTournament failed: " + error.ErrorDescription);
                }
                if (!isTimeout)
                {
                    DelayedRoutineManager.GetInstance().CancelAndRemoveDelayedRoutine(routineId);
                    errorHandler(error);
                }
                else
                {
                    LOG.Warn("StartGlobalTournament error handler is not invoked due to timeout");
                }
            };
        // Only the tournament's ID goes to the session manager; overrideExisting is passed through
        // unchanged.
        UserSessionManager.GetInstance().StartGlobalTournament(tournament.TournamentId, overrideExisting, successHandler, failureHandler);
    }

    /// <summary>
    /// Builds an English label from the amount and the species. Amount 0 gives "Total ", 1 gives
    /// "Top " and 3 gives "Top 3 ". A null species gives "fish " for amount 1 and "fishes "
    /// otherwise; any other species gives its translated name. Example: amount 5 with a null
    /// species gives "Top 5 fishes weight".
    /// </summary>
    public string VictoryConditionDescription(int winConditionFishesAmount, FishSpecies winConditionFish)
    {
        // Both initial values here and for fishStr are replaced in every branch below.
        string topStr = "Top 5 ";
        
        if(winConditionFishesAmount == 0)
        {
            topStr = "Total ";
        }
        else if(winConditionFishesAmount == 1)
        {
            topStr = "Top ";
        }
        else
        {
            topStr = "Top " + winConditionFishesAmount + " ";
        }

        string fishStr = "Barbel ";
        
        if (winConditionFish == null)
        {
            if(winConditionFishesAmount == 1)
            {
                fishStr = "fish ";
            }
            else
            {
                fishStr = "fishes ";
            }
        }
        else
        {
            fishStr = Localization.Translate(winConditionFish.XmlModel.Name) + " ";
        }

        string weithStr = "weight";

        return topStr + fishStr + weithStr;
    }


    private void Init()
    {
        LOG.Debug("GlobalTournamentsManager Init");
        // Reset removes the handler before it is added again, so repeated logins keep a single
        // subscription. Reset also discards events left from the previous session.
        Reset();
        UserSessionManager.GetInstance().GlobalTournamentResultEventsHandler += GlobalTournamentResultEventsHandler;
    }

    private void Reset()
    {
        LOG.Debug("GlobalTournamentsManager Reset");
        UserSessionManager.GetInstance().GlobalTournamentResultEventsHandler -= GlobalTournamentResultEventsHandler;

        m_globalTournamentResultEvents = new Queue<UPGlobalTournamentResultEvent>();
        m_processingGlobalTournamentResultEvent = null;
    }

    private bool IsIdle()
    {
        return m_processingGlobalTournamentResultEvent == null;
    }

    private void GlobalTournamentResultEventsHandler(UPGlobalTournamentResultEvent[] events)
    {
        LOG.InfoFormat("GlobalTournamentResultEventsHandler: {0}", events.Length);
        foreach (UPGlobalTournamentResultEvent evnt in events)
        {
            // Events without a Tournament are skipped because ApplyGlobalTournamentResult reads
            // Tournament.TourPrize. An ID that is already queued, or that matches the event being
            // processed, is ignored, so repeated deliveries add nothing.
            if(evnt.Tournament != null && !Array.Exists(m_globalTournamentResultEvents.ToArray(), (obj) => obj.ID.Equals(evnt.ID)))
            {
                if(m_processingGlobalTournamentResultEvent == null || !m_processingGlobalTournamentResultEvent.ID.Equals(evnt.ID))
                {
                    LOG.Info("Received global tournament result event: " + evnt);
                    m_globalTournamentResultEvents.Enqueue(evnt);
                }
            }
        }
    }
}
