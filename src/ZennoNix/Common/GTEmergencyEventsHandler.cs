/*
 * Tracks connection health as a small state machine and schedules a repeat of the pending request
 * after every lost-connection event. Failures move the state from OK to PendingRequest, then to
 * Offline once the panic period has passed since the first failure, then to WaitingUserReaction
 * once the auto-logout period has also passed. At that point a screen offers to keep trying or to
 * leave for the management scene. A success returns the state to OK. Session expiry and profile
 * update failures show alerts leading to application quit. Scheduling, logout and Die share the
 * delayed routine id.
 */
using System;
using ZennoNix;
using ZennoNix.UserSession;

namespace ZennoNix.Common
{
    public class GTEmergencyEventsHandler : IEmergencyHandler
    {
        public enum SessionState 
        {
            OK,
            PendingRequest,
            Offline,
            WaitingUserReaction
        }

        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(GTEmergencyEventsHandler));
        /// <summary>
        /// Starts as OK, the enum's first member.
        /// </summary>
        private SessionState m_sessionState;
        /// <summary>
        /// Stays at MaxValue until the first failure. Only states past OK read it, and every path
        /// into those states sets it first.
        /// </summary>
        private DateTime m_firstRequestFailTime = DateTime.MaxValue;
        // How long we are in panic before we reach offline state. Could be 0 if you need faster offline reaction.
        private long m_lostConnectionPanicPeriod = 0; // 0 seconds
        // How long we are offline before auto logout 
        private long m_lostConnectionAutoLogoutPeriod = 30000; // 30 seconds
        // How often to repeat pending network requests
        private long m_networkRequestRepeatTime = 1000; // 1 second
        /// <summary>
        /// Holds -1 when no repeat is scheduled; otherwise it holds the DelayedRoutineManager id of
        /// the waiting repeat. It is cleared when the repeat fires or is cancelled.
        /// </summary>
        private int m_delayedRoutineID = -1;
        private MessagesGUIContainer m_messagesContainer;

        public GTEmergencyEventsHandler(MessagesGUIContainer messagesContainer)
        {
            m_messagesContainer = messagesContainer;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SessionExpiredEvent += HandleSessionExpiredEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SuccessfulConnectionEvent += HandleSuccessfulConnectionEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent += HandleLostConnectionEvent;
            GameObjectGameSingleton<UserProfileManager>.GetInstance().ProfileUpdateFailed += HandleProfileUpdateFailed;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LogoutEvent += LogoutEvent;
        }

        public void Die()
        {
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SessionExpiredEvent -= HandleSessionExpiredEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LogoutEvent -= LogoutEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SuccessfulConnectionEvent -= HandleSuccessfulConnectionEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent -= HandleLostConnectionEvent;
            GameObjectGameSingleton<UserProfileManager>.GetInstance().ProfileUpdateFailed -= HandleProfileUpdateFailed;
            // Cancels the waiting repeat but immediately schedules an untracked zero-delay repeat,
            // so the outstanding request is still retried once after this handler stops listening.
            if (m_delayedRoutineID != -1)
            {
                LOG.Info("CancelDelayedNetworkRequestRepeat");
                GameObjectGameSingleton<DelayedRoutineManager>.GetInstance().CancelAndRemoveDelayedRoutine(m_delayedRoutineID);
                m_delayedRoutineID = -1;
                GameObjectGameSingleton<DelayedRoutineManager>.GetInstance().RunDelayed(() => {
                    GameObjectGameSingleton<UserSessionManager>.GetInstance().RepeatNetworkRequest();
                }, 0);
            }
        }

        private void LogoutEvent()
        {
            LOG.Info("LogoutEvent");
            if (m_delayedRoutineID != -1)
            {
                LOG.Info("CancelDelayedNetworkRequestRepeat at logout");
                GameObjectGameSingleton<DelayedRoutineManager>.GetInstance().CancelAndRemoveDelayedRoutine(m_delayedRoutineID);
                m_delayedRoutineID = -1;
            }
        }

        void HandleProfileUpdateFailed(USUpdateProfileError error)
        {
        	// Other error codes are ignored. Each handled code shows an alert with QuitApplication
        	// as its action.
        	switch(error.Code) {
        		case USUpdateProfileError.ErrorCode.ProfileUpdatedOnAnotheDevice:
	            	m_messagesContainer.ShowAlert(Localization.Translate("IDS_AUTO_LOGOUT"), new System.Action(QuitApplication));
					break;
				case USUpdateProfileError.ErrorCode.UnknownError:
					m_messagesContainer.ShowAlert(Localization.Translate("IDS_UNKNOWN_ERROR"), new System.Action(QuitApplication));
					break;
        	}
        }

        void HandleSessionExpiredEvent ()
        {
            LOG.Error("HandleSessionExpiredEvent");
            m_messagesContainer.ShowAlert(Localization.Translate("IDS_SESSION_EXPIRED"),
                new string[] { Localization.Translate("IDS_QUIT") },
                buttonNumber => {
                    // buttonNumber is ignored, so any button quits.
                    QuitApplication();
                }
            );
        }

        void HandleSuccessfulConnectionEvent()
        {
            LOG.Debug("HandleSuccessfulConnectionEvent");
            m_sessionState = SessionState.OK;
        }

        void HandleLostConnectionEvent()
        {
            // Each failure advances at most one state. The repeat scheduled below brings a new
            // event about once per second, and that drives the elapsed-time checks.
            switch(m_sessionState) {
                case SessionState.OK:
                    m_sessionState = SessionState.PendingRequest;
                    LOG.Info("HandleLostConnectionEvent, state changed to: "+m_sessionState);

                    m_firstRequestFailTime = DateTime.Now;
                    break;
                case SessionState.PendingRequest:
                    // Check if we are in panic time
                    System.DateTime currentTime = System.DateTime.Now;
                    // Ticks are 100 ns, so dividing by 10000 gives milliseconds. With a panic
                    // period of 0, the second failure, about 1000 ms after the first, already
                    // exceeds it and goes Offline.
                    if((currentTime.Ticks - m_firstRequestFailTime.Ticks) / 10000 > m_lostConnectionPanicPeriod) {
                        m_sessionState = SessionState.Offline;
                        LOG.Info("HandleLostConnectionEvent, state changed to: "+m_sessionState);
                    }
                    break;
                case SessionState.Offline:
                    // Example: the first failure is at t=0 and repeats come every 1000 ms. The
                    // first failure after more than 30000 ms (around t=31 s) opens the screen.
                    if((System.DateTime.Now.Ticks - m_firstRequestFailTime.Ticks) / 10000 > m_lostConnectionPanicPeriod + m_lostConnectionAutoLogoutPeriod) {
                        m_sessionState = SessionState.WaitingUserReaction;
                        LOG.Warn("HandleLostConnectionEvent, state changed to: "+m_sessionState);

                        // Show "lost connection" screen
                        bool isThrobberShown = m_messagesContainer.IsThrobberShown();
                        // The throbber's state is captured so that the keep-trying choice can
                        // restore it.
                        if (isThrobberShown)
                        {
                            m_messagesContainer.HideThrobber();
                        }
                        m_messagesContainer.ShowGTLostConnectionScreen(() =>
                        {
	                        if(isThrobberShown) {
								m_messagesContainer.ShowThrobber();
	                        }
                           // Keep trying
                           m_firstRequestFailTime = DateTime.Now;
                           // Restarting the clock means a full auto-logout period must pass before
                           // the screen can reappear. Going back to PendingRequest rather than OK
                           // means the next failure moves to Offline as soon as the panic period
                           // has passed.
                           m_sessionState = SessionState.PendingRequest;
                        }, () => {
                            // Unsubscribing first stops later failures from changing the state or
                            // scheduling repeats while the scene changes. The same removal in Die
                            // then does nothing, because removing an absent delegate is a no-op.
                            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent -= HandleLostConnectionEvent;
                            // Give up. Go back to management scene
                            ExitTournamentSession();
                        });
                    }
                    break;
            }

            // Wait a bit and try again
            m_delayedRoutineID = GameObjectGameSingleton<DelayedRoutineManager>.GetInstance().RunDelayed(() => {
                m_delayedRoutineID = -1;
                GameObjectGameSingleton<UserSessionManager>.GetInstance().RepeatNetworkRequest();
            }, m_networkRequestRepeatTime);
        }

        void LoadLoginLevel()
        {
            LOG.Debug("LoadLoginLevel");
            GameObjectGameSingleton<FacebookManager>.GetInstance().CancelFBRoutines();
            SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams());
        }

        void QuitApplication()
        {
            LOG.Debug("QuitApplication");
            m_messagesContainer.ShowThrobber();
            AndroidNativeApp.Shared().QuitApplication();
        }

        void ExitTournamentSession()
        {
            LOG.Debug("ExitTournamentSession");
            m_messagesContainer.ShowThrobber();
            SceneLoader.ManagementSceneParams managementParams = new SceneLoader.ManagementSceneParams(null);
            SceneLoader.LoadManagementScene(managementParams);
        }
    }
}
