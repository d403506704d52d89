/*
 * Plays the friends features as several players on one game server and Facebook state folder,
 * switching between them with As, which swaps each player's PlayerPrefs file in and out so every
 * player keeps a phone of their own. Results are read from the screen, the live profile, and the
 * server data and Facebook state files the run writes. Requests, responses and removals travel as
 * server events that the other player's game closes at its next login, so most tests switch
 * players and then check those events. Dispose clears the Facebook user so no later test starts
 * with one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using IxleNor.Common.Defenition;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>Neighbours, requests, visits and the guest's upgrade to Facebook.</summary>
	public class FriendsTests : IDisposable
	{
		/// <summary>
		/// The Facebook ids of the two test players; the game stores them with an "fb_" prefix, as
		/// the asserts show.
		/// </summary>
		private const string Anna = "100001", Boris = "100002";
		private GameRun m_run;
		/// <summary>
		/// The player whose prefs are currently the active file.
		/// </summary>
		private string m_player;

		public void Dispose() { Facebook.FB.SetUser(null); }

		private static UPProfile Profile { get { return UserProfileManager.GetInstance().GetProfile().Profile; } }
		private static UserSessionManager Session { get { return UserSessionManager.GetInstance(); } }
		private static string T(string id, params object[] args) { return Localization.Translate(id, args); }

		/// <summary>
		/// Each player's prefs are parked under a file of their own while another player is active.
		/// </summary>
		private string Phone(string player) { return Path.Combine(m_run.Folder, "PlayerPrefs-" + player + ".json"); }

		/// <summary>Starts the game on this player's own phone (same server): a Facebook login, or the last login again.</summary>
		private void As(string player, string input = "frames 100")
		{
			// True when this player has played before, so the game reuses the saved login.
			bool known = false;
			if (m_run != null)
			{
				string prefs = Path.Combine(m_run.Folder, "PlayerPrefs.json");
				// Parks the outgoing player's prefs under their name, overwriting an older copy.
				if (File.Exists(prefs)) File.Move(prefs, Phone(m_player), true);
				known = File.Exists(Phone(player));
				// The incoming player's saved prefs become the active file, and Reload reads them
				// before the restart.
				if (known) File.Move(Phone(player), prefs);
				PlayerPrefs.Reload();
			}
			m_player = player;
			Facebook.FB.SetUser(player == "guest" ? null : player);
			// A returning player needs no login click; a new one clicks guest or Facebook. For
			// example, As(Anna) twice: the first call clicks facebookButton, the second starts
			// with the frames alone.
			string login = known ? "" : player == "guest" ? "click guestButton\n" : "click facebookButton\n";
			// The first call starts the run and its folder; later calls restart on the same
			// folder.
			if (m_run == null) m_run = GameRun.Start(login + input); else m_run.Again(login + input);
		}

		/// <summary>
		/// Read from the file each time, so it shows what the server has saved by then.
		/// </summary>
		private ServerData Stored { get { return m_run.Stored(); } }

		private EventRecord[] OpenEvents(int type, string to)
		{
			// Only events still open count: closed ones were already handled by the recipient's
			// game.
			return Stored.Events.Where(e => e.Type == type && e.ToUser == to && !e.Closed).ToArray();
		}

		/// <summary>
		/// Parsed from disk on each access.
		/// </summary>
		private JArray FacebookRequests { get { return (JArray)JObject.Parse(File.ReadAllText(Path.Combine(m_run.Folder, "facebook-state.json")))["requests"]; } }

		/// <summary>Anna, at home, invites through the Facebook dialog (which picks Boris, her first friend not yet asked).</summary>
		private void AnnaInvitesBoris()
		{
			As(Anna);
			m_run.ToHome();
			m_run.Input("click addFriendButton");
		}

		/// <summary>Boris accepts Anna's request and closes the new-neighbour screen; Anna starts again and closes hers.</summary>
		private void Neighbours()
		{
			AnnaInvitesBoris();
			As(Boris);
			m_run.Input("click warningButton1\nclick infoContinueButton");
			// Anna starts again so her game reads the acceptance.
			As(Anna);
		}

		[Fact]
		public void InvitedFriendShowsAsPendingInThePanelAndGetsTheRequest()
		{
			As(Anna);
			m_run.ToHome();
			// A cancelled Facebook dialog sends nothing and lets the player go on.
			Facebook.FB.Settings["dialogsCancelled"] = true;
			try { m_run.Input("click addFriendButton"); }
			finally { Facebook.FB.Settings["dialogsCancelled"] = false; }
			// The cancelled dialog stores no request and leaves no loading indicator up.
			Assert.Empty(Profile.FriendRequests.Objects);
			Assert.False(iGUI.iGUILoadingHelper.isActive);
			m_run.Input("click addFriendButton");
			// The panel lists the standard friend and the invited player, the latter as pending.
			Assert.Contains("friend_fb_standard_friend", m_run.Screen());
			Assert.Contains("friend_fb_100002", m_run.Screen());
			Assert.Contains(T("IDS_FRIEND_PENDING"), m_run.Screen());
			UPFriendRequest request = Profile.FriendRequests.Objects.Single();
			Assert.Equal("fb_100002", request.UserId);
			// One request id links the profile, the Facebook request and the server event.
			Assert.Equal(request.RequestId, (string)FacebookRequests.Single()["request"]);
			Assert.Equal(request.RequestId, (string)OpenEvents((int)eEventsType.FriendRequest, "fb_100002").Single().Params["request_id"]);
		}

		[Fact]
		public void AcceptedRequestPaysShinersOnCloseAndTheRequesterGetsTheNeighbour()
		{
			AnnaInvitesBoris();
			As(Boris);
			Assert.Contains(T("IDS_FRIEND_REQUEST", "Anna Fisher"), m_run.Screen());
			int money = Profile.Money;
			// Accepting adds the neighbour at once but pays nothing until the info screen closes.
			m_run.Input("click warningButton1");
			Assert.Equal("fb_100001", Profile.Friends.Objects.Last().UserId);
			Assert.Equal(money, Profile.Money);
			Assert.Contains("Anna Fisher is now your neighbour. You get ", m_run.Screen());
			m_run.Input("click infoContinueButton");
			// The reward lands between 1 and 3 shiners.
			Assert.InRange(Profile.Money - money, 1, 3);
			Assert.Empty(FacebookRequests);  // the Facebook request was deleted through the game's web script

			As(Anna);
			// Anna's next start tells her, adds the neighbour and drops her pending request.
			Assert.Contains("Boris Reel is now your neighbour.", m_run.Screen());
			Assert.Equal("fb_100002", Profile.Friends.Objects.Last().UserId);
			Assert.Empty(Profile.FriendRequests.Objects);
			m_run.ToHome();
			Assert.Contains("\"Boris Reel\"", m_run.Screen());
		}

		[Fact]
		public void RequestOverTheLimitIsDeclinedAndTheRequesterIsTold()
		{
			As(Boris);
			// Forty-nine requests are stored and saved before the invitation arrives, so the next
			// incoming one is declined with the limit alert.
			for (int i = 0; i < 49; i++) UserProfileManager.GetInstance().Friends.AddFriendRequest("r" + i, "9" + i, "X" + i, true);
			UserProfileManager.GetInstance().UpdateProfile();
			AnnaInvitesBoris();
			As(Boris);
			Assert.Contains(T("IDS_FRIENDS_LIMIT", "Anna Fisher"), m_run.Screen());
			m_run.Input("click infoContinueButton");
			Assert.DoesNotContain(Profile.Friends.Objects, f => f.UserId == "fb_100001");
			// The decline goes back as an open response event with accepted set to false.
			Assert.False((bool)OpenEvents((int)eEventsType.FriendResponse, "fb_100001").Single().Params["accepted"]);

			As(Anna);
			// Anna's start shows the decline and drops her pending request.
			Assert.Contains(T("IDS_FRIEND_DECLINED", "Boris Reel"), m_run.Screen());
			Assert.Empty(Profile.FriendRequests.Objects);
			m_run.Input("click infoContinueButton");
			m_run.ToHome();
			Assert.DoesNotContain("friend_fb_100002", m_run.Screen());
		}

		[Fact]
		public void FacebookRequestSentOutsideTheGameIsAnsweredAsAPendingRequest()
		{
			As(Anna);
			// Writes Facebook state with two requests to Boris before he starts: one from Anna
			// through the game's application, one from another user through another application.
			File.WriteAllText(Path.Combine(m_run.Folder, "facebook-state.json"), new JObject { ["next"] = 5, ["requests"] = new JArray(new JObject {
				["id"] = "req4_100002", ["request"] = "req4", ["to"] = Boris, ["from"] = new JObject { ["id"] = Anna, ["name"] = "Anna Fisher" },
				["application"] = new JObject { ["id"] = "000000000000000" } }, new JObject {  // another app's request is not the game's
				["id"] = "req3_100002", ["request"] = "req3", ["to"] = Boris, ["from"] = new JObject { ["id"] = "100003", ["name"] = "Carl Pike" },
				["application"] = new JObject { ["id"] = "42" } }) }.ToString());
			As(Boris);
			Assert.Contains(T("IDS_FRIEND_REQUEST", "Anna Fisher"), m_run.Screen());
			m_run.Input("click warningButton1");
			// Answering turns the outside request into a pending request on Boris's profile and
			// sends an event with its id to Anna.
			Assert.Equal("fb_100001", Profile.FriendRequests.Objects.Single().UserId);
			Assert.Equal("req4", (string)OpenEvents((int)eEventsType.FriendRequest, "fb_100001").Single().Params["request_id"]);
			// The game's request is deleted from Facebook while the other application's request
			// stays.
			Assert.Equal("req3", (string)FacebookRequests.Single()["request"]);
			m_run.Input("frames 30");
			// The other application's sender is never shown.
			Assert.DoesNotContain("Carl Pike", m_run.Screen());
		}

		[Fact]
		public void VisitOpensTheNeighboursSiteInVisitorModeAndReturnsHome()
		{
			As(Anna);
			m_run.ToHome();
			// The show command prints the friend's menu, which offers Visit.
			Assert.Contains("Visit", m_run.Input("click friend_fb_standard_friend\nshow"));
			m_run.Input("click Visit\nframes 30");
			Assert.True(FriendVisitingManager.GetInstance().IsVisiting);
			Assert.Equal("standard_friend", FriendVisitingManager.GetInstance().FriendUser.UserId);
			string screen = m_run.Screen();
			Assert.Contains("visitingHostLabel", screen);
			// Visitor mode hides the move tool; it is back after returning home.
			Assert.DoesNotContain("toolsMoveButton", screen);
			m_run.Input("click toolsReturnButton\nframes 30");
			Assert.False(FriendVisitingManager.GetInstance().IsVisiting);
			Assert.Contains("toolsMoveButton", m_run.Screen());
		}

		[Fact]
		public void RemovedNeighbourIsToldOnHisSide()
		{
			Neighbours();
			m_run.ToHome();
			m_run.Input("click friend_fb_100002\nclick Remove");
			Assert.Contains(T("IDS_FRIEND_REMOVE_QUESTION", "Boris Reel"), m_run.Screen());
			m_run.Input("click warningButton1");
			Assert.DoesNotContain(Profile.Friends.Objects, f => f.UserId == "fb_100002");
			Assert.DoesNotContain("friend_fb_100002", m_run.Screen());
			// The removal leaves one open event for Boris.
			Assert.Single(OpenEvents((int)eEventsType.FriendRemove, "fb_100002"));

			As(Boris);
			Assert.Contains(T("IDS_FRIEND_REMOVED_US", "Anna Fisher"), m_run.Screen());
			m_run.Input("click infoContinueButton");
			Assert.DoesNotContain(Profile.Friends.Objects, f => f.UserId == "fb_100001");
			// Boris's start handles that event and closes it.
			Assert.Empty(OpenEvents((int)eEventsType.FriendRemove, "fb_100002"));
		}

		[Fact]
		public void PendingRequestCanBeResentAndWithdrawn()
		{
			AnnaInvitesBoris();
			m_run.Input("click friend_fb_100002\nclick " + T("IDS_FRIEND_REQUEST_RESEND"));
			// Resending adds a second open request event rather than replacing the first.
			Assert.Equal(2, OpenEvents((int)eEventsType.FriendRequest, "fb_100002").Length);
			m_run.Input("click friend_fb_100002\nclick " + T("IDS_FRIEND_REQUEST_REMOVE"));
			Assert.Contains(T("IDS_FRIEND_REQUEST_REMOVE_QUESTION", "Boris Reel"), m_run.Screen());
			m_run.Input("click warningButton1");
			Assert.Empty(Profile.FriendRequests.Objects);
			Assert.DoesNotContain("friend_fb_100002", m_run.Screen());
			Assert.Single(OpenEvents((int)eEventsType.FriendRequestRemove, "fb_100002"));

			// Boris's game closes both events at login (the Facebook app request itself stays on Facebook).
			As(Boris);
			Assert.Empty(OpenEvents((int)eEventsType.FriendRequest, "fb_100002"));
			Assert.Empty(OpenEvents((int)eEventsType.FriendRequestRemove, "fb_100002"));
		}

		[Fact]
		public void GuestInvitingGetsTheUpgradeToFacebookWithTenShiners()
		{
			As("guest");
			m_run.ToHome();
			int money = Profile.Money;
			// Shown twice before the click: the upgrade still runs once.
			m_run.Input("click addFriendButton\nclick addFriendButton");
			Assert.Contains(T("IDS_FB_FORCE_LOGIN_SCREEN_TITLE"), m_run.Screen());
			m_run.Input("click infoContinueButton");
			Assert.Equal(UserSessionManager.AuthorizationState.FBAuthorized, Session.AuthState);
			Assert.Equal("fb_100001", UserProfileManager.GetInstance().GetProfile().UserId);
			// The guest's game becomes Anna's Facebook login and pays 10 shiners.
			Assert.Equal(money + 10, Profile.Money);
			Assert.Equal("management", Application.loadedLevelName);
			Assert.DoesNotContain(T("IDS_FB_FORCE_LOGIN_SCREEN_TITLE"), m_run.Screen());
		}

		[Fact]
		public void UpgradeOntoAnExistingFacebookGameAsksTwiceThenReplacesIt()
		{
			// Anna's Facebook game exists on the server before the guest starts on separate prefs.
			As(Anna);
			As("guest");
			m_run.ToHome();
			// The 777 extra coins mark whose game survives the upgrade.
			UserProfileManager.GetInstance().Resource.ChangeCoins(777);
			m_run.Input("click addFriendButton\nclick infoContinueButton");
			Assert.Contains(T("IDS_FB_PROFILE_REPLACE"), m_run.Screen());
			m_run.Input("click warningButton1");
			Assert.Contains(T("IDS_FB_PROFILE_REPLACE_CONFIRMATION"), m_run.Screen());
			// Still a guest between the two questions.
			Assert.Equal(UserSessionManager.AuthorizationState.Guest, Session.AuthState);
			m_run.Input("click warningButton2");
			Assert.Equal(UserSessionManager.AuthorizationState.FBAuthorized, Session.AuthState);
			Assert.Equal("fb_100001", UserProfileManager.GetInstance().GetProfile().UserId);
			// The stored Facebook profile now holds the guest's coins, the first day's coins plus
			// 777, so the guest's game replaced it.
			Assert.Equal(GameRun.FirstDayCoins + 777, (int)m_run.StoredProfile("fb_100001")["coins"]);
		}

		[Fact]
		public void UpgradeErrorsKeepTheGuestOrSendHimToLogin()
		{
			As("guest");
			m_run.ToHome();
			// Facebook login cancelled: the dialog stays, nothing changes.
			Facebook.FB.Settings["loginCancelled"] = true;
			try { m_run.Input("click addFriendButton\nclick infoContinueButton"); }
			finally { Facebook.FB.Settings["loginCancelled"] = false; }
			Assert.Equal(UserSessionManager.AuthorizationState.Guest, Session.AuthState);
			Assert.Contains(T("IDS_FB_FORCE_LOGIN_SCREEN_TITLE"), m_run.Screen());
			// Facebook login failed (a user Facebook does not know): the login failure alert.
			Facebook.FB.SetUser("999");
			m_run.Input("click infoContinueButton");
			Facebook.FB.SetUser(null);
			Assert.Contains(T("IDS_FB_AUTH_FAILED"), m_run.Screen());
			Assert.Equal(UserSessionManager.AuthorizationState.Guest, Session.AuthState);
			// The guest's session is gone on the server: re-authorisation fails, an alert, then the login screen.
			ServerData data = Stored;
			// All sessions are dropped from the saved data and the server is restarted from it.
			data.Sessions.Clear();
			File.WriteAllText(Path.Combine(m_run.Folder, "gameserver-data.json"), JsonConvert.SerializeObject(data));
			Server.Restart(Path.Combine(m_run.Folder, "gameserver-data.json"), null);
			m_run.Input("click warningButton1\nclick infoContinueButton");
			Assert.Contains(T("IDS_FB_PROFILE_REPLACE_FAILED"), m_run.Screen());
			m_run.Input("click warningButton1\nframes 20");
			// Closing the alert ends at the login screen, no longer authorized.
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.Equal(UserSessionManager.AuthorizationState.NotAuthorized, Session.AuthState);
		}

		[Fact]
		public void FacebookPlayersFriendLevelIsRefreshedFromTheServerInTurn()
		{
			As(Anna);
			UPFriend ranger = Profile.Friends.Objects.Single();
			Assert.Equal(8, ranger.Level);  // the standard friend's stored profile, asked for under its id
			Assert.Equal(1, PlayerPrefs.GetInt("updated_user_level_index"));
		}

		[Fact]
		public void FacebookBindingPostsTheFeedAsAskedAndAnswersGraphFields()
		{
			As(Anna);
			bool posted = false;
			Dictionary<string, object> me = null;
			TextWriter console = Console.Out;
			StringWriter output = new StringWriter();
			// Console output is captured because the feed dialog's result shows only as printed
			// text.
			Console.SetOut(output);
			try
			{
				FacebookManager.GetInstance().ShowFeedDialog(new Dictionary<string, object> { { "link", "L" }, { "name", "N" }, { "caption", "C" }, { "description", "D" } },
					() => posted = true, null, null);
				FBRequestsHelper.instance.RequestProfileFields("me", new[] { "name" }, new[] { "birthday" }, r => me = r, null);
				// Five host frames let both requests' callbacks run.
				Host.Program.RunFrames(5);
			}
			finally { Console.SetOut(console); }
			// The feed is printed as name, slash, caption, dash, description.
			Assert.Contains(": N / C - D", output.ToString());
			Assert.True(posted);
			Assert.Equal("Anna Fisher", me["name"]);
			Assert.Equal("05/14/1990", me["birthday"]);
			// Only the fields asked for come back.
			Assert.False(me.ContainsKey("gender"));
		}

		[Fact]
		public void NewFriendRewardIsOneToThreeShinersForTheFirstFriendOnly()
		{
			As(Anna);
			Profile.MaxFriendsCount = 1;
			// With MaxFriendsCount at 1 and one friend, 200 draws hit each of 1, 2 and 3 and
			// nothing else.
			int[] first = Enumerable.Range(0, 200).Select(i => FriendsLogicHelper.GetShinersAmountForNewFriend()).ToArray();
			Assert.Equal(new[] { 1, 2, 3 }, first.Distinct().OrderBy(x => x));
			Profile.MaxFriendsCount = 2;  // one friend (the standard one): a second friend is not past the highest count
			Assert.All(Enumerable.Range(0, 50), i => Assert.Equal(0, FriendsLogicHelper.GetShinersAmountForNewFriend()));
			Profile.MaxFriendsCount = 0;
			// At 0, the draws include 0 as well as 1 to 3.
			int[] later = Enumerable.Range(0, 300).Select(i => FriendsLogicHelper.GetShinersAmountForNewFriend()).ToArray();
			Assert.Equal(new[] { 0, 1, 2, 3 }, later.Distinct().OrderBy(x => x));
		}
	}
}
