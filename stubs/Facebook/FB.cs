// Stands in for the Facebook SDK: a sign-in service whose users, friends and answers come from facebook.json beside
// the program; the app requests sent are kept in memory and in a JSON file so the addressee sees them later.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod { GET, POST, DELETE }

	/// <summary>What the SDK answers: the error, or the text of the answer (JSON).</summary>
	public class FBResult
	{
		public FBResult(string text, string error) { Text = text; Error = error; }
		public string Text { get; private set; }
		public string Error { get; private set; }
	}

	public static class FB
	{
		static JObject s_settings;
		static JObject s_state;
		static bool s_initialized;
		static string s_loggedInUser;
		static string s_userOverride;
		static string s_appId;

		/// <summary>The settings file; a test may point it elsewhere before the first call.</summary>
		public static string SettingsPath = Path.Combine(AppContext.BaseDirectory, "Facebook", "facebook.json");
		/// <summary>Where the app requests sent are kept between runs; setting it reads them again from there.</summary>
		public static string StatePath
		{
			get { return s_statePath; }
			set { s_statePath = value; s_state = null; }
		}
		static string s_statePath = Path.Combine(Environment.CurrentDirectory, "facebook-state.json");

		public static bool IsInitialized { get { return s_initialized; } }
		public static bool IsLoggedIn { get { return s_loggedInUser != null; } }
		public static string UserId { get { return s_loggedInUser ?? ""; } }
		public static string AccessToken { get { return s_loggedInUser == null ? "" : "token-" + s_loggedInUser; } }
		public static DateTime AccessTokenExpiresAt { get { return s_loggedInUser == null ? DateTime.MinValue : DateTime.Now.AddDays(60); } }

		/// <summary>The settings, read once; a test may change them (e.g. "loginCancelled").</summary>
		public static JObject Settings
		{
			get
			{
				if (s_settings == null) s_settings = JObject.Parse(File.ReadAllText(SettingsPath));
				return s_settings;
			}
		}

		/// <summary>Signs in as another user of the settings from now on (a second player on this machine).</summary>
		public static void SetUser(string userId)
		{
			s_userOverride = userId;
			if (s_loggedInUser != null) s_loggedInUser = userId;
		}

		public static void Init(Action onInitComplete, string appId)
		{
			s_initialized = true;
			s_appId = appId;
			Console.WriteLine("[facebook] init " + appId);
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>Logs the settings' current user in, or answers a cancel (no error, no session) when the settings say so.</summary>
		public static void Login(string scope, FacebookDelegate callback)
		{
			if (!s_initialized) { callback(new FBResult(null, "Facebook is not initialized")); return; }
			if ((bool?)Settings["loginCancelled"] == true)
			{
				Console.WriteLine("[facebook] login cancelled");
				callback(new FBResult("{\"cancelled\":true}", null));
				return;
			}
			string id = s_userOverride ?? Environment.GetEnvironmentVariable("FB_STANDIN_USER") ?? (string)Settings["currentUser"];
			if (User(id) == null) { callback(new FBResult(null, "Unknown user " + id)); return; }
			s_loggedInUser = id;
			Console.WriteLine("[facebook] logged in as " + id + " (" + (string)User(id)["name"] + ")");
			callback(new FBResult(new JObject { ["user_id"] = id, ["access_token"] = AccessToken }.ToString(Formatting.None), null));
		}

		public static void Logout()
		{
			Console.WriteLine("[facebook] logged out");
			s_loggedInUser = null;
		}

		/// <summary>The request dialog: sends the request to the given friends, else to the first friend not excluded.</summary>
		public static void AppRequest(string message, string[] to, string filters, string[] excludeIds, int? maxRecipients, string data, string title, FacebookDelegate callback)
		{
			if (!IsLoggedIn) { callback(new FBResult(null, "User is not logged in")); return; }
			if ((bool?)Settings["dialogsCancelled"] == true) { callback(new FBResult("{\"cancelled\":true}", null)); return; }
			string[] recipients = to != null && to.Length > 0 ? to
				: Friends(s_loggedInUser).Select(f => (string)f["id"]).Where(id => excludeIds == null || !excludeIds.Contains(id)).Take(1).ToArray();
			if (recipients.Length == 0) { callback(new FBResult("{\"cancelled\":true}", null)); return; }
			string requestId = "req" + NextId();
			foreach (string recipient in recipients)
			{
				Requests().Add(new JObject { ["id"] = requestId + "_" + recipient, ["request"] = requestId, ["to"] = recipient,
					["from"] = new JObject { ["id"] = s_loggedInUser, ["name"] = User(s_loggedInUser)["name"] },
					["application"] = new JObject { ["id"] = s_appId }, ["message"] = message, ["data"] = data,
					["created_time"] = DateTime.UtcNow.ToString("o") });
			}
			SaveRequests();
			Console.WriteLine("[facebook] app request " + requestId + " to " + string.Join(",", recipients) + ": " + message);
			callback(new FBResult(new JObject { ["request"] = requestId, ["to"] = new JArray(recipients) }.ToString(Formatting.None), null));
		}

		/// <summary>The feed dialog: the post is made at once with an id, unless the settings cancel dialogs.</summary>
		public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
			string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
		{
			if (!IsLoggedIn) { callback(new FBResult(null, "User is not logged in")); return; }
			if ((bool?)Settings["dialogsCancelled"] == true) { callback(new FBResult("{\"cancelled\":true}", null)); return; }
			string postId = s_loggedInUser + "_" + NextId();
			Console.WriteLine("[facebook] feed post " + postId + ": " + linkName + " / " + linkCaption + " - " + linkDescription);
			callback(new FBResult(new JObject { ["post_id"] = postId }.ToString(Formatting.None), null));
		}

		/// <summary>Graph calls: "me" or a user id (its fields), "me/friends", "me/apprequests"; a DELETE of a request id removes it.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate callback)
		{
			if (!IsLoggedIn) { callback(new FBResult(null, "{\"error\":{\"code\":190,\"message\":\"No session\"}}")); return; }
			string path = query.Split('?')[0].Trim('/');
			string args = query.Contains("?") ? query.Substring(query.IndexOf('?') + 1) : "";
			if (method == HttpMethod.DELETE) { DeleteRequest(path); callback(new FBResult("true", null)); return; }
			string[] parts = path.Split('/');
			string who = parts[0] == "me" ? s_loggedInUser : parts[0];
			JObject user = User(who);
			if (user == null) { callback(new FBResult(null, "{\"error\":{\"code\":803,\"message\":\"Unknown object " + parts[0] + "\"}}")); return; }
			JToken answer;
			if (parts.Length > 1 && parts[1] == "friends") answer = new JObject { ["data"] = new JArray(Friends(who).Select(f => new JObject { ["id"] = f["id"], ["name"] = f["name"] })) };
			else if (parts.Length > 1 && parts[1] == "apprequests") answer = new JObject { ["data"] = new JArray(Requests().Where(r => (string)r["to"] == who)) };
			else answer = Fields(user, args);
			callback(new FBResult(answer.ToString(Formatting.None), null));
		}

		/// <summary>Removes an app request (by its full id or its request id), as the game's web script does.</summary>
		public static bool DeleteRequest(string id)
		{
			List<JToken> gone = Requests().Where(r => (string)r["id"] == id || (string)r["request"] == id).ToList();
			foreach (JToken r in gone) r.Remove();
			if (gone.Count > 0) SaveRequests();
			return gone.Count > 0;
		}

		static JObject Fields(JObject user, string args)
		{
			string fields = args.Split('&').Where(a => a.StartsWith("fields=")).Select(a => Uri.UnescapeDataString(a.Substring(7))).FirstOrDefault();
			JObject result = new JObject();
			foreach (JProperty p in user.Properties())
				if (p.Name != "friends" && (string.IsNullOrEmpty(fields) || p.Name == "id" || fields.Split(',').Contains(p.Name))) result[p.Name] = p.Value.DeepClone();
			return result;
		}

		static JObject User(string id)
		{
			return Settings["users"].OfType<JObject>().FirstOrDefault(u => (string)u["id"] == id);
		}

		static IEnumerable<JObject> Friends(string id)
		{
			JObject user = User(id);
			return user == null ? Enumerable.Empty<JObject>() : user["friends"].Select(f => User((string)f)).Where(f => f != null);
		}

		static JObject State()
		{
			if (s_state == null) s_state = File.Exists(StatePath) ? JObject.Parse(File.ReadAllText(StatePath)) : new JObject { ["next"] = 1, ["requests"] = new JArray() };
			return s_state;
		}

		static JArray Requests() { return (JArray)State()["requests"]; }

		static long NextId()
		{
			long id = (long)State()["next"];
			State()["next"] = id + 1;
			SaveRequests();
			return id;
		}

		static void SaveRequests()
		{
			File.WriteAllText(StatePath, State().ToString());
		}
	}
}
