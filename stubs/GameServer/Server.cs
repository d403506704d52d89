// Stands in for the game's server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// The game's server, in process. Keeps users, profiles, sessions, events and global
	/// tournaments in memory and in a JSON data file, and does each request's work.
	/// Event kinds as the game numbers them: 1 login, 14 global tournament result, 12 promo, 13 what's new.
	/// </summary>
	public class Server
	{
		public const int LoginEventType = 1;
		public const int PromoEventType = 12;
		public const int WhatsNewEventType = 13;
		public const int TournamentResultEventType = 14;
		public const string TimeFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";

		public static string DataPath = Path.Combine(Directory.GetCurrentDirectory(), "gameserver-data.json");
		public static string SettingsPath = Path.Combine(Directory.GetCurrentDirectory(), "gameserver-settings.json");

		private static Server s_shared;

		public static Server Shared
		{
			get
			{
				if (s_shared == null)
				{
					s_shared = new Server(DataPath, ServerSettings.Load(SettingsPath));
					s_shared.m_settingsPath = SettingsPath;
					s_shared.m_settingsStamp = File.Exists(SettingsPath) ? File.GetLastWriteTimeUtc(SettingsPath) : DateTime.MinValue;
				}
				return s_shared;
			}
		}

		/// <summary>
		/// Starts the server afresh on another data file or settings (a new run, or a test).
		/// </summary>
		public static Server Restart(string dataPath, ServerSettings settings)
		{
			s_shared = new Server(dataPath, settings ?? ServerSettings.Load(SettingsPath));
			return s_shared;
		}

		private readonly string m_path;
		private readonly ServerData m_data;
		private readonly Random m_random = new Random();
		private DateTime m_lastEventTime = DateTime.MinValue;
		private string m_settingsPath;
		private DateTime m_settingsStamp;

		public ServerSettings Settings { get; private set; }

		public Server(string dataPath, ServerSettings settings)
		{
			m_path = dataPath;
			Settings = settings;
			m_data = (m_path != null && File.Exists(m_path)) ? JsonConvert.DeserializeObject<ServerData>(File.ReadAllText(m_path)) : new ServerData();
			foreach (JObject seed in settings.Users)
			{
				if (FindUser((string)seed["user_id"]) != null)
					continue;
				UserRecord user = CreateUser((string)seed["user_id"], null);
				user.Profile = seed["profile"].ToString(Formatting.None);
				user.ProfileVersion = (string)FindValue((JObject)seed["profile"], "format_version");
			}
			foreach (TournamentRecord t in settings.Tournaments)
			{
				if (m_data.Tournaments.Exists(x => x.Id == t.Id))
					continue;
				TournamentRecord copy = JsonConvert.DeserializeObject<TournamentRecord>(JsonConvert.SerializeObject(t));
				copy.StartDate = Now;
				copy.EndDate = Now.AddHours(t.EndsInHours);
				m_data.Tournaments.Add(copy);
			}
			Save();
		}

		public DateTime Now { get { return DateTime.UtcNow.AddHours(Settings.ClockOffsetHours); } }

		#region Version, time
		public string[] GetVersion()
		{
			Check();
			return new[] { Settings.MinClientVersion, Settings.MinProtocolVersion };
		}

		public DateTime GetTime()
		{
			Check();
			return Now;
		}
		#endregion

		#region Login
		public LoginReply LoginGuest(string userId, string deviceId)
		{
			Check();
			UserRecord user = FindUser(userId);
			if (user == null)
				user = CreateUser(userId, deviceId);
			return StartSession(user, deviceId, false);
		}

		/// <summary>
		/// Logs in again the user this device logged in last.
		/// </summary>
		public LoginReply AutoLogin(string userId, string deviceId)
		{
			Check();
			UserRecord user = FindUser(userId);
			if (user == null || user.UpgradedTo != null)
				throw new ServerException(ServerErrors.UserNotFound, userId);
			return StartSession(user, deviceId, false);
		}

		/// <summary>
		/// A Facebook user met for the first time takes over this device's guest profile, if any.
		/// </summary>
		public LoginReply LoginFacebook(string userId, string name, string deviceId, string guestUserId)
		{
			Check();
			UserRecord user = FindUser(userId);
			bool upgraded = false;
			if (user == null)
			{
				user = CreateUser(userId, deviceId);
				UserRecord guest = guestUserId != null ? FindUser(guestUserId) : null;
				if (guest != null && guest.Profile != null && guest.UpgradedTo == null)
				{
					MoveProfile(guest, user);
					upgraded = true;
				}
			}
			user.Name = name;
			return StartSession(user, deviceId, upgraded);
		}

		/// <summary>
		/// Turns the guest of this session into the Facebook user; an existing Facebook profile is
		/// replaced only when forced.
		/// </summary>
		public LoginReply UpgradeGuest(string session, string guestProfile, string fbUserId, string name, string deviceId, bool force)
		{
			Check();
			UserRecord guest = SessionUser(session);
			UserRecord user = FindUser(fbUserId);
			if (user != null && user.Profile != null && !force)
				throw new ServerException(ServerErrors.FBProfileAlreadyExist, fbUserId);
			if (user == null)
				user = CreateUser(fbUserId, deviceId);
			user.Name = name;
			guest.Profile = guestProfile;
			MoveProfile(guest, user);
			m_data.Sessions.Remove(session);
			return StartSession(user, deviceId, true);
		}

		public void Logout(string session, string loginEventId)
		{
			Check();
			string userId;
			if (m_data.Sessions.TryGetValue(session, out userId))
			{
				m_data.Sessions.Remove(session);
				CloseEvents(userId, new[] { loginEventId });
				Save();
			}
		}
		#endregion

		#region Profiles
		/// <summary>
		/// Stores the profile when the client saved on top of the last stored revision; returns the
		/// new revision.
		/// </summary>
		public int UpdateProfile(string session, string userId, string profile, int revision, string[] eventsToClose)
		{
			Check();
			UserRecord user = SessionUser(session);
			if (user.UserId != userId)
				throw new ServerException(ServerErrors.SessionExpired, userId);
			if (revision != user.Revision)
				throw new ServerException(ServerErrors.ProfileUpdatedOnAnotherDevice, revision + " != " + user.Revision);
			JObject json = JObject.Parse(profile);
			user.Profile = profile;
			user.ProfileVersion = (string)FindValue(json, "format_version") ?? user.ProfileVersion;
			user.Revision++;
			if (eventsToClose != null)
				CloseEvents(user.UserId, eventsToClose);
			Save();
			return user.Revision;
		}

		public List<ProfileReply> GetProfiles(string session, string[] userIds)
		{
			Check();
			SessionUser(session);
			List<ProfileReply> profiles = new List<ProfileReply>();
			foreach (string id in userIds)
			{
				UserRecord user = FindUser(id);
				if (user != null && user.Profile != null)
					profiles.Add(new ProfileReply { UserId = user.UserId, Profile = user.Profile });
			}
			return profiles;
		}

		/// <summary>
		/// Rivals: stored players other than the caller whose level lies in [fromLevel, toLevel].
		/// </summary>
		public List<ProfileReply> GetRandomProfiles(string session, int maxCount, int fromLevel, int toLevel, string ownProfile)
		{
			Check();
			UserRecord me = SessionUser(session);
			List<UserRecord> fit = m_data.Users.Values.Where(u => u.UserId != me.UserId && u.Profile != null && u.UpgradedTo == null).Where(u =>
			{
				JToken level = FindValue(JObject.Parse(u.Profile), "level");
				return level != null && (int)level >= fromLevel && (int)level <= toLevel;
			}).OrderBy(u => m_random.Next()).Take(Math.Max(0, maxCount)).ToList();
			return fit.ConvertAll(u => new ProfileReply { UserId = u.UserId, Profile = u.Profile });
		}

		public bool IsUserExist(string session, string userId)
		{
			Check();
			SessionUser(session);
			return FindUser(userId) != null;
		}

		public void CreateNewUser(string session, string userId)
		{
			Check();
			SessionUser(session);
			if (FindUser(userId) == null)
				CreateUser(userId, null);
			Save();
		}
		#endregion

		#region Events
		/// <summary>
		/// Queues an event from the session's user for its addressee; returns the event id.
		/// </summary>
		public string PostEvent(string session, string toUser, JObject evnt)
		{
			Check();
			UserRecord from = SessionUser(session);
			return Post(from.UserId, toUser, (int)evnt["type"], evnt["params"] as JObject ?? new JObject());
		}

		/// <summary>
		/// An event the server itself sends (a reward, an announcement).
		/// </summary>
		public string PostServerEvent(string toUser, int type, JObject parameters)
		{
			return Post(null, toUser, type, parameters);
		}

		public List<JObject> RequestEvents(string session)
		{
			Check();
			return OpenEvents(SessionUser(session).UserId);
		}

		public void CloseEvents(string session, string[] eventIds, string userId)
		{
			Check();
			UserRecord user = SessionUser(session);
			CloseEvents(user.UserId, eventIds);
			Save();
		}

		/// <summary>
		/// The promotions, as promo events for the client to filter.
		/// </summary>
		public List<JObject> GetPromos(string session)
		{
			Check();
			SessionUser(session);
			return Settings.Promos.ConvertAll(p => EventJson(new EventRecord { Id = "promo." + (string)p["action_id"], Type = PromoEventType, Time = Now, Params = p }));
		}

		public List<JObject> GetWhatsNew(string session)
		{
			Check();
			SessionUser(session);
			int i = 0;
			return Settings.WhatsNew.ConvertAll(p => EventJson(new EventRecord { Id = "whatsnew." + (i++), Type = WhatsNewEventType, Time = Now, Params = p }));
		}
		#endregion

		#region Global tournaments
		/// <summary>
		/// The tournaments open to a player of this age range, sex, country and level (active and
		/// past), each with its standings.
		/// </summary>
		public List<JObject> GetTournaments(string session, string age, string sex, string country, int level)
		{
			Check();
			SessionUser(session);
			return m_data.Tournaments.Where(t => (t.Age == null || t.Age == age) && (t.Sex == null || t.Sex == sex) &&
				(t.Country == null || t.Country == country) && level >= t.MinLevel).Select(TournamentJson).ToList();
		}

		/// <summary>
		/// Opens a session of casts in the tournament. An active session of the player (in any
		/// tournament) is answered instead, unless it is to be replaced.
		/// </summary>
		public TournamentStartReply StartTournament(string session, string tournamentId, string userName, bool overrideExisting)
		{
			Check();
			UserRecord user = SessionUser(session);
			TournamentRecord t = m_data.Tournaments.Find(x => x.Id == tournamentId);
			if (t == null)
				return new TournamentStartReply { Code = "TOURNAMENT_NOT_FOUND", TournamentId = tournamentId };
			if (t.EndDate <= Now)
				return new TournamentStartReply { Code = "TOURNAMENT_IS_OVER", TournamentId = tournamentId };
			TournamentSession active = m_data.TournamentSessions.Find(s => s.UserId == user.UserId && !s.Replaced && s.CastsLeft > 0 &&
				m_data.Tournaments.Exists(x => x.Id == s.TournamentId && x.EndDate > Now));
			if (active != null && !overrideExisting)
				return new TournamentStartReply { Code = "ACTIVE_SESSION_FOUND", TournamentId = active.TournamentId, SessionId = active.Id, StartTime = active.StartTime, CastsLeft = active.CastsLeft };
			if (active != null)
				active.Replaced = true;
			// one standing per player and tournament: a new start replaces the earlier one
			m_data.TournamentSessions.FindAll(s => s.UserId == user.UserId && s.TournamentId == t.Id).ForEach(s => s.Replaced = true);
			TournamentSession started = new TournamentSession { Id = NewId("gts."), TournamentId = t.Id, UserId = user.UserId, UserName = userName, StartTime = Now, CastsLeft = t.Casts };
			m_data.TournamentSessions.Add(started);
			Save();
			return new TournamentStartReply { Code = "OK", TournamentId = t.Id, SessionId = started.Id, StartTime = started.StartTime, CastsLeft = started.CastsLeft };
		}

		/// <summary>
		/// Issues the fish of one cast as the game draws one: a species of the tournament's water by
		/// its chance, a Weibull weight within the species' bounds, a strength of half to all the
		/// weight; the cast is used up.
		/// </summary>
		public FishReply IssueFish(string session, string sessionId, string rodId, string reelId, string baitId, string fishFoodId)
		{
			Check();
			UserRecord user = SessionUser(session);
			TournamentSession gts = m_data.TournamentSessions.Find(s => s.Id == sessionId && s.UserId == user.UserId);
			if (gts == null)
				return new FishReply { Code = "SESSION_NOT_FOUND" };
			TournamentRecord t = m_data.Tournaments.Find(x => x.Id == gts.TournamentId);
			if (gts.Replaced || gts.CastsLeft <= 0 || t.EndDate <= Now || t.Fishes.Count == 0)
				return new FishReply { Code = "SESSION_IS_OVER", CastsLeft = gts.CastsLeft };
			float roll = (float)m_random.NextDouble() * t.Fishes.Sum(f => f.Chance);
			FishChance chance = t.Fishes.Last();
			foreach (FishChance f in t.Fishes)
			{
				if (roll < f.Chance) { chance = f; break; }
				roll -= f.Chance;
			}
			double u = m_random.NextDouble() * 0.9999;
			float weight = chance.Scale * (float)Math.Pow(-Math.Log(1.0 - u), 1.0 / Math.Max(chance.Shape, 0.01f));
			weight = Math.Min(Math.Max(weight, chance.MinWeight), chance.MaxWeight);
			gts.Pending = new IssuedFish { Number = NewId("fish."), Species = chance.Species, Weight = weight, Strength = weight * (0.5f + 0.5f * (float)m_random.NextDouble()) };
			gts.CastsLeft--;
			Save();
			return new FishReply { Code = "OK", FishNumber = gts.Pending.Number, Species = gts.Pending.Species, Weight = weight, Strength = gts.Pending.Strength, CastsLeft = gts.CastsLeft };
		}

		/// <summary>
		/// The player landed the fish last issued to the session: it goes to the session's bag.
		/// </summary>
		public string CatchFish(string session, string sessionId, string fishNumber)
		{
			Check();
			UserRecord user = SessionUser(session);
			TournamentSession gts = m_data.TournamentSessions.Find(s => s.Id == sessionId && s.UserId == user.UserId);
			if (gts == null)
				return "SESSION_NOT_FOUND";
			TournamentRecord t = m_data.Tournaments.Find(x => x.Id == gts.TournamentId);
			if (gts.Replaced || t.EndDate <= Now || gts.Pending == null || gts.Pending.Number != fishNumber)
				return "SESSION_IS_OVER";
			gts.Caught.Add(gts.Pending);
			gts.Pending = null;
			Save();
			return "OK";
		}

		/// <summary>
		/// The tournament's rule: the sum of the heaviest WinAmount fish (all when 0) of WinFish
		/// (any species when null).
		/// </summary>
		public static float Points(TournamentRecord t, TournamentSession s)
		{
			IEnumerable<float> weights = s.Caught.Where(f => t.WinFish == null || f.Species == t.WinFish).Select(f => f.Weight).OrderByDescending(w => w);
			if (t.WinAmount > 0)
				weights = weights.Take(t.WinAmount);
			return weights.Sum();
		}

		/// <summary>
		/// Ends the tournaments whose time is over: ranks their players and posts each one the result.
		/// </summary>
		private void CloseFinishedTournaments()
		{
			foreach (TournamentRecord t in m_data.Tournaments.Where(x => !x.ResultsPosted && x.EndDate <= Now).ToList())
			{
				t.ResultsPosted = true;
				List<TournamentSession> ranked = Ranked(t);
				for (int place = 0; place < ranked.Count; place++)
					Post(null, ranked[place].UserId, TournamentResultEventType, new JObject { { "tournament", TournamentJson(t) }, { "place", place } });
				Save();
			}
		}

		private List<TournamentSession> Ranked(TournamentRecord t)
		{
			return m_data.TournamentSessions.Where(s => s.TournamentId == t.Id && !s.Replaced).OrderByDescending(s => Points(t, s)).ThenBy(s => s.StartTime).ToList();
		}

		private JObject TournamentJson(TournamentRecord t)
		{
			return new JObject {
				{ "id", t.Id }, { "name", t.Name }, { "location", t.Location }, { "end_date", t.EndDate.ToString(TimeFormat, CultureInfo.InvariantCulture) },
				{ "coins_fee", t.CoinsFee }, { "shiners_fee", t.ShinersFee }, { "casts", t.Casts }, { "win_fish", t.WinFish }, { "win_fish_amount", t.WinAmount },
				{ "more_info_url", t.MoreInfoUrl }, { "prizes", new JArray(t.Prizes.Select(p => new JObject { { "coins", p.Coins }, { "money", p.Money } })) },
				{ "top_sessions", new JArray(Ranked(t).Take(10).Select(s => new JObject { { "user_id", s.UserId }, { "user_name", s.UserName }, { "points", Points(t, s) } })) } };
		}
		#endregion

		#region Internals
		/// <summary>
		/// A settings file changed during the run (say, the server comes back) is read again.
		/// </summary>
		private void Check()
		{
			if (m_settingsPath != null && File.Exists(m_settingsPath) && File.GetLastWriteTimeUtc(m_settingsPath) != m_settingsStamp)
			{
				m_settingsStamp = File.GetLastWriteTimeUtc(m_settingsPath);
				Settings = ServerSettings.Load(m_settingsPath);
			}
			if (!Settings.Reachable)
				throw new ServerException(ServerErrors.Unreachable, "the server can not be reached");
			foreach (JObject evnt in Settings.PostEvents)
			{
				string key = evnt.ToString(Formatting.None);
				if (m_data.PostedSettingsEvents.Contains(key))
					continue;
				m_data.PostedSettingsEvents.Add(key);
				Post(null, (string)evnt["to_user"], (int)evnt["type"], evnt["params"] as JObject ?? new JObject());
			}
			CloseFinishedTournaments();
		}

		private void Save()
		{
			if (m_path != null)
				File.WriteAllText(m_path, JsonConvert.SerializeObject(m_data, Formatting.Indented));
		}

		private string NewId(string prefix)
		{
			return prefix + (m_data.NextId++);
		}

		private UserRecord FindUser(string userId)
		{
			UserRecord user;
			return userId != null && m_data.Users.TryGetValue(userId, out user) ? user : null;
		}

		private UserRecord CreateUser(string userId, string deviceId)
		{
			UserRecord user = new UserRecord { UserId = userId, DeviceId = deviceId, Created = Now };
			m_data.Users[userId] = user;
			return user;
		}

		private UserRecord SessionUser(string session)
		{
			string userId;
			if (session == null || !m_data.Sessions.TryGetValue(session, out userId) || FindUser(userId) == null)
				throw new ServerException(ServerErrors.SessionExpired, "no such session");
			return FindUser(userId);
		}

		private void MoveProfile(UserRecord guest, UserRecord user)
		{
			user.Profile = guest.Profile;
			user.ProfileVersion = guest.ProfileVersion;
			user.Revision++;
			guest.UpgradedTo = user.UserId;
		}

		/// <summary>
		/// A new session; the login event it posts tells the user's other devices that they are
		/// logged out.
		/// </summary>
		private LoginReply StartSession(UserRecord user, string deviceId, bool upgraded)
		{
			string session = Guid.NewGuid().ToString("N");
			m_data.Sessions[session] = user.UserId;
			user.DeviceId = deviceId ?? user.DeviceId;
			Post(null, user.UserId, LoginEventType, new JObject { { "device_id", deviceId } });
			Save();
			return new LoginReply { UserId = user.UserId, Session = session, Profile = user.Profile, ProfileVersion = user.ProfileVersion,
				Revision = user.Revision, GuestUpgraded = upgraded, Events = OpenEvents(user.UserId) };
		}

		private string Post(string from, string toUser, int type, JObject parameters)
		{
			DateTime time = Now;
			if (time <= m_lastEventTime)
				time = m_lastEventTime.AddMilliseconds(1);
			m_lastEventTime = time;
			EventRecord evnt = new EventRecord { Id = NewId("ev."), Type = type, FromUser = from, ToUser = toUser, Time = time, Params = parameters };
			m_data.Events.Add(evnt);
			Save();
			return evnt.Id;
		}

		private List<JObject> OpenEvents(string userId)
		{
			return m_data.Events.Where(e => e.ToUser == userId && !e.Closed).OrderBy(e => e.Time).Select(EventJson).ToList();
		}

		private void CloseEvents(string userId, IEnumerable<string> ids)
		{
			foreach (string id in ids)
			{
				EventRecord evnt = m_data.Events.Find(e => e.Id == id && e.ToUser == userId);
				if (evnt != null)
					evnt.Closed = true;
			}
			m_data.Events.RemoveAll(e => e.Closed && e.Time < Now.AddDays(-7));
		}

		private static JObject EventJson(EventRecord e)
		{
			return new JObject { { "id", e.Id }, { "type", e.Type }, { "from_user", e.FromUser }, { "to_user", e.ToUser },
				{ "time", e.Time.ToString(TimeFormat, CultureInfo.InvariantCulture) }, { "params", e.Params } };
		}

		/// <summary>
		/// The value of the first property of this name, nearest the top of the document.
		/// </summary>
		private static JToken FindValue(JObject json, string name)
		{
			Queue<JToken> queue = new Queue<JToken>();
			queue.Enqueue(json);
			while (queue.Count > 0)
			{
				JToken token = queue.Dequeue();
				JObject obj = token as JObject;
				if (obj != null && obj[name] != null && obj[name].Type != JTokenType.Object && obj[name].Type != JTokenType.Array)
					return obj[name];
				foreach (JToken child in token.Children())
					queue.Enqueue(child is JProperty ? ((JProperty)child).Value : child);
			}
			return null;
		}
		#endregion
	}
}
