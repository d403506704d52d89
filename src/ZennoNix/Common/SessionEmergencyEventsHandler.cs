/*
 * Reacts to session and network failures reported by the user session and profile managers.
 * Repeated lost-connection events move a state machine from OK to PendingRequest, then after two
 * minutes to Offline with a play-offline screen, then after eight more to Logouted with an
 * emergency logout screen; any successful connection returns it to OK. Each lost-connection event
 * that leaves the state short of Logouted schedules a retry of the network request five seconds
 * later. Expired sessions and some profile update errors show alerts that quit the application.
 */
using System;
using log4net;
using iGUI;
using ZennoNix.UserSession;

namespace ZennoNix.Common
{
	public class SessionEmergencyEventsHandler : IEmergencyHandler
	{
		public enum SessionState {
			OK,
			PendingRequest,
			Offline,
			Logouted
		}

		private static ILog LOG = LogManager.GetLogger(typeof(SessionEmergencyEventsHandler));

		private SessionState m_sessionState;
		/// <summary>
		/// MaxValue until the first failure of an outage; only the OK to PendingRequest step sets
		/// it.
		/// </summary>
		private DateTime m_firstRequestFailTime = DateTime.MaxValue;
		/// <summary>
		/// Periods are in milliseconds, matching elapsed ticks divided by 10000.
		/// </summary>
		private long m_lostConnectionPanicPeriod = 120 * 1000; // 2 minutes
		private long m_lostConnectionAutoLogoutPeriod = 480 * 1000; // 8 minutes
		private long m_networkRequestRepeatTime = 5 * 1000; // 5 seconds

		private MessagesGUIContainer m_messagesContainer;
		/// <summary>
		/// Id of the scheduled retry, or -1 when none is pending.
		/// </summary>
		private int m_delayedRoutineID = -1;

		/// <summary>
		/// Subscribes to manager singletons; Die must be called to detach these handlers again.
		/// </summary>
		public SessionEmergencyEventsHandler(MessagesGUIContainer messagesContainer)
		{
			m_messagesContainer = messagesContainer;
			UserSessionManager.GetInstance().SessionExpiredEvent += this.HandleSessionExpiredEvent;
			UserSessionManager.GetInstance().SuccessfulConnectionEvent += this.HandleSuccessfulConnectionEvent;
			UserSessionManager.GetInstance().LostConnectionEvent += this.HandleLostConnectionEvent;
			UserProfileManager.GetInstance().ProfileUpdateFailed += this.HandleProfileUpdateFailed;
			UserSessionManager.GetInstance().LogoutEvent += this.LogoutEvent;
		}

		public void Die()
		{
			UserSessionManager.GetInstance().SessionExpiredEvent -= this.HandleSessionExpiredEvent;
			UserSessionManager.GetInstance().LogoutEvent -= this.LogoutEvent;
			UserSessionManager.GetInstance().SuccessfulConnectionEvent -= this.HandleSuccessfulConnectionEvent;
			UserSessionManager.GetInstance().LostConnectionEvent -= this.HandleLostConnectionEvent;
			UserProfileManager.GetInstance().ProfileUpdateFailed -= this.HandleProfileUpdateFailed;
			// A pending retry is cancelled but immediately rerun with zero delay, so the request
			// is still repeated once this handler stops listening.
			if (m_delayedRoutineID != -1)
			{
				LOG.Info("CancelDelayedNetworkRequestRepeat");
				DelayedRoutineManager.GetInstance().CancelAndRemoveDelayedRoutine(m_delayedRoutineID);
				m_delayedRoutineID = -1;
				DelayedRoutineManager.GetInstance().RunDelayed(() => {
					UserSessionManager.GetInstance().RepeatNetworkRequest();
				}, 0);
			}
		}

		private void LogoutEvent()
		{
			LOG.Info("LogoutEvent");
			// Unlike Die, logout drops the pending retry without running it.
			if (m_delayedRoutineID != -1)
			{
				LOG.Info("CancelDelayedNetworkRequestRepeat at logout");
				DelayedRoutineManager.GetInstance().CancelAndRemoveDelayedRoutine(m_delayedRoutineID);
				m_delayedRoutineID = -1;
			}
		}

		private void HandleProfileUpdateFailed(UserSession.USUpdateProfileError error)
		{
			// Only these two codes show an alert; any other code is ignored.
			switch (error.Code) {
			case USUpdateProfileError.ErrorCode.ProfileUpdatedOnAnotheDevice:
				m_messagesContainer.ShowAlert(Localization.Translate("IDS_AUTO_LOGOUT"), QuitApplication);
				break;
			case USUpdateProfileError.ErrorCode.UnknownError:
				m_messagesContainer.ShowAlert(Localization.Translate("IDS_UNKNOWN_ERROR"), QuitApplication);
				break;
			default:
				break;
			}
		}

		private void HandleSessionExpiredEvent()
		{
			LOG.Error("HandleSessionExpiredEvent");
			m_messagesContainer.ShowAlert(Localization.Translate("IDS_SESSION_EXPIRED"), new string[]{ Localization.Translate("IDS_QUIT") }, i => {
				QuitApplication();
			});
		}

		private void HandleSuccessfulConnectionEvent()
		{
			LOG.Debug("HandleSuccessfulConnectionEvent");
			// The fail time is left as is; the next failure from OK overwrites it.
			m_sessionState = SessionState.OK;
		}

		private void HandleLostConnectionEvent()
		{
			// Example: a first failure at 0 s sets PendingRequest, later failures within 120 s
			// change nothing, the first failure after 120 s switches to Offline, and the first
			// after 600 s to Logouted.
			switch (m_sessionState) {
			case SessionState.OK:
				m_sessionState = SessionState.PendingRequest;
				LOG.Info("HandleLostConnectionEvent, state changed to: " + m_sessionState);
				m_firstRequestFailTime = DateTime.Now;
				break;
			case SessionState.PendingRequest:
				DateTime now = DateTime.Now;
				if ((now.Ticks - m_firstRequestFailTime.Ticks) / 10000 > m_lostConnectionPanicPeriod) {
					m_sessionState = SessionState.Offline;
					LOG.Info("HandleLostConnectionEvent, state changed to: " + m_sessionState);
					// The throbber is hidden under the screen and shown again in the continue
					// callback if it was up before.
					bool isThrobberShown = m_messagesContainer.IsThrobberShown();
					if (isThrobberShown) {
						m_messagesContainer.HideThrobber();
					}
					m_messagesContainer.ShowLostConnectionScreenPlayOffline(() => {
						if (isThrobberShown) {
							m_messagesContainer.ShowThrobber();
						}
					}, () => {
						QuitApplication();
					});
				}
				break;
			case SessionState.Offline:
				if ((DateTime.Now.Ticks - m_firstRequestFailTime.Ticks) / 10000 > m_lostConnectionPanicPeriod + m_lostConnectionAutoLogoutPeriod) {
					m_sessionState = SessionState.Logouted;
					LOG.Error("HandleLostConnectionEvent, state changed to: " + m_sessionState);
					bool isThrobberShown = m_messagesContainer.IsThrobberShown();
					if (isThrobberShown) {
						m_messagesContainer.HideThrobber();
					}
					m_messagesContainer.ShowEmergencyLogoutScreen(() => {
						if (isThrobberShown) {
							m_messagesContainer.ShowThrobber();
						}
						UserSessionManager.GetInstance().EmergencyLogout(new SceneLoader.LoginSceneParams());
					});
				}
				break;
			}
			// The callback clears the id before retrying, so Die and LogoutEvent do not cancel a
			// routine that already ran.
			if (m_sessionState != SessionState.Logouted) {
				m_delayedRoutineID = DelayedRoutineManager.GetInstance().RunDelayed(() => {
					m_delayedRoutineID = -1;
					UserSessionManager.GetInstance().RepeatNetworkRequest();
				}, m_networkRequestRepeatTime);
			}
		}

		private void LoadLoginLevel()
		{
			LOG.Debug("LoadLoginLevel");
			FacebookManager.GetInstance().CancelFBRoutines();
			SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams());
		}

		private void QuitApplication()
		{
			LOG.Debug("QuitApplication");
			m_messagesContainer.ShowThrobber();
			AndroidNativeApp.Shared().QuitApplication();
		}
	}
}
