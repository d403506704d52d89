/*
 * Keeps the player's login session with the game server: it logs in through auto, guest or
 * Facebook flows, records the authorization state, and gates each sessional request so that a
 * logged-out caller gets a SessionExpired error instead of a network call. Network work is
 * delegated to ServicesInteractionManager. A successful login runs ProcessLoginResult and then
 * InitSession, which installs the profile, picks the current login event and starts Facebook
 * profile lookups. While authorized and online, Update polls for server events about every 60
 * seconds, closes stale or duplicate ones and dispatches the rest to the typed C# events.
 * Connection loss and session expiry reported by the service layer become notifications, delayed
 * retries or an offline logout, with m_isLoggingOut and m_delayedRoutineID shared between those
 * paths.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using IxleNor;
using IxleNor.Common;
using IxleNor.Statistics.Google;
using Debug = IxleNor.Debug;

using ZennoNix;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using ZennoNix.Catalog;

public class UserSessionManager : GameObjectGameSingleton<UserSessionManager>
{
    /// <summary>
    /// NotAuthorized is the enum's zero value, so AuthState starts as NotAuthorized until
    /// InitSession sets Guest or FBAuthorized from a login result.
    /// </summary>
    public enum AuthorizationState
    {
        NotAuthorized,
        Guest,
        FBAuthorized
    }

    static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(UserSessionManager));

    private const int _eventsFetchPeriod = 60; // period for fetching events in seconds

    // For debugging purposes only
    static int _successAutologinCounter = 0;

    /// <summary>
    /// SessionExpiredEvent, LostConnectionEvent and SuccessfulConnectionEvent are raised from the
    /// service-layer callbacks wired in Start; LogoutEvent is raised by OnLoggedOut.
    /// </summary>
    public event Action SessionExpiredEvent;
    public event Action LogoutEvent;
    public event Action LostConnectionEvent;
    public event Action SuccessfulConnectionEvent;
    /// <summary>
    /// These typed handlers are fed by HandleEvents from polled server events; some are raised even
    /// with an empty array, so subscribers must accept zero-length input.
    /// </summary>
    public event Action<UPItemPurchasedEvent[]> ItemPurchasedEventsHandler;
    public event Action<UPPurchaseFailedEvent[]> PurchaseFailedEventsHandler;
    public event Action<UPChatMessageEvent[]> ChatMessageEventsHandler;
    public event Action<UPFriendRequestEvent[], UPFriendResponseEvent[], UPFriendRequestRemoveEvent[], UPFriendRemoveEvent[]> FriendEventsHandler;
    public event Action<UPRecordSetEvent[]> RecordSetEventsHandler;
    public event Action<UPAmazonTransactionEvent[]> AmazonTransactionEventsHandler;
    public event Action<UPGlobalTournamentResultEvent[]> GlobalTournamentResultEventsHandler;
    public event Action<UPCrossPromotionRewardGivenEvent[]> CrossPromotionRewardGivenEventsHandler;

    /// <summary>
    /// Timestamp of the last profile the server accepted; DateTime.MinValue means unset, which
    /// makes the next UpdateProfile seed it from the profile being saved. It is also written into
    /// the backup and restored onto the profile when a save fails.
    /// </summary>
    private DateTime m_profileUpdateTimeStampt;
    /// <summary>
    /// Newest login event seen at authorization, chosen by ProcessInitialLoginEvents; its ID
    /// identifies the session in logout and guest upgrade, and its Time is the baseline that
    /// ProcessLoginEvents compares later login events against.
    /// </summary>
    private UPLoginEvent m_currentLoginEvent;
    /// <summary>
    /// Moment the last event poll started; it is set when the singleton initialises, so the first
    /// poll waits a full period.
    /// </summary>
    private DateTime m_lastEventFetchTime;
    /// <summary>
    /// Prevents overlapping polls: set before RequestEvents and cleared only after the response has
    /// been processed or the request has failed.
    /// </summary>
    private bool m_isEventsRequesting = false;
    /// <summary>
    /// True from the start of Logout until OnLoggedOut; while set, lost connection and session
    /// expiry force queued requests to fail instead of notifying subscribers or retrying.
    /// </summary>
    private bool m_isLoggingOut = false;
    /// <summary>
    /// Handle of a pending delayed retry, or -1 when there is none; OnLoggedOut cancels it so that
    /// no retry fires after logout.
    /// </summary>
    private int m_delayedRoutineID = -1;

    public AuthorizationState AuthState { get; private set; }
    /// <summary>
    /// Cleared by OnLostConnection and set again by OnSuccessfulConnection; Update does not poll
    /// events while it is false.
    /// </summary>
    public bool IsInternetAvailable;

    /// <summary>
    /// Resets the connection flag, the poll clock and the request flags for a fresh singleton;
    /// AuthState is left at its default.
    /// </summary>
    protected override void InitSingletonInstance() {
        IsInternetAvailable = true;
        m_lastEventFetchTime = DateTime.Now;
        m_isEventsRequesting = false;
        m_isLoggingOut = false;
    }

    /// <summary>
    /// Subscribes to the service layer's session and connection callbacks; without this the
    /// handlers near the end of the class never run.
    /// </summary>
    void Start() {
        ServicesInteractionManager.GetInstance().SessionExpiredEvent += OnSessionExpired;
        ServicesInteractionManager.GetInstance().LostConnectionEvent += OnLostConnection;
        ServicesInteractionManager.GetInstance().SuccessfulConnectionEvent += OnSuccessfulConnection;
    }

    /// <summary>
    /// Polls server events only when online, the profile manager is initialised and a session
    /// exists.
    /// </summary>
    void Update() {
        if (IsInternetAvailable &&
            UserProfileManager.GetInstance().IsInitialized() &&
            IsAuthorized()
            ) {
            // More than _eventsFetchPeriod seconds must have passed and no poll may be in flight:
            // with the last poll at 10:00:00, a check at 10:01:00.5 sees 60.5 seconds and fetches,
            // while one at exactly 10:01:00 does not.
            if ((DateTime.Now.Subtract(m_lastEventFetchTime).TotalSeconds >
                 _eventsFetchPeriod &&
                 !m_isEventsRequesting)) {
                // The clock is reset before the request goes out, so the period is measured from
                // the start of a poll, not from its response.
                m_lastEventFetchTime = DateTime.Now;
                RequestAndProcessEvents();
            }
        }
    }

    /// <summary>
    /// Forwards the pause state unchanged to SuperSonicLogicManager.
    /// </summary>
    private void OnApplicationPause(bool isPaused) {
        SuperSonicLogicManager.GetInstance().OnApplicationPause(isPaused);
    }

    /// <summary>
    /// Plain pass-through to the service layer, not gated on authorization here.
    /// </summary>
    public void GetServerTime(Action<USGetServerTimeResult> resultHandler, Action<USGetServerTimeError> errorHandler) {
        LOG.Info("GetServerTime");
        ServicesInteractionManager.GetInstance().GetServerTime(resultHandler, errorHandler);
    }

    /// <summary>
    /// Like GetServerTime, this is not gated on authorization.
    /// </summary>
    public void GetServerVersion(Action<USGetServerVersionResult> resultHandler, Action<USGetServerVersionError> errorHandler) {
        LOG.Info("GetServerVersion");
        ServicesInteractionManager.GetInstance().GetServerVersion(resultHandler, errorHandler);
    }

    /// <summary>
    /// The success path goes through ProcessLoginResult, which installs the session before
    /// resultHandler is called; errors go straight to errorHandler.
    /// </summary>
    public void AutoLogin(bool resetProfile, Action<USBaseLoginResult> resultHandler, Action<USAutoLoginError> errorHandler) {
        LOG.Info("AutoLogin");
        Debug.Assert(!IsAuthorized(), "User must be deauthorized first before LoginGuest");

        ServicesInteractionManager.GetInstance().AutoLogin((result) => {
            // Counts successful auto-logins for the whole process; from the second one on, each
            // success is logged as an error with the running count.
            _successAutologinCounter = _successAutologinCounter + 1;
            if(_successAutologinCounter > 1)
            {
                LOG.Error("#17948 _successAutologinCounter: " + _successAutologinCounter);
            }
            ProcessLoginResult(resetProfile, result, resultHandler);
        }, errorHandler);
    }

    /// <summary>
    /// Same flow as AutoLogin, but for a guest account and without the counter.
    /// </summary>
    public void LoginGuest(bool resetProfile, Action<USBaseLoginResult> resultHandler, Action<USGuestLoginError> errorHandler) {
        LOG.Info("LoginGuest");
        Debug.Assert(!IsAuthorized(), "User must be deauthorized first before LoginGuest");

        ServicesInteractionManager.GetInstance().LoginGuest((result) => {
                ProcessLoginResult(resetProfile, result, resultHandler);
            }, errorHandler);
    }

    /// <summary>
    /// Facebook login uses the service call that can upgrade an existing guest account; its result
    /// is handled like any other login.
    /// </summary>
    public void LoginFacebook(bool resetProfile, Action<USBaseLoginResult> resultHandler, Action<USLoginFBWithGuestUpgradeError> errorHandler) {
        LOG.Info("LoginFacebook");
        Debug.Assert(!IsAuthorized(), "User must be deauthorized first before LoginFacebook");

        ServicesInteractionManager.GetInstance().LoginFBWithGuestUpgrade((result) => {
                ProcessLoginResult(resetProfile, result, resultHandler);
            }, errorHandler);
    }

    /// <summary>
    /// Local end of every logout path: cancels a pending retry, forgets the login event, clears the
    /// logging-out flag and notifies LogoutEvent subscribers. It does not touch AuthState; Logout
    /// changes that itself, and HandleAutoLogout leaves it unchanged.
    /// </summary>
    private void OnLoggedOut() {
        LOG.Info("OnLoggedOut");

        if (m_delayedRoutineID != -1) {
            LOG.Info("CancelDelayedNetworkRequestRepeat at logout");
            DelayedRoutineManager.GetInstance().CancelAndRemoveDelayedRoutine(m_delayedRoutineID);
            m_delayedRoutineID = -1;
        }

        // Cleared so that ProcessLoginEvents has no earlier session's event as its baseline; a new
        // login sets it again through ProcessInitialLoginEvents.
        m_currentLoginEvent = null;
        // With the timestamp reset that follows, the next UpdateProfile reseeds
        // m_profileUpdateTimeStampt from the profile it saves.
        m_isLoggingOut = false;
        if (LogoutEvent != null)
            LogoutEvent();

        //dirty hack to clear saved profile data
        m_profileUpdateTimeStampt = DateTime.MinValue;
    }

    /// <summary>
    /// Shared no-op result callback for LogoutOffile, created on first use and reused afterwards.
    /// </summary>
    private static Action<USLogoutResult> emptyLogOutAction;
    /// <summary>
    /// Sends the server logout that matches the current session type and runs OnLoggedOut and then
    /// resultAction when the server replies; with no session it completes at once with an empty
    /// result.
    /// </summary>
    public void Logout(Action<USLogoutResult> resultAction) {
        LOG.Info("Logout");
        // Set before any request, so a connection loss or expiry during the logout call fails the
        // queued requests instead of retrying them or notifying subscribers.
        m_isLoggingOut = true;

        if (AuthState == AuthorizationState.FBAuthorized) {
            // The state drops to NotAuthorized before the server answers, so the IsAuthorized
            // gates reject new sessional requests and Update stops polling while the logout is in
            // flight.
            AuthState = AuthorizationState.NotAuthorized;
            ServicesInteractionManager.GetInstance().FBLogout(m_currentLoginEvent.ID, (result) => {
                OnLoggedOut();
                resultAction(result);
            });
        }
        else if (AuthState == AuthorizationState.Guest) {
            AuthState = AuthorizationState.NotAuthorized;
            ServicesInteractionManager.GetInstance().GuestLogout(m_currentLoginEvent.ID, (result) => {
                OnLoggedOut();
                resultAction(result);
            });
        }
        else {
            // With no session there is nothing to send, so cleanup and the callback run
            // synchronously.
            LOG.Error("Logout is called with unexpected AuthState: " + AuthState);
            OnLoggedOut();
            resultAction(new USLogoutResult());
        }
    }

    /// <summary>
    /// Logs out without waiting on the network: the logout request is issued with a no-op callback,
    /// and then the queued requests are forced through the lost-connection handling.
    /// </summary>
    public void LogoutOffile() {
        LOG.Info("LogoutOffile");
        if (emptyLogOutAction == null)
            emptyLogOutAction = obj => { };
        Logout(emptyLogOutAction);
        ServicesInteractionManager.GetInstance().ForceAllRequestsToHandleLostConnection();
    }
    /// <summary>
    /// Runs only the local logout cleanup; no server request is made and AuthState keeps its value.
    /// </summary>
    public void HandleAutoLogout(){
        OnLoggedOut();
    }

    /// <summary>
    /// Stamps the profile with MainTimer.Now, serializes it, stores a local backup and sends it. On
    /// success the new timestamp becomes the confirmed one; on failure the profile's timestamp is
    /// rolled back. successCallback is called without a null check, while failedCallback may be
    /// null.
    /// </summary>
    public void UpdateProfile(UPUser profile, string[] eventsToClose,
                              Action<USUpdateProfileResult> successCallback, Action<USUpdateProfileError> failedCallback) {
        LOG.Info("UpdateProfile");
        //this is a hack dude. Try to save only changed profiles to the server
        //but now just saving any update
        if (m_profileUpdateTimeStampt.Ticks == DateTime.MinValue.Ticks) {
            // On the first save since startup or logout, the confirmed timestamp is taken from the
            // profile as loaded, before it is overwritten below.
            m_profileUpdateTimeStampt = profile.Profile.TimeStampt;
        }

        DateTime newTimeStamp = MainTimer.Now;

        // The new timestamp is written into the profile before serialization, so the JSON that is
        // sent and backed up carries it.
        profile.Profile.TimeStampt = newTimeStamp;
        // Level and experience are read before serializing so they can be compared with the values
        // that end up in the JSON.
        int _level = profile.Profile.Level;
        int _experience = profile.Profile.Experience;
        string profileJson = ProfileDeserializer.GetInstance().SerializeProfile2JSON(profile);

        if(eventsToClose != null){
            LOG.Debug("Closing event with updating profile: " + String.Join(", ", eventsToClose));
        }

        // Pulls the raw text of the "level" value, from the first colon after the key up to the
        // next comma, trimmed; for a fragment "level": 12, this gives "12", which is then compared
        // with 12.ToString().
        int index = profileJson.IndexOf("\"level\"");
        int separatorIndex = profileJson.IndexOf(":", index);
        int commaIndex = profileJson.IndexOf(",", separatorIndex);
        string _levelActuallyIn = profileJson.Substring(separatorIndex+1,
                                                    commaIndex-separatorIndex-1).Trim();
        // Same extraction for "experience"; a mismatch in either value is only logged and the save
        // goes ahead.
        index = profileJson.IndexOf("\"experience\"");
        separatorIndex = profileJson.IndexOf(":",index);
        commaIndex = profileJson.IndexOf(",",separatorIndex);
        string _experienceActuallyIn = profileJson.Substring(separatorIndex+1,
                                                          commaIndex-separatorIndex-1).Trim();
        if(!_level.ToString().Equals(_levelActuallyIn)){
            LOG.Error(string.Format("Different level value before ({0}) and after ({1}) profile serialization",
                                   _level, _levelActuallyIn));
        }
        if(!_experience.ToString().Equals(_experienceActuallyIn)){
            LOG.Error(string.Format("Different experience value before ({0}) and after ({1}) profile serialization",
                                   _experience, _experienceActuallyIn));
        }

        string userId = profile.UserId;
        // The backup is written with the last confirmed timestamp rather than the new one,
        // together with the events to close, before the request goes out; the success path below
        // moves it to the new timestamp and clears its events.
        ProfileBackuper.GetSharedInstance().SaveProfileBackup(userId, profileJson, m_profileUpdateTimeStampt, eventsToClose);

        UpdateProfileSimple(profileJson, eventsToClose,
                (result) => {
                    // Only a save the server has acknowledged advances the confirmed timestamp.
                    m_profileUpdateTimeStampt = newTimeStamp;
                    ProfileBackuper.GetSharedInstance().ClearEventsToCloseArray(userId);
                    ProfileBackuper.GetSharedInstance().UpdateSavedProfileTimestamp(userId, newTimeStamp);
                    successCallback(result);
                },
                (error) => {
                    // Puts the last confirmed timestamp back on the profile, so the next save
                    // starts from it.
                    profile.Profile.TimeStampt = m_profileUpdateTimeStampt;
                    if (failedCallback != null)
                        failedCallback(error);
                }
        );
    }

    /// <summary>
    /// Turns the current guest session into a Facebook one on the server, sending the current
    /// session ID and profile; forceGuestProfileUpgrade is passed through unchanged.
    /// </summary>
    public void UpgradeGuestProfileToFB(bool forceGuestProfileUpgrade,
                                        Action<USGuestProfileUpgradeResult> successCallback,
                                        Action<USGuestProfileUpgradeError> failedCallback) {
        LOG.Info("UpgradeGuestProfileToFB");
        Debug.Assert(AuthState == AuthorizationState.Guest, "User must be authorized as Guest for UpgradeGuestProfileToFB");
        ServicesInteractionManager.GetInstance().UpgradeGuestProfileToFB(m_currentLoginEvent.ID,
                                                                         UserProfileManager.GetInstance().GetProfile(),
                                                                         forceGuestProfileUpgrade, result => {
                LOG.Info("GuestProfileUpgradeResult: " + result.Status);

                // Any local backup for the user id returned by the server is removed, because the
                // profile from the upgrade result replaces the local one.
                if(ProfileBackuper.GetSharedInstance().IsProfileBackupExist(result.Profile.UserId)){
                    ProfileBackuper.GetSharedInstance().RemoveBackup(result.Profile.UserId);
                }

                // From here the session counts as Facebook, so IsUserAFB checks succeed. The
                // returned profile and its version replace the local ones before the money bonus
                // is applied.
                AuthState = AuthorizationState.FBAuthorized;
                UserProfileManager.GetInstance().SetProfile(result.Profile);
                FriendsManager.GetInstance().SetInitialProfileVersion(result.InitialProfileVersion);

                // bonus!
                UserProfileManager.GetInstance().Resource.ChangeMoney(10);

                // Picks the newest login event again and closes the older ones, which replaces
                // m_currentLoginEvent.
                ProcessInitialLoginEvents(result.InitialEvents);

                if (successCallback != null)
                    successCallback(result);
            }, error => {
                LOG.Info("GuestProfileUpgradeError: " + error.Code + "/" + error.ErrorDescription);

                // A failed upgrade can still carry initial events; they are processed just as on
                // success, which resets m_currentLoginEvent from them.
                if (error.InitialEvents != null)
                    ProcessInitialLoginEvents(error.InitialEvents);

                if (failedCallback != null)
                    failedCallback(error);
            });
    }

    /// <summary>
    /// Gate pattern shared by the sessional requests below: when authorized, the call is delegated
    /// unchanged; otherwise errorHandler, if given, receives a SessionExpired error synchronously
    /// and nothing is sent.
    /// </summary>
    public void GetUserProfiles(string[] userIDs, Action<USGetProfilesResult> resultHandler, Action<USGetProfilesError> errorHandler) {
        // Callers must pass at least one user id.
        Debug.Assert(userIDs.Length > 0, "Must specify at least 1 userId");

        LOG.Info("GetUserProfiles");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().GetUserProfiles(userIDs, resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for GetUserProfiles");
            if (errorHandler != null)
                errorHandler(new USGetProfilesError(USGetProfilesError.ErrorCode.SessionExpired));
        }
    }

    public void IsUserExist(string userID, Action<USIsUserExistResult> resultHandler, Action<USIsUserExistError> errorHandler) {
        LOG.Info("IsUserExist");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().IsUserExist(userID, resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for IsUserExist");
            if (errorHandler != null)
                errorHandler(new USIsUserExistError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Also sends the current player's profile, serialized with Serialize2JSON, along with the
    /// count and the level bounds.
    /// </summary>
    public void GetRandomUserProfiles(int maxCount, int fromLevel, int toLevel,
                                      Action<USGetProfilesResult> resultHandler, Action<USGetProfilesError> errorHandler) {
        LOG.Info("GetRandomUserProfiles");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().GetRandomUserProfiles(maxCount, fromLevel, toLevel, ProfileDeserializer.GetInstance().Serialize2JSON(UserProfileManager.GetInstance().GetProfile()), resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for GetRandomUserProfiles");
            if (errorHandler != null)
                errorHandler(new USGetProfilesError(USGetProfilesError.ErrorCode.SessionExpired));
        }
    }

    public void GetPromos(Action<USGetPromosResult> resultHandler, Action<USGetPromosError> errorHandler) {
        LOG.Info("GetPromos");
        if (IsAuthorized()){
            ServicesInteractionManager.GetInstance().GetPromos(resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for GetPromos");
            if (errorHandler != null)
                errorHandler(new USGetPromosError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    public void GetWhatsNew(Action<USGetWhatsNewResult> resultHandler, Action<USGetWhatsNewError> errorHandler) {
        LOG.Info("GetWhatsNew");
        if (IsAuthorized()){
            ServicesInteractionManager.GetInstance().GetWhatsNew(resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for GetWhatsNew");
            if (errorHandler != null)
                errorHandler(new USGetWhatsNewError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Builds the player's demographic filter from catalog ids; any field that cannot be mapped
    /// keeps the unknown id set below.
    /// </summary>
    public void GetGlobalTournaments(Action<USGetGlobalTournamentsResult> resultHandler, Action<USGetGlobalTournamentsError> errorHandler) {
        LOG.Info("GetGlobalTournaments");
        if (IsAuthorized()) {
            UPUser profile = UserProfileManager.GetInstance().GetProfile();
            string ageRange = "age.unknown";
            string gender = "sex.unknown";
            string countryId = "country.unknown";
            // A gender other than Male or Female matches no case and keeps "sex.unknown".
            switch (profile.Profile.Gender) {
                case UPProfile.GenderType.Male: {
                    gender = CatalogManager.Shared.SexesManager.GetSex("sex.male").XmlModel.id;
                    break;
                }
                case UPProfile.GenderType.Female: {
                    gender = CatalogManager.Shared.SexesManager.GetSex("sex.female").XmlModel.id;
                    break;
                }
            }
            // Only the three known age brackets map to catalog ids; any other value keeps the
            // default.
            switch (profile.Profile.AgeRange) {
                case UPProfile.AgeRangeType.From_13_to_17: {
                    ageRange = CatalogManager.Shared.AgesManager.GetAge("age.13-17").XmlModel.id;
                    break;
                }
                case UPProfile.AgeRangeType.From_18_to_20: {
                    ageRange = CatalogManager.Shared.AgesManager.GetAge("age.18-20").XmlModel.id;
                    break;
                }
                case UPProfile.AgeRangeType.From_21: {
                    ageRange = CatalogManager.Shared.AgesManager.GetAge("age.21-").XmlModel.id;
                    break;
                }
                default: {
                    break;
                }
            }

            CountryValue country = null;
            if(profile.Profile.Country != null) {
                // Case-insensitive substring test: a catalog country matches when its name occurs
                // anywhere in the profile's country text, so "Republic of Chile" matches a catalog
                // name "Chile". Array.Find returns the first match in catalog order.
                country = Array.Find(CatalogManager.Shared.CountriesManager.GetAllCountries(), delegate (CountryValue country1) {
                    return profile.Profile.Country.ToLower().Contains(country1.Name.ToLower());
                });
            }
            // A null profile country or no catalog match leaves countryId at its default.
            if (country != null)
                countryId = country.XmlModel.id;

            ServicesInteractionManager
                .GetInstance()
                .GetGlobalTournaments(ageRange,
                                      gender,
                                      countryId,
                                      profile.Profile.Level,
                                      resultHandler,
                                      errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for GetGlobalTournaments");
            if (errorHandler != null)
                errorHandler(new USGetGlobalTournamentsError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Sends the player's profile name along with the tournament id and the override flag.
    /// </summary>
    public void StartGlobalTournament(string tournamentId, bool overrideExisting, Action<USStartGlobalTournamentResult> resultHandler, Action<USStartGlobalTournamentError> errorHandler) {
        LOG.Info("StartGlobalTournament");
        if (IsAuthorized()) {
            UPUser profile = UserProfileManager.GetInstance().GetProfile();
            ServicesInteractionManager.GetInstance().StartGlobalTournament(tournamentId, profile.Profile.Name, overrideExisting, resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for StartGlobalTournament");
            if (errorHandler != null)
                errorHandler(new USStartGlobalTournamentError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Checks the tackle before the session: rod, then reel, then at least one of baits or lure.
    /// Each failure reports its own error code and returns without a request.
    /// </summary>
    public void RequestGlobalTournamentFish(string sessionId, UPRod rod, UPReelAndLine reel, UPBaits baits, UPLure lure, UPWorkingFishFood fishFood, Action<USRequestGlobalTournamentFishResult> resultHandler, Action<USRequestGlobalTournamentFishError> errorHandler) {
        LOG.Info("RequestGlobalTournamentFish");

        if (rod == null) {
            LOG.Error("Rod is not set");
            if (errorHandler != null)
                errorHandler(new USRequestGlobalTournamentFishError(USRequestGlobalTournamentFishError.ErrorCode.RodIsNotSet));
            return;
        }
        if (reel == null) {
            LOG.Error("Reel is not set");
            if (errorHandler != null)
                errorHandler(new USRequestGlobalTournamentFishError(USRequestGlobalTournamentFishError.ErrorCode.ReelIsNotSet));
            return;
        }
        if (baits == null && lure == null) {
            LOG.Error("Baits is not set");
            if (errorHandler != null)
                errorHandler(new USRequestGlobalTournamentFishError(USRequestGlobalTournamentFishError.ErrorCode.BaitsIsNotSet));
            return;
        }

        // Having both set is only logged; the request then uses the baits id and ignores the lure.
        if (baits != null && lure != null) {
            LOG.Error("Baits and lure are set together");
        }

        if (IsAuthorized()) {
            // Only item ids are sent; fish food is optional and becomes a null id when absent.
            ServicesInteractionManager.GetInstance().RequestGlobalTournamentFish(sessionId, rod.ItemRaw.id,
                                                                                 reel.ItemRaw.id,
                                                                                 baits != null ? baits.ItemRaw.id: lure.ItemRaw.id,
																				 fishFood != null ? fishFood.FishFood.XmlModel.id : null,
                                                                                 resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for RequestGlobalTournamentFish");
            if (errorHandler != null)
                errorHandler(new USRequestGlobalTournamentFishError(USRequestGlobalTournamentFishError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Gated on authorization; the session id and fish number pass through unchanged.
    /// </summary>
    public void CatchGlobalTournamentFish(string sessionId, string uniqueFishNumber, Action<USCatchGlobalTournamentFishResult> resultHandler, Action<USCatchGlobalTournamentFishError> errorHandler) {
        LOG.InfoFormat("CatchGlobalTournamentFish, uniqueFishNumber: {0}", uniqueFishNumber);
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().CatchGlobalTournamentFish(sessionId, uniqueFishNumber, resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for CatchGlobalTournamentFish");
            if (errorHandler != null)
                errorHandler(new USCatchGlobalTournamentFishError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Used by the polling loop; when logged out, RequestAndProcessEvents gets the SessionExpired
    /// error on its error path.
    /// </summary>
    public void RequestEvents(Action<USRequestEventsResult> resultHandler, Action<USRequestEventsError> errorHandler) {
        LOG.Info("RequestEvents");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().RequestEvents(resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for RequestEvents");
            if (errorHandler != null)
                errorHandler(new USRequestEventsError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// The event is serialized to JSON here; the recipient id passes through unchanged.
    /// </summary>
    public void PostCustomEvent(string toUser, UPEvent evnt, Action<USPostCustomEventResult> resultHandler, Action<USPostCustomEventError> errorHandler) {
        LOG.Info("PostCustomEvent");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().PostCustomEvent(toUser, evnt.Serialize2JSON(), resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for PostCustomEvent");
            if (errorHandler != null)
                errorHandler(new USPostCustomEventError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Shared no-op callbacks for the fire-and-forget overload, created on first use and reused.
    /// </summary>
    private static Action<USPostCustomEventResult> postCustomEventResult;
    private static Action<USPostCustomEventError> postCustomEventError;
    /// <summary>
    /// Fire-and-forget variant: the result and any error are ignored.
    /// </summary>
    public void PostCustomEvent(string toUser, UPEvent evnt) {
        if (postCustomEventResult == null)
            postCustomEventResult = obj => { };
        if (postCustomEventError == null)
            postCustomEventError = obj => { };
        PostCustomEvent(toUser, evnt, postCustomEventResult, postCustomEventError);
    }

    /// <summary>
    /// Gated like the other sessional calls; the user id passes through unchanged.
    /// </summary>
    public void CreateNewUser(string userId, Action<USCreateNewUserResult> resultHandler, Action<USCreateNewUserError> errorHandler) {
        LOG.Info("CreateNewUser");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().CreateNewUser(userId, resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for CreateNewUser");
            if (errorHandler != null)
                errorHandler(new USCreateNewUserError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Wraps the single id in a one-element array and routes it through CloseEvents.
    /// </summary>
    public void CloseEvent(string eventId, Action<USCloseEventsResult> resultHandler, Action<USCloseEventsError> errorHandler) {
        LOG.Info("CloseEvent");
        CloseEvents(new string[] { eventId }, resultHandler, errorHandler);
    }

    /// <summary>
    /// Separate no-op callbacks for the single-event fire-and-forget overload.
    /// </summary>
    private static Action<USCloseEventsResult> closeEventResultHandler;
    private static Action<USCloseEventsError> closeEventErrorHandler;
    public void CloseEvent(string eventId) {
        if (closeEventResultHandler == null)
            closeEventResultHandler = obj => { };
        if (closeEventErrorHandler == null)
            closeEventErrorHandler = obj => { };
        CloseEvent(eventId, closeEventResultHandler, closeEventErrorHandler);
    }

    /// <summary>
    /// Maps events to their ids, keeping the input order.
    /// </summary>
    public void CloseEvents(UPEvent[] events, Action<USCloseEventsResult> resultHandler, Action<USCloseEventsError> errorHandler) {
        string[] eventIds = events.ToArray().Select(evnt => evnt.ID).ToArray();
        CloseEvents(eventIds, resultHandler, errorHandler);
    }

    /// <summary>
    /// Fire-and-forget overloads: arrays and lists of events are reduced to ids and closed with
    /// ignored callbacks.
    /// </summary>
    public void CloseEvents(UPEvent[] events) {
        var eventIds = events.Select(evnt => evnt.ID).ToArray();
        CloseEvents(eventIds);
    }

    public void CloseEvents(List<UPEvent> events) {
        string[] eventIds = events.ToArray().Select(evnt => evnt.ID).ToArray();
        CloseEvents(eventIds);
    }

    private static Action<USCloseEventsResult> closeEventsResultHandler;
    private static Action<USCloseEventsError> closeEventsErrorHandler;
    /// <summary>
    /// Creates its no-op callbacks once and reuses them on every call.
    /// </summary>
    public void CloseEvents(string[] eventsIds) {
        if (closeEventsResultHandler == null)
            closeEventsResultHandler = obj => { };
        if (closeEventsErrorHandler == null)
            closeEventsErrorHandler = obj => { };
        CloseEvents(eventsIds, closeEventsResultHandler, closeEventsErrorHandler);
    }

    /// <summary>
    /// Every close overload ends here. The current profile's user id is sent with the ids, so a
    /// profile must be set. An empty id array is not filtered out and still reaches the service
    /// when authorized.
    /// </summary>
    public void CloseEvents(string[] eventsIds, Action<USCloseEventsResult> resultHandler, Action<USCloseEventsError> errorHandler) {
        LOG.Info("CloseEvent");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().CloseEvents(
                eventsIds, UserProfileManager.GetInstance().GetProfile().UserId, resultHandler, errorHandler);
        }
        else {
            LOG.Warn("User is not authorized for CloseEvent");
            if (errorHandler != null)
                errorHandler(new USCloseEventsError(USBaseSessionalRequestError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Sends profile JSON that is already serialized, together with the current profile's user id;
    /// when not authorized, failedCallback gets SessionExpired synchronously, so UpdateProfile's
    /// rollback still runs.
    /// </summary>
    private void UpdateProfileSimple(string profile, string[] eventsToClose,
                                     Action<USUpdateProfileResult> successCallback, Action<USUpdateProfileError> failedCallback) {
        LOG.Info("UpdateProfileSimple");
        if (IsAuthorized()) {
            ServicesInteractionManager.GetInstance().UpdateProfile(profile, eventsToClose,
                                                                   UserProfileManager.GetInstance().GetProfile().UserId,
                                                                   successCallback, failedCallback);
        }
        else {
            LOG.Warn("User is not authorized for UpdateProfile");
            if (failedCallback != null)
                failedCallback(new USUpdateProfileError(USUpdateProfileError.ErrorCode.SessionExpired));
        }
    }

    /// <summary>
    /// Common success path for the three login flows; resultHandler receives the same result
    /// object, possibly with a replaced profile.
    /// </summary>
    private void ProcessLoginResult(bool resetProfile, USBaseLoginResult result, Action<USBaseLoginResult> resultHandler) {
        LOG.Info("ProcessLoginResult");
        // A missing server profile or a reset request yields a fresh profile; its initial version
        // is then taken from that profile's own format version, so FriendsManager receives a
        // matching version.
        if (result.Profile == null || resetProfile) {
            result.Profile = CreateNewProfileFromLoginResult(result);
            result.InitialProfileVersion = new UPVersion(result.Profile.Profile.ProfileRaw.format_version);
        }

        // The session is installed before resultHandler runs, so the handler already sees
        // IsAuthorized as true and the profile as set.
        InitSession(result);

        resultHandler(result);
    }

    /// <summary>
    /// Builds an empty profile for the result's user id and picks its display name: the Facebook
    /// name for Facebook logins, a localized placeholder when that name is absent, and a localized
    /// guest name for guest logins.
    /// </summary>
    private UPUser CreateNewProfileFromLoginResult(USBaseLoginResult result) {
        LOG.Info("The new Profile will be created.");

        string nick = null;

        // The three result types expose NameFromFB separately, so each is checked and cast on its
        // own; any other type leaves nick null, which then falls back to the placeholder.
        if (result.Type == USBaseLoginResult.LoginType.Facebook) {
            if (result is USFBLoginResult) {
                nick = ((USFBLoginResult)result).NameFromFB;
            }
            else if (result is USAutoLoginResult) {
                nick = ((USAutoLoginResult)result).NameFromFB;
            }
            else if (result is USLoginFBWithGuestUpgradeResult) {
                nick = ((USLoginFBWithGuestUpgradeResult)result).NameFromFB;
            }
            else {
                Debug.Assert(false, "Unexpected result type: " + result.Type);
            }

            if (nick == null) {
                //taking nickname as guest
                nick = Localization.Translate("IDS_GUEST_PROFILE_INCOGNITO");
                LOG.Info("User name has been set to incognito");
            }
        }
        else if (result.Type == USBaseLoginResult.LoginType.Guest) {
            nick = Localization.Translate("IDS_GUEST_PROFILE_NAME");
        }
        else {
            Debug.Assert(false, "Unexpected login result type: " + result.Type);
            nick = null;
        }

        // For an unexpected login type, nick stays null and the profile is created with a null
        // name.
        UPUser profile = new UPUser(result.UserId);
        LOG.Info("User name set to: " + nick);
        profile.Profile.Name = nick;

        return profile;
    }

    /// <summary>
    /// Installs a new session; the order of the steps matters because later steps read state that
    /// earlier ones set.
    /// </summary>
    private void InitSession(USBaseLoginResult result) {
        LOG.Info("InitSession");

        // AuthState is set first because CloseEvents inside ProcessInitialLoginEvents is gated on
        // IsAuthorized, and the Facebook requests below start only when IsUserAFB is true.
        if (result.Type == USBaseLoginResult.LoginType.Facebook) {
            AuthState = AuthorizationState.FBAuthorized;
        }
        else if (result.Type == USBaseLoginResult.LoginType.Guest) {
            AuthState = AuthorizationState.Guest;
        }
        else {
            Debug.Assert(false, "Unexpected login result type: " + result.Type);
        }

        // The profile must be in place before CloseEvents and the Facebook requesters read its
        // UserId.
        UserProfileManager.GetInstance().SetProfile(result.Profile);

        // reset friendly order every time player logins
        FriendVisitingManager.GetInstance().Reset();
        // The analytics client id follows the logged-in user id.
        GoogleAnaliticsConfiguration.GetInstance().ClientId = result.Profile.UserId;

        // Friend events from the initial set go to FriendsManager separately from the general
        // processing below.
        UPEvent[] friendEvents = FilterFriendEvents(result.InitialEvents);

        FriendsManager.GetInstance().SetInitialProfileVersion(result.InitialProfileVersion);
        FriendsManager.GetInstance().SetInitialFriendEvents(friendEvents);
        // Selects the current login event and closes older login events.
        ProcessInitialLoginEvents(result.InitialEvents);

        RequestFBUserBirthdayIfNeeded();
        RequestFBUserLocationIfNeeded();
        RequestFBUserInfo();

        GameEventsManager.SharedInstance.OnUserLogin();

        // SuperSonicLogicManager is initialised only when it reports that it should be.
        if (SuperSonicLogicManager.GetInstance().ShouldInitialize()) {
            SuperSonicLogicManager.GetInstance().Initialize();
        }
    }

    /// <summary>
    /// Keeps only the four friend event types, preserving their order.
    /// </summary>
    private UPEvent[] FilterFriendEvents(UPEvent[] events) {
        return Array.FindAll(events, (evnt) => {
                return (evnt.Type == UPEvent.EventType.FriendRequestEvent ||
                        evnt.Type == UPEvent.EventType.FriendResponseEvent ||
                        evnt.Type == UPEvent.EventType.FriendRequestRemoveEvent ||
                        evnt.Type == UPEvent.EventType.FriendRemoveEvent);
            });
    }

    /// <summary>
    /// Chooses the newest login event as current and closes every strictly older login event. Ties
    /// keep the first one in array order: with times 10:00, 10:05 and 10:05, the first 10:05 event
    /// becomes current, the 10:00 event is closed, and the second 10:05 event is neither.
    /// </summary>
    private void ProcessInitialLoginEvents(UPEvent[] events) {

        //making sure current login event is obtained
        UPLoginEvent[] loginEvents = Array.ConvertAll(
            Array.FindAll(events, (evnt) => {
                return (evnt.Type == UPEvent.EventType.LoginEvent);
            }),
            (UPEvent evnt) => {
                return (UPLoginEvent)evnt;
            });

        List<UPEvent> eventsToClose = new List<UPEvent>();

        DateTime latestLoginEventTimestamp = DateTime.MinValue;
        // Cleared first so that input without login events leaves no earlier session's event
        // behind; the assertion below then reports it.
        m_currentLoginEvent = null;

        //this is current login event
        foreach (UPLoginEvent curLoginEvent in loginEvents) {
            if (latestLoginEventTimestamp < curLoginEvent.Time) {
                latestLoginEventTimestamp = curLoginEvent.Time;
                m_currentLoginEvent = curLoginEvent;
            }
        }
        Debug.Assert(m_currentLoginEvent != null, "Login event is not received at authorization");

        //events from another devices
        foreach (UPLoginEvent curLoginEvent in loginEvents) {
            if (latestLoginEventTimestamp > curLoginEvent.Time) {
                eventsToClose.Add(curLoginEvent);
            }
        }

        // Called even when the list is empty.
        CloseEvents(eventsToClose);
    }

    /// <summary>
    /// A login event newer than the current one means another login happened after this session
    /// began, so the session is treated as expired; m_currentLoginEvent must be set.
    /// </summary>
    private void ProcessLoginEvents(UPLoginEvent[] events) {
        LOG.Info("ProcessLoginEvents");
        UPLoginEvent[] eventsFromAnotherDevices = Array.FindAll(events, delegate (UPLoginEvent x) {
            return x.Time > m_currentLoginEvent.Time;
        });

        // Older or equal-time events do not trigger expiry; only strictly newer ones do.
        if (eventsFromAnotherDevices.Length > 0) {
            LOG.Info("Login events from another device: " +
                     eventsFromAnotherDevices.Aggregate("", (current, evnt) => current + (", " + evnt)));
            OnSessionExpired();
        }
    }

    /// <summary>
    /// Runs only for Facebook sessions whose profile has no birthday yet; the answer is written to
    /// the profile and saved.
    /// </summary>
    private void RequestFBUserBirthdayIfNeeded() {
        if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB() &&
            UserProfileManager.GetInstance().GetProfile().Profile.IsBirthdaySet == false
            ) {
            BirthdayRequester.GetInstance().RequestBirthdayIfNeeded(UserProfileManager.GetInstance().GetProfile().UserId,
                (birthdayString) => {
                // Checked again in the callback because the session may have ended while the
                // request was pending; in that case the profile is left unchanged.
                if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB()) {
                    UserProfileManager.GetInstance().GetProfile().Profile.Birthday = StringConverter.GetInstance().FBBirthdayString2DateTime(birthdayString);
                    UserProfileManager.GetInstance().UpdateProfile();
                }
                else {
                    LOG.Warn("User has been loged out during requesting fb birthday");
                }
            });
        }
    }
    
    /// <summary>
    /// Same pattern for the country: it is requested only when the profile has none, and stored
    /// only if the session is still a Facebook one when the answer arrives.
    /// </summary>
    private void RequestFBUserLocationIfNeeded() {

        if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB() &&
            UserProfileManager.GetInstance().GetProfile().Profile.Country == null
            ) {
            CountryRequester.GetInstance().RequestCountryIfNeeded(UserProfileManager.GetInstance().GetProfile().UserId,
                country =>
                {
                    if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB())
                    {
                        UserProfileManager.GetInstance().GetProfile().Profile.Country = country;
                        UserProfileManager.GetInstance().UpdateProfile();
                    }
                    else
                    {
                        LOG.Warn("User has been loged out during requesting fb location");
                    }
                });
        }
    }
    
    /// <summary>
    /// Requests age range and gender for Facebook sessions; each answer is applied on its own and
    /// triggers its own profile save.
    /// </summary>
    private void RequestFBUserInfo() {
        if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB()) {
            FBUserInfoRequester.GetInstance().RequestAgeRange((ageRangeMin, ageRangeMax) => {
                if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB()) {
                    LOG.InfoFormat("Age range has been set to: {0}-{1}", ageRangeMin, ageRangeMax ?? "null");
                    // An empty minimum means no known range; otherwise both bounds are passed on,
                    // and the maximum may be null.
                    if (ageRangeMin.Equals(string.Empty)) {
                        UserProfileManager.GetInstance().GetProfile().Profile.SetUnknownAgeRange();
                    }
                    else {
                        UserProfileManager.GetInstance().GetProfile().Profile.SetAgeRange(ageRangeMin, ageRangeMax);
                    }

                    UserProfileManager.GetInstance().UpdateProfile();
                }
                else {
                    LOG.Warn("User has been loged out during requesting fb user info");
                }
            });
            FBUserInfoRequester.GetInstance().RequestGender((genderString) => {
                if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB()) {
                    UPProfile.GenderType gender = UPProfile.GenderType.Unknown;
                    // The hidden variants count as the same gender; "unknown" and unexpected
                    // strings both end as Unknown, and only unexpected strings are logged as an
                    // error.
                    if (genderString.Equals("male") || genderString.Equals("male (hidden)")) {
                        gender = UPProfile.GenderType.Male;
                    }
                    else if (genderString.Equals("female") || genderString.Equals("female (hidden)")) {
                        gender = UPProfile.GenderType.Female;
                    }
                    else if (genderString.Equals("unknown")) {
                        gender = UPProfile.GenderType.Unknown;
                    }
                    else {
                        LOG.Error("Unexpected gender value: " + genderString);
                    }
                    LOG.Info("Gender has been set to: " + gender);
                    UserProfileManager.GetInstance().GetProfile().Profile.Gender = gender;
                    UserProfileManager.GetInstance().UpdateProfile();
                }
                else {
                    LOG.Warn("User has been loged out during requesting fb user info");
                }
            });
        }
    }

    /// <summary>
    /// Marks a poll as in flight. On success, ProcessEvents clears the flag after dispatching; on
    /// failure it is cleared here, and the next poll waits for the regular period.
    /// </summary>
    private void RequestAndProcessEvents() {
        LOG.Info("RequestAndProcessEvents");
        m_isEventsRequesting = true;
        RequestEvents((result) => {
            ProcessEvents(result.Events);
        },
            (error) => {
            LOG.Warn("RequestEvents Failed: " + error.Code);
            m_isEventsRequesting = false;
        });
    }

    private void ProcessEvents(UPEvent[] eventsArray) {
        LOG.Info("RequestAndProcessEvents");
        // Works on a list copy, so handled events can be removed without changing the received
        // array.
        List<UPEvent> events = ContainerHelper.CreateList(eventsArray);

        // Stale login events, duplicate friend events, and every tournament and promo event are
        // closed on the server and never dispatched.
        List<UPEvent> eventsToClose = ContainerHelper.CreateList(FindOldEvents(events));
        eventsToClose.AddRange(FindTournamentEvents(events));
        eventsToClose.AddRange(FindPromoEvents(events));
        CloseEvents(eventsToClose);

        // Removing them leaves only the events that HandleEvents should dispatch.
        foreach (var evnt in eventsToClose) {
            events.Remove(evnt);
        }

        HandleEvents(events.ToArray());
        // Cleared only after dispatch, so Update starts no new poll before then.
        m_isEventsRequesting = false;
    }

    /// <summary>
    /// Collects events to close: login events older than the newest one in this batch, and, for
    /// each user, every friend request and friend response except the first in list order.
    /// </summary>
    private UPEvent[] FindOldEvents(List<UPEvent> events) {
        List<UPEvent> eventsToClose = new List<UPEvent>();
        // events from another devices
        DateTime latestLoginEventTimestamp = DateTime.MinValue;
        // The foreach casts each login event to UPLoginEvent to read its Time.
        foreach (UPLoginEvent evnt in events.FindAll((x) => x.Type == UPEvent.EventType.LoginEvent)) {
            if(latestLoginEventTimestamp < evnt.Time) {
                latestLoginEventTimestamp = evnt.Time;
            }
        }
        
        foreach (UPLoginEvent evnt in events.FindAll((x) => x.Type == UPEvent.EventType.LoginEvent)) {
            if(latestLoginEventTimestamp > evnt.Time) {
                eventsToClose.Add(evnt);
            }
        }

        // retrieve only the last FriendRequestEvent event for each user id
        foreach (var friendEvent in events.FindAll((x) => x.Type == UPEvent.EventType.FriendRequestEvent)) {
            // Example: one user's requests are e1, e2 and e3 in that order. At e1 nothing for that
            // user is marked yet, so e2 and e3 are added. At e2 and e3 the Exists check finds them
            // and nothing is added again. e1 stays and is dispatched.
            var userEvents = events.FindAll((x) =>
                {
                    return x.Type == UPEvent.EventType.FriendRequestEvent
                    && ((UPFriendRequestEvent)x).UserID.Equals(((UPFriendRequestEvent)friendEvent).UserID);
                });

            if (userEvents.Count > 1) {
                if (!eventsToClose.Exists(x => x.Type == UPEvent.EventType.FriendRequestEvent && ((UPFriendRequestEvent)x).UserID.Equals(((UPFriendRequestEvent)friendEvent).UserID))) {
                    for (int i = 1; i < userEvents.Count; i++) {
                        eventsToClose.Add(userEvents[i]);
                    }
                }
            }
        }

        // retrieve only the last FriendResponseEvent event for each user id
        foreach (var friendEvent in events.FindAll((x) => x.Type == UPEvent.EventType.FriendResponseEvent)) {
            // Same rule for friend responses, grouped by their UserID.
            var userEvents = events.FindAll((x) =>
                {
                    return x.Type == UPEvent.EventType.FriendResponseEvent
                    && ((UPFriendResponseEvent)x).UserID.Equals(((UPFriendResponseEvent)friendEvent).UserID);
                });

            if (userEvents.Count > 1) {
                if (!eventsToClose.Exists(x => x.Type == UPEvent.EventType.FriendResponseEvent && ((UPFriendResponseEvent)x).UserID.Equals(((UPFriendResponseEvent)friendEvent).UserID))) {
                    for (int i = 1; i < userEvents.Count; i++) {
                        eventsToClose.Add(userEvents[i]);
                    }
                }
            }
        }

        return eventsToClose.ToArray();
    }

    /// <summary>
    /// Every tournament event is closed without further checks.
    /// </summary>
    private UPEvent[] FindTournamentEvents(List<UPEvent> events) {
        return events.FindAll((evnt) => {
            return evnt.Type == UPEvent.EventType.TournamentEvent;
        }).ToArray();
    }

    /// <summary>
    /// Likewise, every promo event is closed.
    /// </summary>
    private UPEvent[] FindPromoEvents(List<UPEvent> events) {
        return events.FindAll((evnt) => {
            return evnt.Type == UPEvent.EventType.PromoEvent;
        }).ToArray();
    }

    /// <summary>
    /// Splits events by type and passes each group to its handler. Login events are checked first,
    /// so any session expiry they trigger runs before the other handlers, which are still called
    /// afterwards.
    /// </summary>
    private void HandleEvents(UPEvent[] events) {
        LOG.Info("HandleEvents");
        UPLoginEvent[] loginEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.LoginEvent)),
                             (x) => {
                    return (UPLoginEvent)x;
                });
        if (loginEvents.Length > 0) {
            ProcessLoginEvents(loginEvents);
        }

        UPItemPurchasedEvent[] itemPurchasedEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.ItemPurchasedEvent)),
                             (x) => {
                    return (UPItemPurchasedEvent)x;
                });
        // Raised whenever subscribed, even with an empty array; the PurchaseFailed and
        // AmazonTransaction handlers behave the same way.
        if (ItemPurchasedEventsHandler != null) {
            ItemPurchasedEventsHandler(itemPurchasedEvents);
        }

        UPPurchaseFailedEvent[] purchaseFailedEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.PurchaseFailedEvent)),
                             (x) => {
                    return (UPPurchaseFailedEvent)x;
                });
        if (PurchaseFailedEventsHandler != null) {
            PurchaseFailedEventsHandler(purchaseFailedEvents);
        }

        UPChatMessageEvent[] chatMessageEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.ChatMessageEvent)),
                             (x) => {
                    return (UPChatMessageEvent)x;
                });
        // The chat, record-set, tournament-result and cross-promotion handlers run only when their
        // group is non-empty.
        if ((ChatMessageEventsHandler != null) && (chatMessageEvents.Length > 0)) {
            ChatMessageEventsHandler(chatMessageEvents);
        }

        UPFriendRequestEvent[] friendRequestEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.FriendRequestEvent)),
                             (x) => {
                    return (UPFriendRequestEvent)x;
                });

        UPFriendResponseEvent[] friendResponseEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.FriendResponseEvent)),
                             (x) => {
                    return (UPFriendResponseEvent)x;
                });

        UPFriendRequestRemoveEvent[] friendRequestRemoveEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.FriendRequestRemoveEvent)),
                             (x) => {
                    return (UPFriendRequestRemoveEvent)x;
                });

        UPFriendRemoveEvent[] friendRemoveEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.FriendRemoveEvent)),
                             (x) => {
                    return (UPFriendRemoveEvent)x;
                });

        // A single call carries all four friend groups and happens when any of them is non-empty,
        // so some of the arrays may be empty.
        if (FriendEventsHandler != null) {
            if (friendRequestEvents.Length > 0 ||
                friendResponseEvents.Length > 0 ||
                friendRequestRemoveEvents.Length > 0 ||
                friendRemoveEvents.Length > 0) {
                FriendEventsHandler(friendRequestEvents, friendResponseEvents, friendRequestRemoveEvents, friendRemoveEvents);
            }
        }

        UPRecordSetEvent[] recordSetEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.RecordSetEvent)),
                             (x) => {
                    return (UPRecordSetEvent)x;
                });
        if ((RecordSetEventsHandler != null) && recordSetEvents.Length > 0) {
            RecordSetEventsHandler(recordSetEvents);
        }

        UPAmazonTransactionEvent[] amazonTransactionEvents =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.AmazonTransactionEvent)),
                             (x) => {
                    return (UPAmazonTransactionEvent)x;
                });

        if (AmazonTransactionEventsHandler != null) {
            AmazonTransactionEventsHandler(amazonTransactionEvents);
        }

        UPGlobalTournamentResultEvent[] globalTournamentResults =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.GlobalTournamentResult)),
                             (x) => {
                    return (UPGlobalTournamentResultEvent)x;
                });

        if (GlobalTournamentResultEventsHandler != null && globalTournamentResults.Length > 0) {
            GlobalTournamentResultEventsHandler(globalTournamentResults);
        }

        UPCrossPromotionRewardGivenEvent[] crossPromotionRewards =
            Array.ConvertAll(Array.FindAll(events, (x) => (x.Type == UPEvent.EventType.CrossPromotionRewardGiven)),
                             (x) => {
                    return (UPCrossPromotionRewardGivenEvent)x;
                });

        if (CrossPromotionRewardGivenEventsHandler != null && crossPromotionRewards.Length > 0) {
            CrossPromotionRewardGivenEventsHandler(crossPromotionRewards);
        }
    }

    /// <summary>
    /// Marks the connection as down, which pauses polling; what happens next depends on whether a
    /// logout is in progress and whether anyone listens.
    /// </summary>
    private void OnLostConnection() {
        LOG.Info("OnLostConnection");
        IsInternetAvailable = false;

        // During logout, queued requests are forced through the lost-connection handling instead
        // of being retried or reported.
        if (m_isLoggingOut) {
            LOG.Info("User has selected logout, so force all requests in the queue to handle lost connection");
            ServicesInteractionManager.GetInstance().ForceAllRequestsToHandleLostConnection();
        }
        else {
            if (LostConnectionEvent != null) {
                LostConnectionEvent();
            }
            else {
                // Without subscribers, the request queue is resumed automatically after 1000 ms;
                // the routine id is kept so that OnLoggedOut can cancel the retry.
                LOG.Info("LostConnectionEvent event is not subscribed on, so we will just repeat the request in 1s");
                m_delayedRoutineID = DelayedRoutineManager.GetInstance().RunDelayed(() => {
                    // The id is cleared before resuming, so a later OnLoggedOut does not try to
                    // cancel a routine that has already run.
                    m_delayedRoutineID = -1;
                    RepeatNetworkRequest();
                }, 1000);
            }
        }
    }


    /// <summary>
    /// Re-enables polling and notifies subscribers.
    /// </summary>
    private void OnSuccessfulConnection() {
        LOG.Info("OnSuccessfulConnection");
        IsInternetAvailable = true;
        if (SuccessfulConnectionEvent != null) {
            SuccessfulConnectionEvent();
        }
    }

    /// <summary>
    /// Ends the session locally unless a logout is already running, then tells subscribers; with no
    /// subscriber, the notification is retried every 1000 ms until one appears.
    /// </summary>
    private void OnSessionExpired() {
        LOG.Warn("OnSessionExpired");

        if (m_isLoggingOut) {
            LOG.Info("The user currently is logging out, so just force all requests in queu to handle lost connection");
            ServicesInteractionManager.GetInstance().ForceAllRequestsToHandleLostConnection();
        }
        else {
            LOG.Info("The user session currently is active, so do LogoutOffile");
            // When a session exists, LogoutOffile leaves m_isLoggingOut set until the logout
            // reply, so a second expiry in that window takes the other branch.
            LogoutOffile();            
        }

        // Declared before it is assigned so that the lambda can refer to itself when it
        // reschedules.
        Action fireEvent = null;
        fireEvent = () => {
            if (SessionExpiredEvent != null) {
                SessionExpiredEvent();
            }
            else {
                LOG.Info("SessionExpiredEvent event is not subscribed on, so we will just repeat the request in 1s");
                // Each reschedule stores the new handle, so m_delayedRoutineID holds the pending
                // attempt and OnLoggedOut can cancel it.
                m_delayedRoutineID = DelayedRoutineManager.GetInstance().RunDelayed(() => {
                    fireEvent();
                }, 1000);
            }
        };

        fireEvent();
    }

    /// <summary>
    /// Resumes the service layer's request queue; the automatic retry after a lost connection uses
    /// it.
    /// </summary>
    public void RepeatNetworkRequest() {
        LOG.Info("RepeatNetworkRequest");
        ServicesInteractionManager.GetInstance().Resume();
    }


    /// <summary>
    /// True for both guest and Facebook sessions; this is the gate for every sessional request and
    /// for event polling.
    /// </summary>
    public bool IsAuthorized() {
        return (AuthState == AuthorizationState.Guest) || (AuthState == AuthorizationState.FBAuthorized);
    }

    public bool IsUserAGuest() {
        return AuthState == AuthorizationState.Guest;
    }

    public bool IsUserAFB() {
        return AuthState == AuthorizationState.FBAuthorized;
    }

    /// <summary>
    /// Cancels the Facebook routines first, then returns to the login scene; the offline logout
    /// happens only when a session exists.
    /// </summary>
    public void EmergencyLogout(SceneLoader.LoginSceneParams loginSceneParams) {
        LOG.Info("EmergencyLogout");

        FacebookManager.GetInstance().CancelFBRoutines();
        if (IsAuthorized()) {
            LOG.Info("EmergencyLogout: user will be logged out and login scene will be loaded");

            LogoutOffile();
            SceneLoader.LoadLoginLevel(loginSceneParams);
        }
        else {
            LOG.Info("EmergencyLogout: user is already logged out, login scene will be loaded");
            SceneLoader.LoadLoginLevel(loginSceneParams);
        }
    }
}
