/*
 * Keeps a session alive through connection loss by waiting 30 seconds after each lost-connection
 * event and then repeating the pending network request. There is no state machine and no limit on
 * attempts. Session expiry and profile update failures show alerts leading to application quit.
 * HandleLostConnectionEvent, LogoutEvent and Die share the id of the scheduled repeat. Logout
 * cancels the repeat, while Die cancels it and schedules a zero-delay repeat in its place. The
 * constructor subscribes to session and profile events, and Die removes those subscriptions.
 */
using System;
using ZennoNix;
using ZennoNix.UserSession;

namespace ZennoNix.Common
{
    public class PatientSessionEmergencyEventsHandler : IEmergencyHandler
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(PatientSessionEmergencyEventsHandler));
        // How often to repeat pending network requests
        private long m_networkRequestRepeatTime = 30000; // 30 seconds
        /// <summary>
        /// Holds -1 when no repeat is waiting; otherwise it holds the routine id. It is reset when
        /// the repeat fires or is cancelled.
        /// </summary>
        private int m_delayedRoutineID = -1;
        private MessagesGUIContainer m_messagesContainer;

        public PatientSessionEmergencyEventsHandler(MessagesGUIContainer messagesContainer)
        {
            m_messagesContainer = messagesContainer;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SessionExpiredEvent += HandleSessionExpiredEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent += HandleLostConnectionEvent;
            GameObjectGameSingleton<UserProfileManager>.GetInstance().ProfileUpdateFailed += HandleProfileUpdateFailed;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LogoutEvent += LogoutEvent;
        }

        public void Die()
        {
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SessionExpiredEvent -= HandleSessionExpiredEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LogoutEvent -= LogoutEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent -= HandleLostConnectionEvent;
            GameObjectGameSingleton<UserProfileManager>.GetInstance().ProfileUpdateFailed -= HandleProfileUpdateFailed;
            // With the zero-delay replacement, the waiting request is repeated at once rather than
            // after the rest of the 30 s delay, and this handler no longer tracks it.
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

        void HandleSessionExpiredEvent ()
        {
            LOG.Error("HandleSessionExpiredEvent");
            m_messagesContainer.ShowAlert(Localization.Translate("IDS_SESSION_EXPIRED"),
                new string[] { Localization.Translate("IDS_QUIT") },
                buttonNumber => {
                    QuitApplication();
                }
            );
        }

        void HandleProfileUpdateFailed(USUpdateProfileError error)
        {
        	// Codes other than the two listed are ignored. Each listed code shows an alert with
        	// QuitApplication as its action.
        	switch(error.Code) {
        		case USUpdateProfileError.ErrorCode.ProfileUpdatedOnAnotheDevice:
	            	m_messagesContainer.ShowAlert(Localization.Translate("IDS_AUTO_LOGOUT"), new System.Action(QuitApplication));
					break;
				case USUpdateProfileError.ErrorCode.UnknownError:
					m_messagesContainer.ShowAlert(Localization.Translate("IDS_UNKNOWN_ERROR"), new System.Action(QuitApplication));
					break;
        	}
        }

        /// <summary>
        /// Each failure of a repeated request raises this event again. The result is one attempt
        /// every 30 s until a request succeeds or logout or Die cancels the chain.
        /// </summary>
        void HandleLostConnectionEvent()
        {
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
    }
}
