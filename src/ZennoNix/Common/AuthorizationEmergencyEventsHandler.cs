/*
 * Handles lost-connection events during authorization by silently repeating the failed network
 * request up to three times. After that, it hides the throbber and shows a lost-connection screen
 * that lets the user retry or quit. A success event resets the retry count, so the limit counts
 * only consecutive failures. The constructor subscribes to the session manager and Die removes
 * those subscriptions; until Die is called, the handler keeps reacting.
 */
using ZennoNix;
using ZennoNix.Authorization;

namespace ZennoNix.Common
{
    public class AuthorizationEmergencyEventsHandler :IEmergencyHandler
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(AuthorizationEmergencyEventsHandler));
        private MessagesGUIContainer m_messagesContainer;
        private int m_lostConnectionsRepeatCounter = 0;
        private int m_lostConnectionsRepeatLimit = 3;

        public AuthorizationEmergencyEventsHandler(MessagesGUIContainer messagesContainer)
        {
            m_messagesContainer = messagesContainer;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent += HandleLostConnectionEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SuccessfulConnectionEvent += HandleSuccessfulConnectionEvent;
        }

        public void Die()
        {
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent -= HandleLostConnectionEvent;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().SuccessfulConnectionEvent -= HandleSuccessfulConnectionEvent;
        }

        void HandleLostConnectionEvent()
        {
            // With the limit at 3, failures one to three each trigger a silent retry as the
            // counter goes from 0 to 3. The fourth consecutive failure shows the screen and resets
            // the counter, so a retry chosen there starts a new cycle of three silent attempts.
            if (m_lostConnectionsRepeatCounter < m_lostConnectionsRepeatLimit)
            {
                LOG.Debug("network request will be repeated, repeat counter: " + m_lostConnectionsRepeatCounter);
                m_lostConnectionsRepeatCounter++;
                GameObjectGameSingleton<UserSessionManager>.GetInstance().RepeatNetworkRequest();
            }
            else
            {
                m_lostConnectionsRepeatCounter = 0;
                AuthorizationGUIDirector.HideThrobber();
                m_messagesContainer.ShowLostConnectionScreen(() => {
                    AuthorizationGUIDirector.ShowThrobber();
                    LOG.Debug("User has selected to repeat network request");
                    GameObjectGameSingleton<UserSessionManager>.GetInstance().RepeatNetworkRequest();
                }, () => {
                    LOG.Debug("User has selected to quit the app");
                    QuitApplication();
                });
            }
        }
        void HandleSuccessfulConnectionEvent()
        {
            LOG.Debug("HandleSuccessfulConnectionEvent");
            m_lostConnectionsRepeatCounter = 0;
        }

        void QuitApplication()
        {
            LOG.Debug("QuitApplication");
            AuthorizationGUIDirector.ShowThrobber();
            AndroidNativeApp.Shared().QuitApplication();
        }
    }
}
