/*
 * Keeps the player's friend list in step with friend events from the user session service and with
 * app requests fetched from the Facebook Graph API. Incoming request, response, request-remove and
 * remove events are answered or closed at once where the profile already decides them; the rest
 * are queued, and Facebook requests are kept in a dictionary. Callers poll the Is...Available
 * checks, take one item through a Get or Fetch method, and finish it through the matching Accept,
 * Decline, Skip, Process or Close method, which frees the single processing slot. Events given
 * before login are parked in temporary lists and replayed by Init on each UserLogin. For an
 * authorized Facebook user with a loaded profile, Update periodically fetches Facebook requests,
 * resends outgoing requests and refreshes one friend's level at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxleNor;
using Prime31;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using IxleNor.Common;
using log4net;
using Debug = IxleNor.Debug;

//Singleton to manage user friends
public class FriendsManager : GameObjectGameSingleton<FriendsManager> {
  private static ILog LOG = LogManager.GetLogger(typeof(FriendsManager));

  /// <summary>
  /// Set by SetInitialProfileVersion for profiles older than 1.3. While it is true every
  /// Is...Available check returns false, so no friend item is offered until
  /// PrizeForOldFriendsHasBeenGiven clears it.
  /// </summary>
  private bool m_needToGivePrizeForOldFriends = false;

  /// <summary>
  /// True from UpdateFriendLevel until FriendLevelUpdated runs in a profile callback. Update starts
  /// no new level refresh while it is set, and Init clears it on each login.
  /// </summary>
  private bool m_friendLevelUpdating = false;

  /// <summary>
  /// Queues of events waiting to be offered to callers. Reset recreates them on each login, so they
  /// are null before the first login and every Is...Available check then returns false.
  /// </summary>
  private Queue<UPFriendRequestEvent> m_friendRequestEvents;
  private Queue<UPFriendResponseEvent> m_friendResponseEvents;
  private Queue<UPFriendRemoveEvent> m_friendRemoveEvents;
  /// <summary>
  /// Item currently handed out by the matching Get or Fetch method. IsIdle requires all of these
  /// slots to be null, so at most one friend item of any kind is in progress.
  /// </summary>
  private UPFriendRequestEvent m_processingFriendRequestEvent = null;
  private UPFriendResponseEvent m_processingFriendResponseEvent = null;
  private UPFriendRemoveEvent m_processingFriendRemoveEvent = null;

  /// <summary>
  /// Events received through SetInitialFriendEvents or FriendEventsCollector. Init replays them
  /// through FriendEventsHandler and then sets these lists to null.
  /// </summary>
  private List<UPFriendResponseEvent> m_friendResponseTemporaryEvents;
  private List<UPFriendRequestEvent> m_friendRequestTemporaryEvents;
  private List<UPFriendRequestRemoveEvent> m_friendRequestRemoveTemporaryEvents;
  private List<UPFriendRemoveEvent> m_friendRemoveTemporaryEvents;

  /// <summary>
  /// Periods are parsed from catalog constants in InitSingletonInstance; the last times record when
  /// Update last ran each task. They start at DateTime.MinValue, so the fetch and level tasks run
  /// on the first eligible Update.
  /// </summary>
  private TimeSpan m_friendLevelUpdatePeriod;
  private TimeSpan m_fbRequestsCheckPeriod;
  private DateTime m_fbRequestsCheckLastTime;
  private DateTime m_friendLevelUpdateLastTime;

  /// <summary>
  /// Init moves the resend last time so that the first resend comes five minutes after login rather
  /// than at once.
  /// </summary>
  private TimeSpan m_friendRequestsResendPeriod;
  private DateTime m_friendRequestsResendLastTime;

  /// <summary>
  /// PlayerPrefs key holding the index of the next friend whose level is refreshed, so the
  /// round-robin continues across sessions.
  /// </summary>
  private static string _updatedLevelUserIndexKey = "updated_user_level_index";

  //collections for Facebook requests
  private Dictionary<string, UPFriendRequest> m_pendingFBFriendRequests; //for pending instead of queue
  /// <summary>
  /// FB request chosen by GetPendingFBFriendRequest. It stays in the dictionary, keyed by Graph
  /// request object id, until ClosePendingFBFriendRequestsFromUser removes it.
  /// </summary>
  private UPFriendRequest m_processingPendingFBFriendRequests = null;

  /// <summary>
  /// Runs once for the singleton. It reads the three periods, and TimeSpan.Parse throws if a
  /// constant is not in a format such as 00:30:00. It hooks Init to every UserLogin, so each login
  /// rebuilds the queues.
  /// </summary>
  protected override void InitSingletonInstance() {
    m_friendLevelUpdatePeriod = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.friend_level_update_period"));
    m_fbRequestsCheckPeriod = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_requests_check_period"));
    m_friendRequestsResendPeriod = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_requests_resend_period"));

    m_fbRequestsCheckLastTime = DateTime.MinValue;
    m_friendRequestsResendLastTime = DateTime.MinValue;
    m_friendLevelUpdateLastTime = DateTime.MinValue;

    GameEventsManager.SharedInstance.UserLogin += Init;
  }

  /// <summary>
  /// Unhooks Init so a destroyed manager is no longer called on login.
  /// </summary>
  void OnDestroy() {
    GameEventsManager.SharedInstance.UserLogin -= Init;
  }

  /// <summary>
  /// Each periodic task runs at most once per frame, and only once its own period has passed since
  /// its last run on MainTimer.Now. All tasks are skipped while the session, authorization,
  /// Facebook login or profile is missing.
  /// </summary>
  void Update() {
    if (GameObjectGameSingleton<UserSessionManager>.GetInstance() == null) return;
    if (!GameObjectGameSingleton<UserSessionManager>.GetInstance().IsAuthorized()) return;
    if (!GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB()) return;
    if (GameObjectGameSingleton<UserProfileManager>.GetInstance() == null) return;
    if (!GameObjectGameSingleton<UserProfileManager>.GetInstance().IsInitialized()) return;

    // Example: with a period of 00:10:00 and a last fetch at 12:00, the fetch runs on the first
    // frame at or after 12:10. The time is stored after the call, which returns before the Graph
    // response arrives.
    TimeSpan delta = MainTimer.Now - m_fbRequestsCheckLastTime;
    if (delta >= m_fbRequestsCheckPeriod) {
      FetchFBRequests();
      m_fbRequestsCheckLastTime = MainTimer.Now;
    }

    delta = MainTimer.Now - m_friendRequestsResendLastTime;
    if (delta >= m_friendRequestsResendPeriod) {
      ResendFriendRequests();
      m_friendRequestsResendLastTime = MainTimer.Now;
    }

    delta = MainTimer.Now - m_friendLevelUpdateLastTime;
    // The busy check keeps a second profile request from starting while the previous friend's is
    // still loading. The timer is reset at the start, so the next refresh waits a full period from
    // this one.
    if (!IsFriendLevelUpdating() && delta >= m_friendLevelUpdatePeriod) {
      UpdateFriendLevel();
      m_friendLevelUpdateLastTime = MainTimer.Now;
    }
  }

  /// <summary>
  /// Sorts the initial batch by Type into the four temporary lists that Init replays, casting each
  /// event to the subclass its Type names. A null or empty array still creates empty lists, which
  /// Init needs because it reads their Count.
  /// </summary>
  public void SetInitialFriendEvents(UPEvent[] friendEvents) {
    if (friendEvents == null || friendEvents.Length == 0) {
      m_friendResponseTemporaryEvents = new List<UPFriendResponseEvent>();
      m_friendRequestTemporaryEvents = new List<UPFriendRequestEvent>();
      m_friendRequestRemoveTemporaryEvents = new List<UPFriendRequestRemoveEvent>();
      m_friendRemoveTemporaryEvents = new List<UPFriendRemoveEvent>();
    } else {
      m_friendRequestTemporaryEvents = ContainerHelper.CreateList(Array.ConvertAll<UPEvent, UPFriendRequestEvent>(Array.FindAll(friendEvents, x => x.Type == UPEvent.EventType.FriendRequestEvent), x => (UPFriendRequestEvent)x));
      m_friendResponseTemporaryEvents = ContainerHelper.CreateList(Array.ConvertAll<UPEvent, UPFriendResponseEvent>(Array.FindAll(friendEvents, x => x.Type == UPEvent.EventType.FriendResponseEvent), x => (UPFriendResponseEvent)x));
      m_friendRequestRemoveTemporaryEvents = ContainerHelper.CreateList(Array.ConvertAll<UPEvent, UPFriendRequestRemoveEvent>(Array.FindAll(friendEvents, x => x.Type == UPEvent.EventType.FriendRequestRemoveEvent), x => (UPFriendRequestRemoveEvent)x));
      m_friendRemoveTemporaryEvents = ContainerHelper.CreateList(Array.ConvertAll<UPEvent, UPFriendRemoveEvent>(Array.FindAll(friendEvents, x => x.Type == UPEvent.EventType.FriendRemoveEvent), x => (UPFriendRemoveEvent)x));
    }
  }

  public void SetInitialProfileVersion(UPVersion initialProfileVersion) {
    // Only major version 1 with a minor below 3 sets the flag: 1.2 gives true, while 1.3 and 2.0
    // give false.
    m_needToGivePrizeForOldFriends = (initialProfileVersion.Major == 1 && initialProfileVersion.Minor < 3);
  }

  public bool ShouldShowGivePrizeForOldFriends() {
    // The prize is offered only to a non-guest user with more than one entry in the profile friend
    // list.
    return m_needToGivePrizeForOldFriends && !GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAGuest() &&
            GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Friends.Objects.Length > 1;
  }

  /// <summary>
  /// Clearing the flag lets the Is...Available checks offer queued friend items again.
  /// </summary>
  public void PrizeForOldFriendsHasBeenGiven() {
    m_needToGivePrizeForOldFriends = false;
  }

  public bool IsFriendRequestsAvailable() {
    // The three queue checks also need IsIdle, so a new item is offered only after the previous
    // one is finished.
    return m_friendRequestEvents != null && m_friendRequestEvents.Count > 0 && IsIdle() && !m_needToGivePrizeForOldFriends;
  }

  public bool IsFriendResponseAvailable() {
    return m_friendResponseEvents != null && m_friendResponseEvents.Count > 0 && IsIdle() && !m_needToGivePrizeForOldFriends;
  }

  public bool IsFriendRemoveEventAvailable() {
    return m_friendRemoveEvents != null && m_friendRemoveEvents.Count > 0 && IsIdle() && !m_needToGivePrizeForOldFriends;
  }

  public bool IsPendingFBFriendRequestAvailable() {
    // Facebook requests come last in priority: they are offered only while no queued friend
    // request or response is available.
    return m_pendingFBFriendRequests != null && m_pendingFBFriendRequests.Count > 0 && !IsFriendRequestsAvailable() && !IsFriendResponseAvailable() && IsIdle() && !m_needToGivePrizeForOldFriends;
  }

  public UPFriendRequestEvent GetFriendRequestEvent() {
    // Each Get or Fetch method must follow a true Is...Available check, which Debug.Assert only
    // reports. The item becomes the processing slot and blocks further items until its finishing
    // method clears it.
    Debug.Assert(IsFriendRequestsAvailable());
    m_processingFriendRequestEvent = m_friendRequestEvents.Dequeue();
    return m_processingFriendRequestEvent;
  }

  public UPFriendRequest GetPendingFBFriendRequest() {
    Debug.Assert(IsPendingFBFriendRequestAvailable());
    // Picks one request from the dictionary without removing it;
    // ClosePendingFBFriendRequestsFromUser later finishes it.
    m_processingPendingFBFriendRequests = m_pendingFBFriendRequests.Values.RandomOrDefault();
    return m_processingPendingFBFriendRequests;
  }

  public UPFriendResponseEvent FetchFriendResponseEvent() {
    Debug.Assert(IsFriendResponseAvailable());
    m_processingFriendResponseEvent = m_friendResponseEvents.Dequeue();
    return m_processingFriendResponseEvent;
  }

  public UPFriendRemoveEvent FetchFriendRemoveEvent() {
    Debug.Assert(IsFriendRemoveEventAvailable());
    m_processingFriendRemoveEvent = m_friendRemoveEvents.Dequeue();
    return m_processingFriendRemoveEvent;
  }

  /// <summary>
  /// Posts an accepted response to the requester. Only after the server confirms is the friend
  /// added locally, the caller's callback run and the reward event raised. Both outcomes free the
  /// request slot.
  /// </summary>
  public void AcceptFriendRequest(UPFriendRequestEvent friendEvent, UPUser friendProfile, int reward, Action<UPFriend> acceptedCallback, Action failedCallback) {
    LOG.Debug("AcceptFriendRequest: " + friendEvent);
    UPFriendResponseEvent eventResponse = GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendResponseEvent(true, friendEvent.RequestId);
    GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(friendEvent.UserID, eventResponse, delegate(USPostCustomEventResult postEventResult) {
      LOG.Debug("Posting Friend Accept event has succeded.");
      UPFriendRequest[] removeEvents = null;
      UPFriend friend = GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.AddNewNeighbour(friendProfile, friendEvent, friendEvent.RequestId, out removeEvents);
      acceptedCallback(friend);
      m_processingFriendRequestEvent = null;
      GameEventsManager.SharedInstance.OnFriendRequestWasAccepted(reward);
    }, delegate(USPostCustomEventError error) {
      LOG.Warn("Posting Friend Accept event has failed: " + error);
      failedCallback();
      m_processingFriendRequestEvent = null;
    });
  }

  public void SkipProcessingFriendRequestEvent() {
    // Frees the request slot without sending any response. The dequeued event does not return to
    // the queue.
    m_processingFriendRequestEvent = null;
  }

  /// <summary>
  /// Declining takes two server steps: post the declined response, then close the request event.
  /// The slot stays taken, so nothing else is offered, until the close answers or the post fails. A
  /// failed post leaves the request event open.
  /// </summary>
  public void DeclineFriendRequest(UPFriendRequestEvent friendEvent) {
    LOG.Debug("DeclineFriendRequest: " + friendEvent);
    UPFriendResponseEvent eventResponse = GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendResponseEvent(false, friendEvent.RequestId);
    GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(friendEvent.UserID, eventResponse,
        delegate (USPostCustomEventResult result) {
          LOG.Debug("DeclineFriendRequest, event has been posted.");
          GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID,
            delegate (USCloseEventsResult closeEventsResult) {
              m_processingFriendRequestEvent = null;
            },
            delegate (USCloseEventsError error) {
              m_processingFriendRequestEvent = null;
            });
        },
        delegate (USPostCustomEventError error) {
          LOG.Warn("DeclineFriendRequest, posting event has been failed, message: " + error);
          m_processingFriendRequestEvent = null;
        });
  }

  /// <summary>
  /// An accepted response fetches the responder's profile and adds them as a neighbour, while a
  /// declined one is settled locally at once. The callback gets the friend, or null for a decline,
  /// together with the requests that the profile code removed.
  /// </summary>
  public void ProcessFriendResponse(UPFriendResponseEvent friendEvent, Action<UPFriend, UPFriendRequest[]> callback, Action unsupportedVersionCallback, Action fatalErrorCallback) {
    LOG.Debug("ProcessFriendResponse: " + friendEvent);
    if (friendEvent.Accepted) { //Accept friend response
      GameObjectGameSingleton<UserSessionManager>.GetInstance().GetUserProfiles(new string[] { friendEvent.UserID }, delegate (USGetProfilesResult result) {
        Debug.Assert(result.Profiles.Length == 1, "Accepting (Responsed) friend profile has not created");
        UPFriendRequest[] removeEvents = null;
        UPFriend friend = GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.AddNewNeighbour(result.Profiles[0], friendEvent, friendEvent.RequestId, out removeEvents);
        callback(friend, removeEvents);
        // The slot is checked and cleared after the callback, so the callback runs while the
        // manager is still busy.
        Debug.Assert(m_processingFriendResponseEvent.ID.Equals(friendEvent.ID), "Trying to process unexpected friend event: " + friendEvent.ID);
        m_processingFriendResponseEvent = null;
      }, delegate (USGetProfilesError error) {
        // An unsupported-version error calls only unsupportedVersionCallback and leaves the
        // response slot set, so IsIdle stays false. Every other error clears the slot after
        // fatalErrorCallback.
        if (error.Code == USGetProfilesError.ErrorCode.UnsupportedVersions) {
          unsupportedVersionCallback();
        } else if (error.Code == USGetProfilesError.ErrorCode.LostConnection ||
                    error.Code == USGetProfilesError.ErrorCode.SessionExpired) {
          LOG.Warn("Can't request friend profile: " + error.Code + "/" + error.ErrorDescription);
          fatalErrorCallback();
          m_processingFriendResponseEvent = null;
        } else if (error.Code == USGetProfilesError.ErrorCode.ParsingError) {
          LOG.Error("Can't parse friend profile: " + error.Code + "/" + error.ErrorDescription);
          fatalErrorCallback();
          m_processingFriendResponseEvent = null;
        } else {
          LOG.Error("Unexpected error at friend profile request: " + error.Code + "/" + error.ErrorDescription);
          fatalErrorCallback();
          m_processingFriendResponseEvent = null;
        }
      });
    } else { //Decline friend response
      UPFriendRequest[] removeEvents = GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.DeclineFriendResponse(friendEvent);
      callback(null, removeEvents);
      Debug.Assert(m_processingFriendResponseEvent.ID.Equals(friendEvent.ID), "Trying to process unexpected friend event: " + friendEvent.ID);
      m_processingFriendResponseEvent = null;
    }
  }

  /// <summary>
  /// Closes every pending FB request from the user through FBRequestsHelper and removes it. The ids
  /// are collected first because a Dictionary cannot be changed while it is enumerated. The
  /// processing slot is cleared even when nothing matched.
  /// </summary>
  public void ClosePendingFBFriendRequestsFromUser(string userId) {
    LOG.Info("ClosePendingFBFriendRequestsFromUser: " + userId);
    List<string> deleteEvents = new List<string>();
    foreach (KeyValuePair<string, UPFriendRequest> request in m_pendingFBFriendRequests) {
      if (request.Value.UserId.Equals(userId)) {
        deleteEvents.Add(request.Key);
      }
    }
    foreach (string event_id in deleteEvents) {
      FBRequestsHelper.CloseFriendRequest(event_id, this);
      m_pendingFBFriendRequests.Remove(event_id);
      LOG.Info("ClosePendingFBFriendRequestsFromUser, closed request id: " + event_id);
    }
    m_processingPendingFBFriendRequests = null;
  }

  public static string GetFriendId(UPUser user) {
    return GetFriendId(user.UserId);
  }

  /// <summary>
  /// Maps the standard friend's id to its token from the catalog and returns any other id
  /// unchanged. UpdateFriendLevel does the reverse before querying the server.
  /// </summary>
  public static string GetFriendId(string friendId) {
    if (friendId.Equals(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_id"))) {
      friendId = CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_token");
    }
    return friendId;
  }

  /// <summary>
  /// Removes the outgoing request locally, then sends the other user a request-remove event with no
  /// callbacks. The local change does not wait for the post.
  /// </summary>
  public void RemovePendingFriend(string userId) {
    LOG.Info("RemovePendingFriend: " + userId);
    GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.RemoveRequestedNeighbour(userId);
    GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(userId, GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendRequestRemoveEvent());
  }

  /// <summary>
  /// Uses the same pattern for a confirmed friend: local removal first, then a remove event to the
  /// other user, with no callbacks.
  /// </summary>
  public void RemoveFriend(string userId) {
    LOG.Info("RemoveFriend: " + userId);
    GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.RemoveNeighbour(userId);
    GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(userId, GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendRemoveEvent());
  }

  /// <summary>
  /// Finishes the event taken by FetchFriendRemoveEvent: it removes the neighbour if still present,
  /// closes the server event and frees the slot.
  /// </summary>
  public void ProcessFriendRemoveEvent() {
    Debug.Assert(m_processingFriendRemoveEvent != null, "m_processingFriendRemoveEvent must be not null");
    LOG.Debug("ProcessFriendRemoveEvent: " + m_processingFriendRemoveEvent.UserID);
    if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Friends.IsObjectExists(m_processingFriendRemoveEvent.UserID)) { //profile can be already deleted because if UPFriendRequestRemoveEvent was handled before
      GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.RemoveNeighbour(m_processingFriendRemoveEvent.UserID);
    }
    GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(m_processingFriendRemoveEvent.ID);
    m_processingFriendRemoveEvent = null;
  }

  /// <summary>
  /// Runs on each UserLogin, and SetInitialFriendEvents must have run before, since the temporary
  /// lists are read here. Reset rebuilds the queues and the parked events are replayed through the
  /// same handler used for live events. Only then is the live handler hooked, so both kinds land in
  /// the fresh queues.
  /// </summary>
  private void Init() {
    LOG.Debug("FriendsManager Init");
    Reset();
    LOG.Debug(string.Format("Restoring {0} friendRequestTemporaryEvents", m_friendRequestTemporaryEvents.Count));
    LOG.Debug(string.Format("Restoring {0} friendResponseTemporaryEvents", m_friendResponseTemporaryEvents.Count));
    LOG.Debug(string.Format("Restoring {0} friendRequestRemoveTemporaryEvents", m_friendRequestRemoveTemporaryEvents.Count));
    LOG.Debug(string.Format("Restoring {0} friendRemoveTemporaryEvents", m_friendRemoveTemporaryEvents.Count));
    FriendEventsHandler(m_friendRequestTemporaryEvents.ToArray(), m_friendResponseTemporaryEvents.ToArray(), m_friendRequestRemoveTemporaryEvents.ToArray(), m_friendRemoveTemporaryEvents.ToArray());
    m_friendResponseTemporaryEvents = null;
    m_friendRequestTemporaryEvents = null;
    m_friendRequestRemoveTemporaryEvents = null;
    m_friendRemoveTemporaryEvents = null;

    m_processingPendingFBFriendRequests = null;
    // Clears a level refresh left busy when the user logged out before its profile callback
    // reached FriendLevelUpdated.
    m_friendLevelUpdating = false;
    GameObjectGameSingleton<UserSessionManager>.GetInstance().FriendEventsHandler += FriendEventsHandler;

    // Example: with a resend period of 01:00:00 the last time becomes now minus 55 minutes, so
    // Update's delta reaches the period five minutes after login.
    m_friendRequestsResendLastTime = MainTimer.Now - m_friendRequestsResendPeriod + TimeSpan.Parse("00:05:00"); //wait 5 minutes before first resending 
  }

  private void Reset() {
    LOG.Debug("FriendsManager Reset");
    // Unhooking here, before Init hooks again, keeps repeated logins from attaching the handler
    // twice. Removing a handler that is not attached does nothing in C#.
    GameObjectGameSingleton<UserSessionManager>.GetInstance().FriendEventsHandler -= FriendEventsHandler;
    m_friendRequestEvents = new Queue<UPFriendRequestEvent>();
    m_friendResponseEvents = new Queue<UPFriendResponseEvent>();
    m_friendRemoveEvents = new Queue<UPFriendRemoveEvent>();
    m_pendingFBFriendRequests = new Dictionary<string, UPFriendRequest>();
    m_processingFriendResponseEvent = null;
    m_processingFriendRequestEvent = null;
    m_processingPendingFBFriendRequests = null;
    m_processingFriendRemoveEvent = null;
  }

  private void StartFriendLevelUpdating() {
    m_friendLevelUpdating = true;
  }

  private bool IsFriendLevelUpdating() {
    return m_friendLevelUpdating;
  }

  /// <summary>
  /// Stores the index of the next friend and frees the busy flag. The stored value can go past the
  /// end of the list; GetFriendIndexToUpdateLevel wraps it to 0.
  /// </summary>
  private void FriendLevelUpdated(int nextLevel) {
    PlayerPrefs.SetInt(_updatedLevelUserIndexKey, nextLevel);
    m_friendLevelUpdating = false;
  }

  private int GetFriendIndexToUpdateLevel() {
    LOG.Info("GetFriendIndexToUpdateLevel");
    int friendIndexToUpdateLevel = 0;
    if (PlayerPrefs.HasKey(_updatedLevelUserIndexKey))
      friendIndexToUpdateLevel = PlayerPrefs.GetInt(_updatedLevelUserIndexKey);
    // Example: with 4 friends, a stored 4 becomes 0, so the refresh cycles through the list. A
    // missing key also starts at 0.
    if (friendIndexToUpdateLevel >= GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Friends.Objects.Length) {
      friendIndexToUpdateLevel = 0;
    }
    return friendIndexToUpdateLevel;
  }

  /// <summary>
  /// Refreshes one friend's Level and Attraction from the server profile per call. The friend
  /// object is taken before the request, and its fields are copied only if the own profile's
  /// FormatVersion is at least the friend's.
  /// </summary>
  private void UpdateFriendLevel() {
    LOG.Info("UpdateFriendLevel");
    if (IsFriendLevelUpdating()) {
      LOG.Error("Unexpected IsFriendLevelUpdating");
    }
    StartFriendLevelUpdating();
    int friendIndexToUpdateLevel = GetFriendIndexToUpdateLevel();
    UPFriend friend = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Friends.Objects[friendIndexToUpdateLevel];
    var friendId = friend.UserId;
    // The standard friend is stored by token but queried by id, the reverse of GetFriendId.
    if (friendId.Equals(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_token"))) {
      friendId = CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_id");
    }
    string[] users = new string[] { friendId };
    GameObjectGameSingleton<UserSessionManager>.GetInstance().GetUserProfiles(users, delegate (USGetProfilesResult result) {
      LOG.Info("Successfully got profile for friend: " + friendId);
      // This check runs in the callback because the user can log out while the request is in
      // flight. In that case the index is not advanced and the busy flag stays set until the next
      // Init.
      if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB()) {
        if (result.Profiles.Length > 0) {
          UPUser friendProfile = result.Profiles[0];
          if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.FormatVersion >= friendProfile.Profile.FormatVersion) {
            friend.Level = friendProfile.Profile.Level;
            friend.Attraction = friendProfile.Profile.Attraction;
            GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
          } else {
            LOG.InfoFormat("Friend level ({0}) updating has been failed, unsupported format version: {1}", friendId, friendProfile.Profile.FormatVersion);
          }
        } else {
          LOG.ErrorFormat("Friend ({0}) profile request returns empty array", friendId);
        }
        FriendLevelUpdated(friendIndexToUpdateLevel + 1);
      } else {
        LOG.Warn("User has been loged out during requesting friend profile");
      }
    }, delegate (USGetProfilesError error) {
      LOG.Warn("Could not get profile for friend: " + friendId);
      if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAFB()) {
        FriendLevelUpdated(friendIndexToUpdateLevel + 1);
      } else {
        LOG.Warn("User has been loged out during requesting friend profile");
      }
    });
  }

  /// <summary>
  /// Appends a batch to the four temporary lists through the collectors below. The lists are
  /// non-null only between SetInitialFriendEvents and Init, which sets them to null.
  /// </summary>
  private void FriendEventsCollector(
  UPFriendRequestEvent[] friendRequestEvents, UPFriendResponseEvent[] friendResponseEvents,
  UPFriendRequestRemoveEvent[] friendRequestRemoveEvents, UPFriendRemoveEvent[] friendRemoveEvents) {
    LOG.InfoFormat("FriendEventsCollector: {0}, {1}, {2}, {3}", friendRequestEvents.Length, friendResponseEvents.Length,
                friendRequestRemoveEvents.Length, friendRemoveEvents.Length);
    FriendRequestEventsCollector(friendRequestEvents);
    FriendResponseEventsCollector(friendResponseEvents);
    FriendRequestRemoveEventsCollector(friendRequestRemoveEvents);
    FriendRemoveEventsCollector(friendRemoveEvents);
  }

  private void FriendRequestEventsCollector(UPFriendRequestEvent[] friendEvents) {
    LOG.Debug("FriendRequestEventsCollector: " + friendEvents.Length);
    foreach (UPFriendRequestEvent friendsRequest in friendEvents) {
      // Each collector dedupes by event ID with a linear search, so a batch seen twice adds
      // nothing new.
      if (m_friendRequestTemporaryEvents.Find(iter => iter.ID.Equals(friendsRequest.ID)) == null) {
        LOG.Debug("Saving friendRequestTemporaryEvent: " + friendsRequest);
        m_friendRequestTemporaryEvents.Add(friendsRequest);
      }
    }
  }

  private void FriendResponseEventsCollector(UPFriendResponseEvent[] friendEvents) {
    LOG.Debug("FriendResponseEventsCollector: " + friendEvents.Length);
    foreach (UPFriendResponseEvent friendsRequest in friendEvents) {
      if (m_friendResponseTemporaryEvents.Find(iter => iter.ID.Equals(friendsRequest.ID)) == null) {
        LOG.Debug("Saving friendResponseTemporaryEvents: " + friendsRequest);
        m_friendResponseTemporaryEvents.Add(friendsRequest);
      }
    }
  }

  private void FriendRequestRemoveEventsCollector(UPFriendRequestRemoveEvent[] friendEvents) {
    LOG.Debug("FriendRequestRemoveEventsCollector: " + friendEvents.Length);
    foreach (UPFriendRequestRemoveEvent friendsRequest in friendEvents) {
      if (m_friendRequestRemoveTemporaryEvents.Find(iter => iter.ID.Equals(friendsRequest.ID)) == null) {
        LOG.Debug("Saving friendRequestRemoveTemporaryEvent: " + friendsRequest);
        m_friendRequestRemoveTemporaryEvents.Add(friendsRequest);
      }
    }
  }

  private void FriendRemoveEventsCollector(UPFriendRemoveEvent[] friendEvents) {
    LOG.Debug("FriendRemoveEventsCollector: " + friendEvents.Length);
    foreach (UPFriendRemoveEvent friendsRequest in friendEvents) {
      if (m_friendRemoveTemporaryEvents.Find(iter => iter.ID.Equals(friendsRequest.ID)) == null) {
        LOG.Debug("Saving friendRemoveTemporaryEvent: " + friendsRequest);
        m_friendRemoveTemporaryEvents.Add(friendsRequest);
      }
    }
  }

  /// <summary>
  /// Cancels requests within one batch. For each request-remove event, every request from the same
  /// user is closed on the server and dropped, and the remove event itself is closed. Example:
  /// requests from A, B and A plus a remove from A leave only B. Requests queued from earlier
  /// batches are not touched.
  /// </summary>
  private UPFriendRequestEvent[] ProcessFriendRequestRemoveEvents(UPFriendRequestEvent[] friendRequestEvents, UPFriendRequestRemoveEvent[] friendRequestRemoveEvents) {
    LOG.InfoFormat("ProcessFriendRequestRemoveEvents: {0}, {1}", friendRequestEvents.Length, friendRequestRemoveEvents.Length);
    List<UPFriendRequestEvent> friendRequestEventsList = ContainerHelper.CreateList(friendRequestEvents);
    foreach (UPFriendRequestRemoveEvent requestRemoveEvent in friendRequestRemoveEvents) {
      LOG.Info("Processing UPFriendRequestRemoveEvent: " + requestRemoveEvent);
      List<UPFriendRequestEvent> deleteEvents = friendRequestEventsList.FindAll(evnt => evnt.UserID.Equals(requestRemoveEvent.UserID));
      deleteEvents.ForEach(evnt => {
        LOG.Debug("Closing cancelled UPFriendRequestEvent: " + evnt);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(evnt.ID);
      });
      deleteEvents.ForEach(evnt => friendRequestEventsList.Remove(evnt));
      GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(requestRemoveEvent.ID);
    }
    return friendRequestEventsList.ToArray();
  }

  private void FriendEventsHandler(
  UPFriendRequestEvent[] friendRequestEvents, UPFriendResponseEvent[] friendResponseEvents,
  UPFriendRequestRemoveEvent[] friendRequestRemoveEvents, UPFriendRemoveEvent[] friendRemoveEvents) {
    LOG.InfoFormat("FriendEventsHandler: {0}, {1}, {2}, {3}", friendRequestEvents.Length, friendResponseEvents.Length,
                friendRequestRemoveEvents.Length, friendRemoveEvents.Length);
    // Request-remove events are applied first, so cancelled requests never reach the request
    // queue. The request-remove events themselves are never queued.
    friendRequestEvents = ProcessFriendRequestRemoveEvents(friendRequestEvents, friendRequestRemoveEvents);
    FriendRequestEventsHandler(friendRequestEvents);
    FriendResponseEventsHandler(friendResponseEvents);
    FriendRemoveEventsHandler(friendRemoveEvents);
  }

  /// <summary>
  /// Each request is checked in order. A known ID is ignored, and a request from a neighbour is
  /// answered with acceptance and closed. A request from a user already asked, or matching an
  /// invited request, counts as mutual. A second request from a queued or in-progress user is
  /// closed; anything else is queued.
  /// </summary>
  private void FriendRequestEventsHandler(UPFriendRequestEvent[] friendEvents) {
    LOG.Debug("FriendRequestEventsHandler: " + friendEvents.Length);
    foreach (UPFriendRequestEvent friendEvent in friendEvents) {
      if (Array.Exists(m_friendRequestEvents.ToArray(), obj => obj.ID.Equals(friendEvent.ID)) || //this event is added already
          (m_processingFriendRequestEvent != null && m_processingFriendRequestEvent.ID.Equals(friendEvent.ID))) { //this event is processing now
        continue;
      }
      UPFriendRequest[] invitedFriendRequests = GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.FindInvitedFriendRequestEvent(friendEvent.UserID, friendEvent.UserName, friendEvent.RequestId); //event.RequestId added for compatibility with 1.2 (ver 1.3 uses request id)
      if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Friends.IsObjectExists(friendEvent.UserID)) {
        LOG.Info("Received friend request from the current neighbour: " + friendEvent);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(friendEvent.UserID, GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendResponseEvent(true, friendEvent.RequestId));
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      } else if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.FriendRequests.IsObjectExists(friendEvent.UserID)) {
        LOG.Info("Received friend request from the current requested friend: " + friendEvent);
        // A mutual request is settled by posting an accepted response to the own user id, created
        // with the requester's id and name, and another to the requester, then closing the request
        // event.
        GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().UserId, UPFriendResponseEvent.Create(friendEvent.UserID, friendEvent.UserName, true, friendEvent.RequestId));
        GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(friendEvent.UserID, GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendResponseEvent(true, friendEvent.RequestId));
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      } else if (Array.Exists(m_friendRequestEvents.ToArray(), obj => obj.UserID.Equals(friendEvent.UserID)) ||
                  (m_processingFriendRequestEvent != null && m_processingFriendRequestEvent.UserID.Equals(friendEvent.UserID))) {
        LOG.Info("Closing repeated friend request event: " + friendEvent);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      } else if (invitedFriendRequests != null && invitedFriendRequests.Length > 0) {
        foreach (UPFriendRequest invitedFriendRequest in invitedFriendRequests) {
          LOG.Info("Received friend request from the current invited friend request: " + invitedFriendRequest);
          LOG.Info("Received friend request from the current invited friend event: " + friendEvent);
          GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().UserId, UPFriendResponseEvent.Create(friendEvent.UserID, friendEvent.UserName, true, friendEvent.RequestId));
          GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(friendEvent.UserID, GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendResponseEvent(true, friendEvent.RequestId));
          GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
        }
      } else {
        LOG.Info("Received new friend request: " + friendEvent);
        m_friendRequestEvents.Enqueue(friendEvent);
      }
    }
  }

  /// <summary>
  /// Responses from neighbours, and declines from users not in FriendRequests, are closed at once.
  /// A second response from a user already queued or in progress is also closed. The rest,
  /// including accepted responses from users not in FriendRequests, are queued for
  /// ProcessFriendResponse.
  /// </summary>
  private void FriendResponseEventsHandler(UPFriendResponseEvent[] friendEvents) {
    LOG.Debug("FriendResponseEventsHandler: " + friendEvents.Length);
    foreach (UPFriendResponseEvent friendEvent in friendEvents) {
      if (Array.Exists(m_friendResponseEvents.ToArray(), obj => obj.ID.Equals(friendEvent.ID)) || //this event is added already
          (m_processingFriendResponseEvent != null && m_processingFriendResponseEvent.ID.Equals(friendEvent.ID))) { //this event is processing now
        continue;
      }

      if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Friends.IsObjectExists(friendEvent.UserID)) {
        LOG.Info("Received friend response from a neighbour: " + friendEvent);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      } else if (!friendEvent.Accepted && !GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.FriendRequests.IsObjectExists(friendEvent.UserID)) {
        LOG.Info("Received friend response from a not current requested friends and it is decline: " + friendEvent);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      } else if (Array.Exists(m_friendResponseEvents.ToArray(), obj => obj.UserID.Equals(friendEvent.UserID)) ||
                  (m_processingFriendResponseEvent != null && m_processingFriendResponseEvent.UserID.Equals(friendEvent.UserID))) {
        LOG.Info("Closing repeated friend response event: " + friendEvent);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      } else {
        LOG.Info("Received new friend response: " + friendEvent);
        m_friendResponseEvents.Enqueue(friendEvent);
      }
    }
  }

  private void FriendRemoveEventsHandler(UPFriendRemoveEvent[] friendRemoveEvents) {
    LOG.Info("FriendRemoveEventsHandler: " + friendRemoveEvents.Length);
    foreach (UPFriendRemoveEvent friendEvent in friendRemoveEvents) {
      if (Array.Exists(m_friendRemoveEvents.ToArray(), obj => obj.ID.Equals(friendEvent.ID)) || //this event is added already
          (m_processingFriendRemoveEvent != null && m_processingFriendRemoveEvent.ID.Equals(friendEvent.ID))) { //this event is processing now
        continue;
      }
      // Only a remove event from a current neighbour is queued for ProcessFriendRemoveEvent. Every
      // other event is closed at once, and the two closing branches differ only in their log
      // message.
      if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Friends.IsObjectExists(friendEvent.UserID)) {
        LOG.Info("Received new friend remove event: " + friendEvent);
        m_friendRemoveEvents.Enqueue(friendEvent);
      } else if (Array.Exists(m_friendRemoveEvents.ToArray(), obj => obj.UserID.Equals(friendEvent.UserID)) ||
                  (m_processingFriendRemoveEvent != null && !m_processingFriendRemoveEvent.UserID.Equals(friendEvent.UserID))) {
        LOG.Info("Closing repeated friend remove event: " + friendEvent);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      } else {
        LOG.Info("Closing UPFriendRemoveEvent not from friend: " + friendEvent);
        GameObjectGameSingleton<UserSessionManager>.GetInstance().CloseEvent(friendEvent.ID);
      }
    }
  }

  /// <summary>
  /// Reads up to 999 of the player's app requests from the Graph API, keeping only those whose
  /// application id matches app_id in the _Configs/facebook config. A request missing its id or
  /// sender data is logged and closed on Facebook. A valid one is stored under its object id, so
  /// fetching it again overwrites the entry.
  /// </summary>
  private void FetchFBRequests() {
    FBRequestsHelper fbHelper = FBRequestsHelper.instance;
    string path = "me/apprequests";
    string query = "fields=application,from&limit=999";

    fbHelper.graphRequest(path, query,
        delegate (string result) {
          if (result != null && !result.Equals(string.Empty)) {
            Dictionary<string, object> dict = result.dictionaryFromJson();
            ConfigReader reader = new ConfigReader("_Configs/facebook");
            string appId = reader.GetValue("app_id");
            try {
              string fbPrefix = CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix");
              // Any exception while parsing, such as a missing data key or an unexpected type, is
              // caught below and logged. Requests stored before the exception stay in the
              // dictionary.
              foreach (Dictionary<string, object> request in (List<object>)dict["data"]) {
                if (!appId.Equals((string)request.GetObjectAtPath(new[] { "application", "id" }))) continue;
                LOG.Info("FetchFBRequests, request id: " + (string)request.GetObjectAtPath(new[] { "id" }));
                LOG.Info("FetchFBRequests, request from id: " + (string)request.GetObjectAtPath(new[] { "from", "id" }));
                LOG.Info("FetchFBRequests, request from name: " + (string)request.GetObjectAtPath(new[] { "from", "name" }));
                string objectId = (string)request.GetObjectAtPath(new[] { "id" });
                if (request.GetObjectAtPath(new[] { "from" }) == null ||
                  request.GetObjectAtPath(new[] { "id" }) == null ||
                  request.GetObjectAtPath(new[] { "from", "id" }) == null ||
                  request.GetObjectAtPath(new[] { "from", "name" }) == null) {
                  try {
                    LOG.Error("FetchFBRequests, invalid result, as Hashtable: " + request.DictionaryToString());
                  } catch (Exception exception) {
                    LOG.Error("FetchFBRequests, converting invalid result to Hashtable exception: " + exception);
                  }
                  FBRequestsHelper.CloseFriendRequest(objectId, this);
                  continue;
                }

                // The request id is the part of the object id before the first underscore: 123_456
                // gives 123. The sender id gets the fb_prefix constant in front.
                string requestId = objectId.Split(new char[] { '_' })[0];
                m_pendingFBFriendRequests[objectId] = new UPFriendRequest(fbPrefix + (string)request.GetObjectAtPath(new[] { "from", "id" }), (string)request.GetObjectAtPath(new[] { "from", "name" }), requestId, MainTimer.Now, false);
              }
              LOG.Debug("FetchFBRequests, m_pendingFBFriendRequests new Count: " + m_pendingFBFriendRequests.Count);
            } catch (Exception exception) {
              try {
                LOG.Info("FetchFBRequests, result: " + result);
              } catch (Exception hteStringException) {
                LOG.Error("FetchFBRequests, HashTableToString exception: " + hteStringException);
              }
              LOG.Error("FetchFBRequests result parsing exception: " + exception);
            }
          } else if (result != null && result.Equals(string.Empty)) {
            LOG.Warn("FetchFBRequests empty string result.");
          } else {
            LOG.Error("FetchFBRequests unexpected result.");
          }
        },
        delegate (string error) {
          LOG.Warn("FetchFBRequests failed: " + error);
        });
  }

  /// <summary>
  /// Reposts a request event to every user in the profile's outgoing FriendRequests each period.
  /// Results are only logged and the list is not changed here, so each request keeps being resent
  /// while it stays in the profile.
  /// </summary>
  private void ResendFriendRequests() {
    LOG.Debug("ResendFriendRequests");
    foreach (UPFriendRequest request in GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.FriendRequests.Objects) {
      LOG.Info("Resending friend request for user: " + request.UserId);
      UPFriendRequestEvent eventRequest = GameObjectGameSingleton<UserProfileManager>.GetInstance().Friends.CreateFriendRequestEvent(request.RequestId);
      GameObjectGameSingleton<UserSessionManager>.GetInstance().PostCustomEvent(request.UserId, eventRequest, delegate (USPostCustomEventResult result) {
        LOG.Debug("Post Friend Request has successed");
      }, delegate (USPostCustomEventError error) {
        LOG.Warn("Post Friend Request has failed: " + error + "/" + request.UserId);
      });
    }
  }

  /// <summary>
  /// True only when none of the four processing slots is set; each Is...Available check depends on
  /// it.
  /// </summary>
  private bool IsIdle() {
    return m_processingFriendResponseEvent == null && m_processingFriendRequestEvent == null && m_processingPendingFBFriendRequests == null && m_processingFriendRemoveEvent == null;
  }
}
