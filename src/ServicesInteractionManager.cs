/*
 * Update drains a single FIFO queue, one request per frame. Each queued Request calls the server
 * synchronously and returns a result callback, which runs only after the request has left the
 * queue. An unreachable server leaves the failed request at the head of the queue, so the same
 * call is made again once the queue resumes, and the first later answer raises
 * SuccessfulConnectionEvent. The login methods store the session and profile revision that later
 * requests send. Each public method maps the server's error code strings onto its caller's own
 * error type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GameServer;
using Minigame;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserProfile.JSONModel;
using ZennoNix.UserSession;

/// <summary>
/// The game's client of its server. Requests wait in a queue and go out one a frame, in order;
/// their answers come back as US*Result/US*Error. When the server can not be reached the queue
/// stops, with LostConnectionEvent, until Resume; an unknown session raises SessionExpiredEvent.
/// </summary>
public class ServicesInteractionManager : GameObjectGameSingleton<ServicesInteractionManager>
{
	private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(ServicesInteractionManager));

	/// <summary>
	/// One queued call. Name is used only for logs. Sessional marks the requests whose
	/// SessionExpired failure also raises SessionExpiredEvent. Fail receives a server error code
	/// string and a message.
	/// </summary>
	private class Request
	{
		public string Name;
		public bool Sessional;
		// calls the server and gives the callback to run with its answer
		public Func<Action> Call;
		public Action<string, string> Fail;
	}

	public event Action SessionExpiredEvent;
	public event Action LostConnectionEvent;
	public event Action SuccessfulConnectionEvent;

	/// <summary>
	/// Update removes only the head request, so answers arrive in the order the requests were
	/// queued.
	/// </summary>
	private Queue<Request> m_queue = new Queue<Request>();
	/// <summary>
	/// Set only when the server is unreachable; Resume and ForceAllRequestsToHandleLostConnection
	/// clear it.
	/// </summary>
	private bool m_paused;
	/// <summary>
	/// Records that a loss was reported, so that OnConnected raises SuccessfulConnectionEvent once,
	/// at the first later answer or server error.
	/// </summary>
	private bool m_connectionLost;
	/// <summary>
	/// FillLoginResult sets this at each login, every request that runs afterwards reads it, and
	/// Logout clears it.
	/// </summary>
	private string m_session;
	/// <summary>
	/// The profile revision the server last reported: it starts from the login reply, and
	/// UpdateProfile sends it and stores the new value.
	/// </summary>
	private int m_profileRevision;

	private static Server GameServer { get { return Server.Shared; } }

	/// <summary>
	/// The request stays at the head of the queue while it is being called, so a lost connection
	/// leaves it queued and paused rather than lost.
	/// </summary>
	private void Update()
	{
		if (m_paused || m_queue.Count == 0)
			return;
		Request request = m_queue.Peek();
		Action answer;
		try
		{
			// Only the server call runs inside the try. The callback it returns runs after the
			// request is dequeued, so an exception thrown by a result handler is not turned into a
			// Fail of the same request.
			answer = request.Call();
		}
		catch (ServerException e)
		{
			// Unreachable is the only code that leaves the request queued: the queue pauses, and
			// nothing is dequeued or failed.
			if (e.Code == ServerErrors.Unreachable)
			{
				LOG.Warn(request.Name + ": lost connection");
				m_paused = true;
				m_connectionLost = true;
				if (LostConnectionEvent != null)
					LostConnectionEvent();
				return;
			}
			// Any other server error means the server did answer, so the request is removed and a
			// lost connection counts as restored before Fail runs.
			m_queue.Dequeue();
			OnConnected();
			LOG.Warn(request.Name + " failed: " + e.Message);
			request.Fail(e.Code, e.Message);
			// Only requests queued as sessional raise this event. The version, time, login, logout
			// and guest-upgrade requests are queued as not sessional and handle that code
			// themselves.
			if (e.Code == ServerErrors.SessionExpired && request.Sessional && SessionExpiredEvent != null)
				SessionExpiredEvent();
			return;
		}
		catch (JsonException e)
		{
			// An answer that cannot be parsed, including an unknown tournament code from ToCode,
			// reaches the caller as BadRequest.
			m_queue.Dequeue();
			LOG.Error(request.Name + " answer can not be parsed: " + e.Message);
			request.Fail(ServerErrors.BadRequest, e.Message);
			return;
		}
		catch (Exception e)
		{
			// Any other exception, including one thrown while the result is built inside Call,
			// fails the request with the exception's type name as its code.
			m_queue.Dequeue();
			LOG.Error(request.Name + " failed: " + e);
			request.Fail(e.GetType().Name, e.Message);
			return;
		}
		m_queue.Dequeue();
		OnConnected();
		answer();
	}

	private void OnConnected()
	{
		if (m_connectionLost)
		{
			m_connectionLost = false;
			if (SuccessfulConnectionEvent != null)
				SuccessfulConnectionEvent();
		}
	}

	/// <summary>
	/// This only queues the request. Nothing is sent before the next Update, and requests queued in
	/// the same frame go out one per frame after that.
	/// </summary>
	private void Enqueue(string name, bool sessional, Func<Action> call, Action<string, string> fail)
	{
		LOG.Debug("Request: " + name);
		m_queue.Enqueue(new Request { Name = name, Sessional = sessional, Call = call, Fail = fail });
	}

	/// <summary>
	/// After a lost connection: the waiting requests are sent again.
	/// </summary>
	public void Resume()
	{
		LOG.Info("Resume");
		m_paused = false;
	}

	/// <summary>
	/// Every waiting request ends at once with its lost-connection answer.
	/// </summary>
	public void ForceAllRequestsToHandleLostConnection()
	{
		// The queue is copied, cleared and unpaused before any Fail runs, so a request queued by a
		// failure handler is not failed in this loop and is sent normally.
		Request[] requests = m_queue.ToArray();
		m_queue.Clear();
		m_paused = false;
		foreach (Request request in requests)
			request.Fail(ServerErrors.Unreachable, "the request was given up");
	}

	/// <summary>
	/// Maps the server's error strings onto the shared sessional error codes; any other string
	/// becomes UnknownError.
	/// </summary>
	private static USBaseSessionalRequestError.ErrorCode SessionalCode(string code)
	{
		switch (code)
		{
			case ServerErrors.Unreachable: return USBaseSessionalRequestError.ErrorCode.LostConnection;
			case ServerErrors.SessionExpired: return USBaseSessionalRequestError.ErrorCode.SessionExpired;
			case ServerErrors.BadRequest: return USBaseSessionalRequestError.ErrorCode.ParsingError;
			default: return USBaseSessionalRequestError.ErrorCode.UnknownError;
		}
	}

	/// <summary>
	/// The common form of the simpler sessional calls: the request is queued as sessional, and a
	/// failure builds the caller's error through the given factory, unless errorHandler is null.
	/// </summary>
	private void Sessional<TError>(string name, Func<Action> call, Action<TError> errorHandler, Func<USBaseSessionalRequestError.ErrorCode, string, TError> error)
	{
		Enqueue(name, true, call, (code, message) =>
		{
			if (errorHandler != null)
				errorHandler(error(SessionalCode(code), message));
		});
	}

	#region Version and time
	/// <summary>
	/// The first element of the server's version array is the minimum client version, and the
	/// second is the minimum protocol version.
	/// </summary>
	public void GetServerVersion(Action<USGetServerVersionResult> resultHandler, Action<USGetServerVersionError> errorHandler)
	{
		Enqueue("GetServerVersion", false, () =>
		{
			string[] versions = GameServer.GetVersion();
			return () => resultHandler(new USGetServerVersionResult { MinAllowedClientVersion = versions[0], MinAllowedProtocolVersion = versions[1] });
		}, (code, message) => errorHandler(new USGetServerVersionError(SessionalCode(code), message)));
	}

	public void GetServerTime(Action<USGetServerTimeResult> resultHandler, Action<USGetServerTimeError> errorHandler)
	{
		Enqueue("GetServerTime", false, () =>
		{
			DateTime time = GameServer.GetTime();
			return () => resultHandler(new USGetServerTimeResult { Time = time });
		}, (code, message) => errorHandler(new USGetServerTimeError(SessionalCode(code), message)));
	}
	#endregion

	#region Login and logout
	/// <summary>
	/// Server user ids are made by prefixing catalog constants: the guest prefix goes before a
	/// device id and the Facebook prefix before a Facebook id. Both constants are read again at
	/// each use.
	/// </summary>
	private static string GuestPrefix { get { return CatalogManager.Shared.ConstantsManager.GetStringConstant("const.guest_prefix"); } }
	private static string FBPrefix { get { return CatalogManager.Shared.ConstantsManager.GetStringConstant("const.fb_prefix"); } }

	/// <summary>
	/// Repeats the last login of this device (kept by LocalAccountCredentials); a Facebook user's
	/// Facebook session is restored first.
	/// </summary>
	public void AutoLogin(Action<USBaseLoginResult> resultHandler, Action<USAutoLoginError> errorHandler)
	{
		LocalAccountCredentials credentials = LocalAccountCredentials.GetInstance();
		string loginType = credentials.GetLoginType();
		// Builds and queues the server call for a known user id. It runs at once for a guest login
		// and from the sign-in callback for a Facebook login, so a Facebook auto-login queues
		// nothing until sign-in succeeds.
		Action<string, string> login = (userId, fbName) => Enqueue("AutoLogin", false, () =>
		{
			// With no saved login type, userId is null. Throwing ServerException with UserNotFound
			// sends the request down Update's failure path, so the caller gets UserNotFound and no
			// server call is made.
			if (userId == null)
				throw new ServerException(ServerErrors.UserNotFound, "no saved login on this device");
			LoginReply reply = GameServer.AutoLogin(userId, credentials.GetDeviceID());
			// The login type follows fbName: Facebook when it is non-null and Guest otherwise. The
			// guest path always passes null.
			USAutoLoginResult result = new USAutoLoginResult(fbName != null ? USBaseLoginResult.LoginType.Facebook : USBaseLoginResult.LoginType.Guest, reply.UserId, fbName);
			FillLoginResult(result, reply);
			return () => resultHandler(result);
		}, (code, message) =>
		{
			USAutoLoginError.ErrorCode error = code == ServerErrors.Unreachable ? USAutoLoginError.ErrorCode.LostConnection :
				code == ServerErrors.UserNotFound ? USAutoLoginError.ErrorCode.UserNotFound :
				code == ServerErrors.BadRequest ? USAutoLoginError.ErrorCode.ParsingError : USAutoLoginError.ErrorCode.UnknownError;
			errorHandler(new USAutoLoginError(error, message));
		});
		// Any Facebook sign-in failure, cancelled or not, becomes NoSavedCredentials. When the
		// Graph gives no name, the name saved with the last login is used.
		if (loginType == LocalAccountCredentials.FB_LOGIN)
			SignInFacebook((fbId, fbName) => login(FBPrefix + fbId, fbName ?? credentials.GetLoginName()),
				(cancelled, message) => errorHandler(new USAutoLoginError(USAutoLoginError.ErrorCode.NoSavedCredentials, message)));
		else
			login(loginType != null ? credentials.GetLoginUserId() : null, null);
	}

	/// <summary>
	/// The guest of this device: the server makes it at the first login and finds it again by the
	/// device id.
	/// </summary>
	public void LoginGuest(Action<USBaseLoginResult> resultHandler, Action<USGuestLoginError> errorHandler)
	{
		Enqueue("LoginGuest", false, () =>
		{
			// The device id is read, or created, when the request runs. The server user id is the
			// guest prefix plus that id, and the login is saved on the device before the result
			// handler runs.
			string deviceId = LocalAccountCredentials.GetInstance().GetOrCreateDeviceID();
			LoginReply reply = GameServer.LoginGuest(GuestPrefix + deviceId, deviceId);
			LocalAccountCredentials.GetInstance().SaveLogin(LocalAccountCredentials.GUEST_LOGIN, reply.UserId, null);
			USBaseLoginResult result = new USBaseLoginResult(USBaseLoginResult.LoginType.Guest, reply.UserId);
			FillLoginResult(result, reply);
			return () => resultHandler(result);
		}, (code, message) =>
		{
			USGuestLoginError.ErrorCode error = code == ServerErrors.Unreachable ? USGuestLoginError.ErrorCode.LostConnection :
				code == ServerErrors.BadRequest ? USGuestLoginError.ErrorCode.ParsingError : USGuestLoginError.ErrorCode.UnknownError;
			errorHandler(new USGuestLoginError(error, message));
		});
	}

	/// <summary>
	/// Facebook sign-in, then the server login of that Facebook user; a user new to the server
	/// takes over this device's guest profile.
	/// </summary>
	public void LoginFBWithGuestUpgrade(Action<USBaseLoginResult> resultHandler, Action<USLoginFBWithGuestUpgradeError> errorHandler)
	{
		SignInFacebook((fbId, fbName) =>
		{
			Enqueue("LoginFBWithGuestUpgrade", false, () =>
			{
				string deviceId = LocalAccountCredentials.GetInstance().GetDeviceID();
				// With no device id, no guest id is passed. Otherwise the guest id is built
				// exactly as LoginGuest builds it, so the server can find this device's guest.
				LoginReply reply = GameServer.LoginFacebook(FBPrefix + fbId, fbName, deviceId, deviceId != null ? GuestPrefix + deviceId : null);
				LocalAccountCredentials.GetInstance().SaveLogin(LocalAccountCredentials.FB_LOGIN, reply.UserId, fbName);
				USLoginFBWithGuestUpgradeResult result = new USLoginFBWithGuestUpgradeResult(reply.UserId, fbName, reply.GuestUpgraded);
				FillLoginResult(result, reply);
				return () => resultHandler(result);
			}, (code, message) =>
			{
				USLoginFBWithGuestUpgradeError.ErrorCode error = code == ServerErrors.Unreachable ? USLoginFBWithGuestUpgradeError.ErrorCode.LostConnection :
					code == ServerErrors.BadRequest ? USLoginFBWithGuestUpgradeError.ErrorCode.ParsingError : USLoginFBWithGuestUpgradeError.ErrorCode.UnknownError;
				errorHandler(new USLoginFBWithGuestUpgradeError(error, message));
			});
		}, (cancelled, message) =>
		{
			// The bool from SignInFacebook separates a user cancel from any other Facebook or
			// Graph failure.
			errorHandler(new USLoginFBWithGuestUpgradeError(cancelled ? USLoginFBWithGuestUpgradeError.ErrorCode.UserCancelled : USLoginFBWithGuestUpgradeError.ErrorCode.FBAuthFailed, message));
		});
	}

	/// <summary>
	/// The guest of this session becomes the signed-in Facebook user, keeping the guest's
	/// profile; a Facebook profile already on the server is replaced only when forced.
	/// </summary>
	public void UpgradeGuestProfileToFB(string loginEventId, UPUser profile, bool force,
	                                    Action<USGuestProfileUpgradeResult> resultHandler, Action<USGuestProfileUpgradeError> errorHandler)
	{
		// The guest profile is serialised now, when the method is called, so changes made while
		// the request waits in the queue are not sent.
		string guestProfile = ProfileDeserializer.GetInstance().SerializeProfile2JSON(profile);
		SignInFacebook((fbId, fbName) =>
		{
			// Not sessional: a lost guest session is this request's own answer (GuestReAuthFailed), which its caller handles.
			Enqueue("UpgradeGuestProfileToFB", false, () =>
			{
				string deviceId = LocalAccountCredentials.GetInstance().GetDeviceID();
				// m_session is read when the request runs and is still the guest's session;
				// FillLoginResult then replaces it with the session from the reply.
				LoginReply reply = GameServer.UpgradeGuest(m_session, guestProfile, FBPrefix + fbId, fbName, deviceId, force);
				LocalAccountCredentials.GetInstance().SaveLogin(LocalAccountCredentials.FB_LOGIN, reply.UserId, fbName);
				USBaseLoginResult login = new USBaseLoginResult(USBaseLoginResult.LoginType.Facebook, reply.UserId);
				FillLoginResult(login, reply);
				// Status is "replaced" when force was passed and "upgraded" otherwise. The
				// profile, version and events are copied from the login result that was just
				// filled.
				USGuestProfileUpgradeResult result = new USGuestProfileUpgradeResult {
					Status = force ? "replaced" : "upgraded", Profile = login.Profile, InitialProfileVersion = login.InitialProfileVersion, InitialEvents = login.InitialEvents };
				return () => resultHandler(result);
			}, (code, message) =>
			{
				// Here SessionExpired becomes GuestReAuthFailed, and FBProfileAlreadyExist gets
				// its own code, distinct from the shared sessional codes.
				USGuestProfileUpgradeError.ErrorCode error = code == ServerErrors.Unreachable ? USGuestProfileUpgradeError.ErrorCode.LostConnection :
					code == ServerErrors.FBProfileAlreadyExist ? USGuestProfileUpgradeError.ErrorCode.FBProfileAlreadyExist :
					code == ServerErrors.SessionExpired ? USGuestProfileUpgradeError.ErrorCode.GuestReAuthFailed :
					code == ServerErrors.BadRequest ? USGuestProfileUpgradeError.ErrorCode.ParsingError : USGuestProfileUpgradeError.ErrorCode.UnknownError;
				errorHandler(new USGuestProfileUpgradeError(error, message));
			});
		}, (cancelled, message) =>
		{
			errorHandler(new USGuestProfileUpgradeError(cancelled ? USGuestProfileUpgradeError.ErrorCode.FBAuthCancelled : USGuestProfileUpgradeError.ErrorCode.FBAuthFailed, message));
		});
	}

	public void GuestLogout(string loginEventId, Action<USLogoutResult> resultHandler)
	{
		Logout("GuestLogout", loginEventId, resultHandler);
	}

	public void FBLogout(string loginEventId, Action<USLogoutResult> resultHandler)
	{
		// The Facebook session ends at once, before the server logout is even queued.
		FacebookManager.GetInstance().Logout();
		Logout("FBLogout", loginEventId, resultHandler);
	}

	/// <summary>
	/// The device forgets its login at once; the session ends on the server when it is reached.
	/// Either way the caller hears that the logout is done.
	/// </summary>
	private void Logout(string name, string loginEventId, Action<USLogoutResult> resultHandler)
	{
		// The old session is captured for the logout call because m_session is cleared now, and
		// any request that runs after this point reads the cleared value.
		string session = m_session;
		m_session = null;
		LocalAccountCredentials.GetInstance().ClearLogin();
		Enqueue(name, false, () =>
		{
			GameServer.Logout(session, loginEventId);
			return () => resultHandler(new USLogoutResult());
		}, (code, message) => resultHandler(new USLogoutResult()));
	}

	/// <summary>
	/// Every login path calls this from inside the server call, so the session and revision change
	/// in Update before the result handler runs. The profile version comes from the reply, or from
	/// the profile's own format_version when the reply gives none.
	/// </summary>
	private void FillLoginResult(USBaseLoginResult result, LoginReply reply)
	{
		m_session = reply.Session;
		m_profileRevision = reply.Revision;
		if (reply.Profile != null)
		{
			result.Profile = ToUser(reply.UserId, reply.Profile);
			result.InitialProfileVersion = new UPVersion(reply.ProfileVersion ?? result.Profile.Profile.ProfileRaw.format_version);
		}
		// Events are converted even when the reply carries no profile.
		result.InitialEvents = ToEvents(reply.Events);
	}

	/// <summary>
	/// Facebook sign-in, then the signed-in user's id and name from the Graph API.
	/// </summary>
	private void SignInFacebook(Action<string, string> signedIn, Action<bool, string> failed)
	{
		// The Graph request for "me" is made only after the Facebook login returns an access
		// token. A failed Graph request is reported as not cancelled; a Facebook login error
		// counts as cancelled only when its text is exactly "cancelled".
		FacebookManager.GetInstance().Login(accessToken =>
		{
			FBRequestsHelper.instance.RequestProfileFields("me", new string[] { "id", "name" }, fields =>
			{
				// A missing or null name becomes null; AutoLogin then falls back to the saved
				// name.
				signedIn(fields["id"].ToString(), fields.ContainsKey("name") && fields["name"] != null ? fields["name"].ToString() : null);
			}, error => failed(false, error.ErrorDescription));
		}, error => failed(error == "cancelled", error));
	}
	#endregion

	#region Profiles
	/// <summary>
	/// The revision is sent, and replaced by the server's answer, when the request runs, so each
	/// profile update carries the revision that the previous one returned. A save from another
	/// device comes back as ProfileUpdatedOnAnotherDevice.
	/// </summary>
	public void UpdateProfile(string profile, string[] eventsToClose, string userId,
	                          Action<USUpdateProfileResult> resultHandler, Action<USUpdateProfileError> errorHandler)
	{
		// Queued as sessional but mapped by hand, because its error type has a code,
		// ProfileUpdatedOnAnotheDevice, that SessionalCode does not produce.
		Enqueue("UpdateProfile", true, () =>
		{
			m_profileRevision = GameServer.UpdateProfile(m_session, userId, profile, m_profileRevision, eventsToClose);
			return () => resultHandler(new USUpdateProfileResult());
		}, (code, message) =>
		{
			USUpdateProfileError.ErrorCode error = code == ServerErrors.Unreachable ? USUpdateProfileError.ErrorCode.LostConnection :
				code == ServerErrors.SessionExpired ? USUpdateProfileError.ErrorCode.SessionExpired :
				code == ServerErrors.ProfileUpdatedOnAnotherDevice ? USUpdateProfileError.ErrorCode.ProfileUpdatedOnAnotheDevice :
				code == ServerErrors.BadRequest ? USUpdateProfileError.ErrorCode.ParsingError : USUpdateProfileError.ErrorCode.UnknownError;
			if (errorHandler != null)
				errorHandler(new USUpdateProfileError(error, message));
		});
	}

	public void GetUserProfiles(string[] userIDs, Action<USGetProfilesResult> resultHandler, Action<USGetProfilesError> errorHandler)
	{
		Sessional("GetUserProfiles", () =>
		{
			USGetProfilesResult result = new USGetProfilesResult { Profiles = ToUsers(GameServer.GetProfiles(m_session, userIDs)) };
			return () => resultHandler(result);
		}, errorHandler, (code, message) => new USGetProfilesError(code, message));
	}

	public void GetRandomUserProfiles(int maxCount, int fromLevel, int toLevel, string ownProfile,
	                                  Action<USGetProfilesResult> resultHandler, Action<USGetProfilesError> errorHandler)
	{
		Sessional("GetRandomUserProfiles", () =>
		{
			USGetProfilesResult result = new USGetProfilesResult { Profiles = ToUsers(GameServer.GetRandomProfiles(m_session, maxCount, fromLevel, toLevel, ownProfile)) };
			return () => resultHandler(result);
		}, errorHandler, (code, message) => new USGetProfilesError(code, message));
	}

	public void IsUserExist(string userID, Action<USIsUserExistResult> resultHandler, Action<USIsUserExistError> errorHandler)
	{
		Sessional("IsUserExist", () =>
		{
			bool exists = GameServer.IsUserExist(m_session, userID);
			return () => resultHandler(new USIsUserExistResult { IsExist = exists });
		}, errorHandler, (code, message) => new USIsUserExistError(code, message));
	}

	public void CreateNewUser(string userId, Action<USCreateNewUserResult> resultHandler, Action<USCreateNewUserError> errorHandler)
	{
		Sessional("CreateNewUser", () =>
		{
			GameServer.CreateNewUser(m_session, userId);
			return () => resultHandler(new USCreateNewUserResult());
		}, errorHandler, (code, message) => new USCreateNewUserError(code, message));
	}

	/// <summary>
	/// Keeps the server's order, and each profile string goes through ToUser.
	/// </summary>
	private static UPUser[] ToUsers(List<ProfileReply> profiles)
	{
		return profiles.ConvertAll(p => ToUser(p.UserId, p.Profile)).ToArray();
	}

	/// <summary>
	/// The server keeps a user's profile (UPProfile JSON); the user is made around it.
	/// </summary>
	private static UPUser ToUser(string userId, string profile)
	{
		// DeserializeProfileFromJSON throws JsonReaderException, a JsonException, on text that is
		// not JSON; inside a request's call, this fails the request as BadRequest.
		UPUser user = new UPUser(userId);
		user.UpdateProfile(ProfileDeserializer.GetInstance().DeserializeProfileFromJSON(profile));
		return user;
	}
	#endregion

	#region Events
	public void RequestEvents(Action<USRequestEventsResult> resultHandler, Action<USRequestEventsError> errorHandler)
	{
		Sessional("RequestEvents", () =>
		{
			USRequestEventsResult result = new USRequestEventsResult { Events = ToEvents(GameServer.RequestEvents(m_session)) };
			return () => resultHandler(result);
		}, errorHandler, (code, message) => new USRequestEventsError(code, message));
	}

	public void PostCustomEvent(string toUser, string evnt, Action<USPostCustomEventResult> resultHandler, Action<USPostCustomEventError> errorHandler)
	{
		Sessional("PostCustomEvent", () =>
		{
			// evnt must be the text of a JSON object. Otherwise JObject.Parse throws a
			// JsonReaderException, and the request fails as BadRequest before anything is sent.
			GameServer.PostEvent(m_session, toUser, JObject.Parse(evnt));
			return () => resultHandler(new USPostCustomEventResult());
		}, errorHandler, (code, message) => new USPostCustomEventError(code, message));
	}

	public void CloseEvents(string[] eventIds, string userId, Action<USCloseEventsResult> resultHandler, Action<USCloseEventsError> errorHandler)
	{
		Sessional("CloseEvents", () =>
		{
			GameServer.CloseEvents(m_session, eventIds, userId);
			return () => resultHandler(new USCloseEventsResult());
		}, errorHandler, (code, message) => new USCloseEventsError(code, message));
	}

	public void GetPromos(Action<USGetPromosResult> resultHandler, Action<USGetPromosError> errorHandler)
	{
		Sessional("GetPromos", () =>
		{
			// GetPromos and GetWhatsNew keep only events of their own class; events of any other
			// kind are dropped without an error.
			USGetPromosResult result = new USGetPromosResult { Promos = ToEvents(GameServer.GetPromos(m_session)).OfType<UPPromoEvent>().ToArray() };
			return () => resultHandler(result);
		}, errorHandler, (code, message) => new USGetPromosError(code, message));
	}

	public void GetWhatsNew(Action<USGetWhatsNewResult> resultHandler, Action<USGetWhatsNewError> errorHandler)
	{
		Sessional("GetWhatsNew", () =>
		{
			USGetWhatsNewResult result = new USGetWhatsNewResult { News = ToEvents(GameServer.GetWhatsNew(m_session)).OfType<UPWhatsNewEvent>().ToArray() };
			return () => resultHandler(result);
		}, errorHandler, (code, message) => new USGetWhatsNewError(code, message));
	}

	/// <summary>
	/// Server events as the game's UP*Event classes; kinds the game does not know are dropped.
	/// </summary>
	private static UPEvent[] ToEvents(List<JObject> events)
	{
		// A null from UPEvent.Create marks a kind the game does not know. An event whose JSON
		// cannot become a JMEvent throws instead, and that fails the whole request.
		return events.Select(e => UPEvent.Create(e.ToObject<JMEvent>())).Where(e => e != null).ToArray();
	}
	#endregion

	#region Global tournaments
	public void GetGlobalTournaments(string ageRange, string gender, string countryId, int level,
	                                 Action<USGetGlobalTournamentsResult> resultHandler, Action<USGetGlobalTournamentsError> errorHandler)
	{
		Sessional("GetGlobalTournaments", () =>
		{
			USGetGlobalTournamentsResult result = new USGetGlobalTournamentsResult {
				Tournaments = GameServer.GetTournaments(m_session, ageRange, gender, countryId, level).ConvertAll(t => new UPGlobalTournament(t)).ToArray() };
			return () => resultHandler(result);
		}, errorHandler, (code, message) => new USGetGlobalTournamentsError(code, message));
	}

	public void StartGlobalTournament(string tournamentId, string userName, bool overrideExisting,
	                                  Action<USStartGlobalTournamentResult> resultHandler, Action<USStartGlobalTournamentError> errorHandler)
	{
		Sessional("StartGlobalTournament", () =>
		{
			// The reply's code string must name a GlobalTournamentCode value. Otherwise ToCode
			// throws, and Update reports the failure as BadRequest.
			TournamentStartReply reply = GameServer.StartTournament(m_session, tournamentId, userName, overrideExisting);
			USStartGlobalTournamentResult result = new USStartGlobalTournamentResult { Evnt = new UPStartedGlobalTournamentSessionEvent(
				ToCode(reply.Code), reply.TournamentId, reply.SessionId, reply.CastsLeft, reply.StartTime) };
			return () => resultHandler(result);
		}, errorHandler, (code, message) => new USStartGlobalTournamentError(code, message));
	}

	/// <summary>
	/// The server issues the fish of the next cast; it comes back as the fish to play.
	/// </summary>
	public void RequestGlobalTournamentFish(string sessionId, string rodId, string reelId, string baitId, string fishFoodId,
	                                        Action<USRequestGlobalTournamentFishResult> resultHandler, Action<USRequestGlobalTournamentFishError> errorHandler)
	{
		// Both handlers are wrapped now, while the scene that asked is still loaded, so the scene
		// name they are checked against is the one that made the request.
		resultHandler = InThisScene(resultHandler);
		errorHandler = InThisScene(errorHandler);
		// Queued as sessional, so SessionExpired also raises SessionExpiredEvent besides reaching
		// errorHandler.
		Enqueue("RequestGlobalTournamentFish", true, () =>
		{
			FishReply reply = GameServer.IssueFish(m_session, sessionId, rodId, reelId, baitId, fishFoodId);
			USRequestGlobalTournamentFishResult.FishEvent evnt = new USRequestGlobalTournamentFishResult.FishEvent {
				Code = ToCode(reply.Code), UniqueFishNumber = reply.FishNumber, CastsLeft = reply.CastsLeft };
			// Only an OK code carries a fish. For any other code, Catchable stays unset, and the
			// event reports just the code, the fish number and the casts left.
			if (evnt.Code == GlobalTournamentCode.OK)
				evnt.Catchable = new FishInstance(CatalogManager.Shared.FishSpeciesManager.GetFishSpecies(reply.Species), reply.Weight, reply.Strength, false);
			return () => resultHandler(new USRequestGlobalTournamentFishResult { Evnt = evnt });
		}, (code, message) =>
		{
			USRequestGlobalTournamentFishError.ErrorCode error = code == ServerErrors.Unreachable ? USRequestGlobalTournamentFishError.ErrorCode.LostConnection :
				code == ServerErrors.SessionExpired ? USRequestGlobalTournamentFishError.ErrorCode.SessionExpired :
				code == ServerErrors.BadRequest ? USRequestGlobalTournamentFishError.ErrorCode.ParsingError : USRequestGlobalTournamentFishError.ErrorCode.UnknownError;
			if (errorHandler != null)
				errorHandler(new USRequestGlobalTournamentFishError(error, message));
		});
	}

	public void CatchGlobalTournamentFish(string sessionId, string uniqueFishNumber,
	                                      Action<USCatchGlobalTournamentFishResult> resultHandler, Action<USCatchGlobalTournamentFishError> errorHandler)
	{
		resultHandler = InThisScene(resultHandler);
		errorHandler = InThisScene(errorHandler);
		Sessional("CatchGlobalTournamentFish", () =>
		{
			GlobalTournamentCode code = ToCode(GameServer.CatchFish(m_session, sessionId, uniqueFishNumber));
			return () => resultHandler(new USCatchGlobalTournamentFishResult { Evnt = new USCatchGlobalTournamentFishResult.CatchEvent { Code = code } });
		}, errorHandler, (code, message) => new USCatchGlobalTournamentFishError(code, message));
	}

	/// <summary>
	/// A trip's handler runs only while the scene that asked is loaded: the request still reaches the
	/// server, but when the trip was left meanwhile (say while the connection was lost) its handlers
	/// are gone with its scene, and the answer or failure is dropped.
	/// </summary>
	private static Action<T> InThisScene<T>(Action<T> handler)
	{
		// The scene name is taken now and compared again when the handler would run. For example,
		// a request made in trip scene A and answered after scene B has loaded finds different
		// names, so the handler is skipped.
		string scene = UnityEngine.Application.loadedLevelName;
		// A null handler stays null, so the null checks in the error paths still skip it.
		return handler == null ? null : (Action<T>)(x => { if (UnityEngine.Application.loadedLevelName == scene) handler(x); });
	}

	/// <summary>
	/// Enum.TryParse is case-sensitive by default and also accepts numeric strings. Any other text
	/// throws JsonSerializationException, a JsonException, so Update fails the request as
	/// BadRequest.
	/// </summary>
	private static GlobalTournamentCode ToCode(string code)
	{
		GlobalTournamentCode result;
		if (!Enum.TryParse(code, out result))
			throw new JsonSerializationException("Unknown global tournament code: " + code);
		return result;
	}
	#endregion
}
