/*
 * Fetches the current user's profile from the server through UserSessionManager and reports
 * Success, Failed or LostConnection. Run installs three handlers, sends the request and yields
 * each frame until one of them sets AnswerReceived. Whichever handler fires first clears all
 * three, so later callbacks and connection events are ignored. On success, the profile is
 * available from GetResultProfile.
 */
using System.Collections;
using System;
using UnityEngine;
using ZennoNix.UserSession;
using ZennoNix.UserProfile;

namespace ZennoNix.StoreKit
{
    public class GetProfileFromServerRoutine : BaseRoutineWithResult<GetProfileFromServerRoutine.GetProfileFromServerStatus>
    {
        private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(GetProfileFromServerRoutine));

        public enum GetProfileFromServerStatus
        {
            Unknown,
            Success,
            Failed,
            LostConnection,
        }

        public GetProfileFromServerRoutine()
        {
            m_result = GetProfileFromServerStatus.Unknown;
            m_resultProfile = null;
        }

        public override IEnumerator Run()
        {
            LOG.Info("GetProfileFromServerRoutine");
            // Handlers are installed before the request, so a reply that arrives during the call
            // still finds them. AnswerReceived is reset so that a repeated Run waits again.
            SetHandlers();
            AnswerReceived = false;
            m_result = GetProfileFromServerStatus.Unknown;

            // The callbacks go through the fields rather than calling the methods directly, so
            // once the fields are cleared any late reply does nothing.
            GameObjectGameSingleton<UserSessionManager>.GetInstance().GetUserProfiles(new String[] { GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().UserId },
                                                                                      delegate(USGetProfilesResult result)
                                                                                      {
                                                                                           if (m_routineSuccessAction != null)
                                                                                               m_routineSuccessAction(result);
                                                                                      }, 
                                                                                      delegate(USGetProfilesError error)
                                                                                      {
                                                                                           if (m_routineFailedAction != null)
                                                                                               m_routineFailedAction(error);
                                                                                      });

            // Waits, with no timeout of its own, until a handler fires.
            while (!AnswerReceived)
            {
                yield return null;
            }
        }

        public override GetProfileFromServerStatus GetResult()
        {
            return m_result;
        }

        public UPUser GetResultProfile()
        {
            return m_resultProfile;
        }

        private void SetHandlers()
        {
            m_routineSuccessAction = OnRoutineSuccess;
            m_routineFailedAction = OnRoutineFailed;
            // ClearHandlers removes this subscription again, and every handler calls ClearHandlers
            // first.
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent += OnLostConnection;
        }

        private void ClearHandlers()
        {
            m_routineSuccessAction = null;
            m_routineFailedAction = null;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().LostConnectionEvent -= OnLostConnection;
        }

        private void OnRoutineSuccess(USGetProfilesResult result)
        {
            LOG.InfoFormat("GetProfileFromServerRoutine success: result profiles count {0}", result.Profiles.Length);
            ClearHandlers();
            // The reply must hold exactly one profile whose UserId matches the local profile. Zero
            // profiles, several profiles or another user's profile all give Failed and do not set
            // the result profile.
            if (result.Profiles.Length != 1 || !result.Profiles[0].UserId.Equals(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().UserId))
            {
                LOG.Error("Invalid response: empty or user ids are different.");
                m_result = GetProfileFromServerStatus.Failed;
            }
            else
            {
                m_result = GetProfileFromServerStatus.Success;
                m_resultProfile = result.Profiles[0];
            }

            AnswerReceived = true;
        }

        private void OnRoutineFailed(USGetProfilesError error)
        {
            LOG.InfoFormat("GetProfileFromServerRoutine failed: {0}", error.ErrorDescription);
            ClearHandlers();
            m_result = GetProfileFromServerStatus.Failed;
            AnswerReceived = true;
        }

        /// <summary>
        /// A dropped connection ends the wait like a reply, but with its own status so callers can
        /// tell it apart from a failed request.
        /// </summary>
        private void OnLostConnection()
        {
            LOG.Info("GetProfileFromServerRoutine lost connection");
            ClearHandlers();
            m_result = GetProfileFromServerStatus.LostConnection;
            AnswerReceived = true;
        }

        /// <summary>
        /// Reads Unknown until a handler runs.
        /// </summary>
        private GetProfileFromServerStatus m_result;
        private UPUser m_resultProfile;

        private bool AnswerReceived;
        private Action<USGetProfilesResult> m_routineSuccessAction;
        private Action<USGetProfilesError> m_routineFailedAction;
    }
}
