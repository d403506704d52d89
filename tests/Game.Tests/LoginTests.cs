/*
 * Integration tests drive a GameRun with input scripts of clicks, frame counts and keys, then
 * check the loaded scene, the session state, the local profile and what the in-process game server
 * has stored. Each test starts a run with GameRun.Start and then feeds it more input or restarts
 * it with Again. User and Session are singletons and are read again at each access. Server.Shared,
 * PlayerPrefs and Facebook.FB.Settings also persist between steps, so a test that changes a shared
 * flag puts it back in a finally block. SignOut and WriteSettings are steps that several tests
 * share.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>Login, session, profile and the game server.</summary>
	public class LoginTests
	{
		/// <summary>
		/// Input script for a guest login from the first screen; the tests read the profile right
		/// after it, so the 30 frames must be enough for the login to finish.
		/// </summary>
		private const string Guest = "click guestButton\nframes 30";

		/// <summary>Closes the start popups and signs out from the main menu, then goes on with that input.</summary>
		private static void SignOut(GameRun run, string then = "")
		{
			// Frames pass before ClosePopups runs; then is appended to the same script after the
			// sign-out click and its 10 frames, so a caller's login click lands on the Login
			// screen that sign-out leaves.
			run.Input("frames 20");
			run.ClosePopups();
			run.Input("click toolsMainMenuButton\nclick mainSignButton\nframes 10\n" + then);
		}

		/// <summary>
		/// Nothing is cached here: each access asks UserProfileManager or UserSessionManager again,
		/// so the value read after Again comes from the current run.
		/// </summary>
		private static UPUser User { get { return UserProfileManager.GetInstance().GetProfile(); } }
		private static UserSessionManager Session { get { return UserSessionManager.GetInstance(); } }

		/// <summary>
		/// File.WriteAllText replaces the whole file, so any key not written again is gone; every
		/// caller follows it with Again before checking the effect.
		/// </summary>
		private static void WriteSettings(GameRun run, string json)
		{
			File.WriteAllText(Path.Combine(run.Folder, "gameserver-settings.json"), json);
		}

		[Fact]
		public void GuestLoginGoesFishingAndSecondStartLogsInAgain()
		{
			GameRun run = GameRun.Start(Guest);
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			Assert.Equal(UserSessionManager.AuthorizationState.Guest, Session.AuthState);
			string id = User.UserId;
			Assert.StartsWith("guest_", id);
			// The server's stored copy of a new guest starts at level 1.
			Assert.Equal(1, (int)run.StoredProfile(id)["level"]);

			// A second start on the same device is expected to log in the same guest id without
			// any clicks.
			run.Again("frames 20");
			Assert.Equal(id, User.UserId);
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			// this session's login event stays open, the older one is closed
			Assert.Single(run.Stored().Events.Where(e => e.ToUser == id && e.Type == Server.LoginEventType && !e.Closed));
			// One login event is stored per start, so two starts give two events.
			Assert.Equal(2, run.Stored().Events.Count(e => e.ToUser == id && e.Type == Server.LoginEventType));
		}

		[Fact]
		public void FacebookLoginTakesOverTheDevicesGuestWithBonus()
		{
			GameRun run = GameRun.Start(Guest);
			// The guest session is signed out first, so the Facebook login meets the guest this
			// device already has.
			SignOut(run, "click facebookButton\nframes 30");
			Assert.Equal(UserSessionManager.AuthorizationState.FBAuthorized, Session.AuthState);
			Assert.Equal("fb_100001", User.UserId);
			// START_MONEY plus the 10 the takeover adds.
			Assert.Equal(UPProfile.START_MONEY + 10, User.Profile.Money);
			// Single also checks that the server holds exactly one guest, and that guest's record
			// now points to the Facebook id.
			Assert.Equal("fb_100001", run.Stored().Users.Values.Single(u => u.UserId.StartsWith("guest_")).UpgradedTo);
			// the Facebook demographics are filled in and saved
			Assert.Equal(UPProfile.GenderType.Female, User.Profile.Gender);
			Assert.Equal("Canada", User.Profile.Country);
			Assert.Equal(new DateTime(1990, 5, 14), User.Profile.Birthday);
			// The country is checked in the server's copy as well, which shows the demographics
			// were saved.
			Assert.Equal("Canada", (string)run.StoredProfile("fb_100001")["country"]);
		}

		[Fact]
		public void SignOutEndsTheSessionAndTheNextStartShowsLogin()
		{
			GameRun run = GameRun.Start(Guest);
			SignOut(run);
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.Equal(UserSessionManager.AuthorizationState.NotAuthorized, Session.AuthState);
			Assert.Contains("guestButton", run.Screen());
			// Session values are user ids, and none of them is a guest id any more.
			Assert.Empty(run.Stored().Sessions.Values.Where(u => u.StartsWith("guest_")));
			run.Again();
			// No automatic login follows a sign-out, so the next start waits on the Login screen
			// again.
			Assert.Contains("guestButton", run.Screen());
			// F8 on the login screen wipes the phone's prefs
			Assert.True(PlayerPrefs.HasKey("lac.device_id"));
			run.Input("key F8");
			Assert.False(PlayerPrefs.HasKey("lac.device_id"));
		}

		[Fact]
		public void FacebookLoginWithoutGuestCancelAndForcedLink()
		{
			// A first start that goes straight to Facebook, so no guest exists to take over.
			GameRun run = GameRun.Start("click facebookButton\nframes 30");
			Assert.Equal("fb_100001", User.UserId);
			// No takeover means no bonus: money stays at START_MONEY.
			Assert.Equal(UPProfile.START_MONEY, User.Profile.Money);
			Assert.DoesNotContain(run.Stored().Users.Keys, id => id.StartsWith("guest_"));

			Facebook.FB.Logout();
			// From here the fake Facebook login reports a cancel; the finally block clears the
			// flag because FB.Settings lives beyond this test.
			Facebook.FB.Settings["loginCancelled"] = true;
			try
			{
				run = GameRun.Start("click facebookButton\nframes 10");
				Assert.Equal("Login", Application.loadedLevelName);
				Assert.Contains("guestButton", run.Screen());
				// A plain cancelled login stays on the Login screen and shows no warning.
				Assert.DoesNotContain("warningButton", run.Screen());
				// a friend's request link forces the Facebook login; cancelled, it asks again or goes back
				run.StartUrl = "http://x/?notif_t=app_request&app_request_type=user_to_user";
				// Again starts with StartUrl set, so the request link forces the Facebook login.
				run.Again();
				Assert.Contains(ZennoNix.Localization.Translate("IDS_NEED_FB_LOGIN_FOR_FRIENDSHIP"), run.Screen());
				run.Input("click warningButton2");
				Assert.Contains("guestButton", run.Screen());
				// StartUrl is still set, so this start asks again; once the cancel flag is
				// cleared, warningButton1 retries and succeeds.
				run.Again();
				Facebook.FB.Settings["loginCancelled"] = false;
				run.Input("click warningButton1\nframes 20");
				Assert.Equal("fb_100001", User.UserId);
			}
			finally
			{
				Facebook.FB.Settings["loginCancelled"] = false;
			}
		}

		[Fact]
		public void ResetLinkGivesAFreshProfile()
		{
			GameRun run = GameRun.Start("click facebookButton\nframes 30");
			// The coins change is saved to the server within the 5 frames that follow.
			UserProfileManager.GetInstance().Resource.ChangeCoins(-100);
			run.Input("frames 5");
			Assert.Equal(GameRun.FirstDayCoins - 100, (int)run.StoredProfile("fb_100001")["coins"]);
			run.StartUrl = "http://x/?reset_profile=true";
			// The reset link removes the device id, so the next start shows the Login screen with
			// no session.
			run.Again();
			Assert.False(PlayerPrefs.HasKey("lac.device_id"));
			Assert.Contains("facebookButton", run.Screen());
			run.Input("click facebookButton\nframes 30");
			Assert.Equal("fb_100001", User.UserId);
			// The profile is new: coins are back at FirstDayCoins both locally and on the server,
			// and the earlier -100 is gone.
			Assert.Equal(GameRun.FirstDayCoins, User.Profile.Coins);
			Assert.Equal(GameRun.FirstDayCoins, (int)run.StoredProfile("fb_100001")["coins"]);
		}

		[Fact]
		public void OutdatedClientOffersTheStoreAndQuits()
		{
			GameRun run = GameRun.Start();
			// A minimum version above the client's own fails the gate.
			WriteSettings(run, "{\"MinClientVersion\":\"1.5.0\"}");
			run.Again("click infoContinueButton");
			Assert.Contains("Update needed", run.Screen());
			// The store link is opened, but the quit request waits for the close button.
			Assert.Contains("OpenURL market://", run.Output);
			Assert.False(Engine.QuitRequested);
			run.Input("click infoCloseButton");
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void VersionGateComparesPartByPartAndTheProtocol()
		{
			GameRun run = GameRun.Start();
			// Each case is minimum client version, minimum protocol version and whether login is
			// reached. 1.4.0 passes and 1.4.1 fails, so the client is 1.4.0 in its first three
			// parts. 1.10.0 fails because 10 is compared as a number above 4; a plain string
			// comparison would put it below 1.4. Protocol 3 passes and 4 fails.
			foreach (var c in new[] { Tuple.Create("1.4.0", "3", true), Tuple.Create("1.3.9", "1", true), Tuple.Create("0.9.9", "3", true),
				Tuple.Create("1.4.1", "3", false), Tuple.Create("1.10.0", "1", false), Tuple.Create("2.0.0", "1", false), Tuple.Create("1.0.0", "4", false) })
			{
				WriteSettings(run, "{\"MinClientVersion\":\"" + c.Item1 + "\",\"MinProtocolVersion\":\"" + c.Item2 + "\"}");
				run.Again();
				// The screen shows guestButton only when the gate passes; on failure the message
				// names the pair that broke.
				Assert.True(c.Item3 == run.Screen().Contains("guestButton"), c.Item1 + "/" + c.Item2);
			}
		}

		[Fact]
		public void LostServerDuringLoginRetriesThreeTimesThenAsks()
		{
			GameRun run = GameRun.Start();
			WriteSettings(run, "{\"Reachable\":false}");
			run.Again("frames 20");
			// Four lost-connection lines: the first try plus three retries, and only then the
			// warning.
			Assert.Equal(4, run.Output.Split('\n').Count(l => l.Contains("GetServerVersion: lost connection")));
			Assert.Contains(ZennoNix.Localization.Translate("IDS_LOST_CONNECTION"), run.Screen());
			run.Input("click warningButton1\nframes 5");
			// Retrying while the server is still unreachable brings the same warning back.
			Assert.Contains(ZennoNix.Localization.Translate("IDS_LOST_CONNECTION"), run.Screen());
			// Settings is changed on the live server object, not in the file, so the next retry
			// succeeds without a restart.
			Server.Shared.Settings.Reachable = true;
			run.Input("click warningButton1\nframes 5");
			Assert.Contains("guestButton", run.Screen());
			Assert.DoesNotContain("warningButton", run.Screen());
		}
		[Fact]
		public void GuestUpgradesToFacebookFromTheLevelUpShare()
		{
			GameRun run = GameRun.Start(Guest);
			string guest = User.UserId;
			// The two experience gains are split by a restart; the second one raises the level-up
			// popup that has the share button.
			UserProfileManager.GetInstance().Resource.AddExperience(200);
			run.Again("frames 30");
			UserProfileManager.GetInstance().Resource.AddExperience(400);
			run.Input("frames 5\nclick levelupShareButton");
			// Sharing as a guest first asks for a Facebook login.
			Assert.Contains(ZennoNix.Localization.Translate("IDS_FB_FORCE_LOGIN_SCREEN_TITLE"), run.Screen());
			// Money is read after the level-ups, so the +10 below is the upgrade bonus alone.
			int money = User.Profile.Money;
			run.Input("click infoContinueButton\nframes 10");
			Assert.Equal(UserSessionManager.AuthorizationState.FBAuthorized, Session.AuthState);
			Assert.Equal("fb_100001", User.UserId);
			Assert.Equal(money + 10, User.Profile.Money);
			// The guest's level is carried over to the Facebook profile on the server.
			Assert.Equal(User.Profile.Level, (int)run.StoredProfile("fb_100001")["level"]);
			Assert.Equal("fb_100001", run.Stored().Users[guest].UpgradedTo);
			Assert.DoesNotContain("infoContinueButton", run.Screen());
		}

		[Fact]
		public void ProfileChangeIsSavedAndANewerLocalBackupWinsAtNextLogin()
		{
			GameRun run = GameRun.Start(Guest);
			string id = User.UserId;
			// One change goes both to the server and to the local backup.
			UserProfileManager.GetInstance().Resource.ChangeCoins(50);
			run.Input("frames 5");
			Assert.Equal(GameRun.FirstDayCoins + 50, (int)run.StoredProfile(id)["coins"]);
			Assert.Equal(GameRun.FirstDayCoins + 50, (int)JObject.Parse(ProfileBackuper.GetSharedInstance().LoadProfileBackup(id).profile)["coins"]);

			// With the server unreachable, the next +25 reaches only the backup; the server stays
			// at +50.
			Server.Shared.Settings.Reachable = false;
			UserProfileManager.GetInstance().Resource.ChangeCoins(25);
			run.Input("frames 5");
			Assert.Equal(GameRun.FirstDayCoins + 50, (int)run.StoredProfile(id)["coins"]);
			// At the next start the newer backup is restored, and the server ends with
			// FirstDayCoins + 75 as well.
			run.Again("frames 20");
			Assert.Contains("restored from the backup", run.Output);
			Assert.Equal(GameRun.FirstDayCoins + 75, User.Profile.Coins);
			Assert.Equal(GameRun.FirstDayCoins + 75, (int)run.StoredProfile(id)["coins"]);
		}

		[Fact]
		public void WhichBackupWinsAndItsEventsToClose()
		{
			GameRun run = GameRun.Start(Guest);
			string id = User.UserId;
			JObject profile = JObject.Parse(ProfileBackuper.GetSharedInstance().LoadProfileBackup(id).profile);
			// One hour old, so older than the server's copy from this run.
			DateTime older = DateTime.UtcNow.AddHours(-1);
			// an older backup loses to the server's copy
			profile["coins"] = 999;
			ProfileBackuper.GetSharedInstance().SaveProfileBackup(id, profile.ToString(), older, null);
			run.Again("frames 10");
			// The backup's 999 coins are ignored and the server's FirstDayCoins is kept.
			Assert.Equal(GameRun.FirstDayCoins, User.Profile.Coins);
			// an unreadable backup is dropped
			ProfileBackuper.GetSharedInstance().SaveProfileBackup(id, "{broken", older, null);
			run.Again("frames 10");
			Assert.Contains("Not parsable profile backup will be deleted", run.Output);
			Assert.Equal(GameRun.FirstDayCoins, User.Profile.Coins);
			// an older backup wins over a server copy with no progress, and closes the events it kept
			string evnt = Server.Shared.PostServerEvent(id, 8, new JObject { { "message", "hi" }, { "time", "2026-01-01T00:00:00Z" } });
			profile["level"] = 3;
			// The last argument lists the event ids stored with the backup; using the backup
			// closes them.
			ProfileBackuper.GetSharedInstance().SaveProfileBackup(id, profile.ToString(), older, new[] { evnt });
			run.Again("frames 10");
			// Level 3 in the older backup still wins, because the server copy has made no
			// progress.
			Assert.Equal(3, User.Profile.Level);
			Assert.Equal(3, (int)run.StoredProfile(id)["level"]);
			Assert.True(run.Stored().Events.Single(e => e.Id == evnt).Closed);
		}

		[Fact]
		public void PolledEventsReachTheirHandlersAndTheRestAreClosedOrKept()
		{
			GameRun run = GameRun.Start(Guest);
			string id = User.UserId;
			// The same friend payload is posted twice, to check how duplicates are handled.
			JObject friend = new JObject { { "user_id", "standard_friend" }, { "user_name", "Fishing" }, { "request_id", "r1" } };
			string first = Server.Shared.PostServerEvent(id, 2, friend);
			string second = Server.Shared.PostServerEvent(id, 2, friend);
			string tournament = Server.Shared.PostServerEvent(id, 11, new JObject());
			string promo = Server.Shared.PostServerEvent(id, 12, Server.Shared.Settings.Promos[0]);
			string chat = Server.Shared.PostServerEvent(id, 8, new JObject { { "message", "hi" }, { "time", "2026-01-01T00:00:00Z" } });
			string reward = Server.Shared.PostServerEvent(id, 15, new JObject { { "shinersReward", 3 }, { "appName", "Other" }, { "appIconUrl", "http://x/i.png" } });
			run.Input("frames 5");
			// The posted reward is not available yet after these frames; posted events only take
			// effect at a Poll.
			Assert.False(CrossPromotionManager.GetInstance().IsCrossPromotionRewardAvailable());
			run.Poll();
			Assert.Contains("Fishing wants to be your neighbour", run.Screen());
			Assert.True(CrossPromotionManager.GetInstance().IsCrossPromotionRewardAvailable());
			var closed = run.Stored().Events.Where(e => e.Closed).Select(e => e.Id).ToList();
			Assert.Contains(tournament, closed);
			Assert.Contains(promo, closed);
			// Of the two identical friend requests, the first is kept open and shown and the
			// second is closed.
			Assert.Contains(second, closed);
			Assert.DoesNotContain(first, closed);
			// The chat and the reward events stay open.
			Assert.DoesNotContain(chat, closed);
			Assert.DoesNotContain(reward, closed);
		}

		[Fact]
		public void LoginElsewhereEndsThisSessionAtTheNextPoll()
		{
			GameRun run = GameRun.Start(Guest);
			// The same user logs in from another device, which replaces this device's session on
			// the server.
			Server.Shared.AutoLogin(User.UserId, "another-device");
			run.Poll();
			// The loss is found at the Poll: the session drops to NotAuthorized, and
			// warningButton1 then asks the engine to quit.
			Assert.Equal(UserSessionManager.AuthorizationState.NotAuthorized, Session.AuthState);
			Assert.Contains(ZennoNix.Localization.Translate("IDS_SESSION_EXPIRED"), run.Screen());
			run.Input("click warningButton1");
			Assert.True(Engine.QuitRequested);
		}
		[Fact]
		public void GuestLoginAsksFirstWhenThisDeviceKeepsAFacebookProfileAndItsUpgradeReplacesIt()
		{
			string asked = ZennoNix.Localization.Translate("IDS_FB_PROGRESS_EXISTS");
			GameRun run = GameRun.Start("click facebookButton\nframes 30");
			// The device keeps a Facebook profile, so choosing guest asks first.
			SignOut(run, "click guestButton");
			Assert.Contains(asked, run.Screen());
			// warningButton2 declines and goes on as guest.
			run.Input("click warningButton2\nframes 30");
			Assert.Equal(UserSessionManager.AuthorizationState.Guest, Session.AuthState);
			// a level-1 guest: asked again, and Yes goes to Facebook
			SignOut(run, "click guestButton");
			Assert.Contains(asked, run.Screen());
			run.Input("click warningButton1\nframes 30");
			Assert.Equal("fb_100001", User.UserId);
			// a guest past level 1 is not asked
			SignOut(run, "click guestButton\nclick warningButton2\nframes 30");
			// 200 experience takes this guest to level 2, and a guest past level 1 is no longer
			// asked.
			UserProfileManager.GetInstance().Resource.AddExperience(200);
			run.Input("frames 5\nclick levelupCloseButton");
			SignOut(run, "click guestButton\nframes 30");
			Assert.Equal(UserSessionManager.AuthorizationState.Guest, Session.AuthState);
			Assert.Equal(2, User.Profile.Level);
			// this guest's upgrade meets the Facebook profile, which it replaces after two questions
			UserProfileManager.GetInstance().Resource.AddExperience(400);
			// Further experience brings the level-up popup; sharing and continuing starts the
			// upgrade, which finds the existing Facebook profile.
			run.Input("frames 5\nclick levelupShareButton\nclick infoContinueButton");
			Assert.Contains(ZennoNix.Localization.Translate("IDS_FB_PROFILE_REPLACE"), run.Screen());
			run.Input("click warningButton1");
			Assert.Contains(ZennoNix.Localization.Translate("IDS_FB_PROFILE_REPLACE_CONFIRMATION"), run.Screen());
			run.Input("click warningButton2\nframes 10");
			Assert.Equal(UserSessionManager.AuthorizationState.FBAuthorized, Session.AuthState);
			Assert.Equal("fb_100001", User.UserId);
			// The Facebook profile on the server now holds the guest's level 4.
			Assert.Equal(4, (int)run.StoredProfile("fb_100001")["level"]);
		}
			[Fact]
		public void ResourcesChangeRefuseDebtLevelUpRegenerateAndSave()
		{
			GameRun run = GameRun.Start(Guest);
			var resource = UserProfileManager.GetInstance().Resource;
			// One coin more than the player has is refused and changes nothing; the stored coins
			// below show only the -100.
			Assert.False(resource.ChangeCoins(-GameRun.FirstDayCoins - 1));
			Assert.True(resource.ChangeCoins(-100));
			resource.ChangeEnergy(-5);
			// 120 of the 110 that level 1 needs
			Assert.True(resource.AddExperience(120));
			Assert.Equal(2, User.Profile.Level);
			Assert.Equal(10, User.Profile.Experience);
			Assert.Equal(resource.GetMaxEnergy(), (int)User.Profile.Energy.Current);
			resource.ChangeEnergy(-5);
			// Five points are spent and the last energy time is moved 11 minutes back; after the
			// frames max - 3 is expected, so two of the five have come back.
			User.Profile.Energy.LastTime = MainTimer.Now.AddMinutes(-11);
			run.Input("frames 5");
			Assert.Equal(resource.GetMaxEnergy() - 3, (int)User.Profile.Energy.Current);
			JObject stored = run.StoredProfile(User.UserId);
			Assert.Equal(GameRun.FirstDayCoins - 100, (int)stored["coins"]);
			Assert.Equal(2, (int)stored["level"]);
		}

		[Fact]
		public void PurchasedProductIsGivenSavedAndReportedOnce()
		{
			GameRun run = GameRun.Start(Guest);
			int succeeded = 0, failed = 0;
			// Per the asserts, this reward adds 50 to money and 50 to shiners_bought.
			ZennoNix.Catalog.Reward product = new ZennoNix.Catalog.Reward(0, 50);
			UserProfileManager.GetInstance().AddPurchasedProduct(product, "pack", () => succeeded++, () => failed++);
			UserProfileManager.GetInstance().Resource.ChangeCoins(1);
			run.Input("frames 5");
			// After the frames the success callback has run exactly once and the failure callback
			// never.
			Assert.Equal(1, succeeded);
			Assert.Equal(0, failed);
			Assert.Equal(UPProfile.START_MONEY + 50, (int)run.StoredProfile(User.UserId)["money"]);
			Assert.Equal(50, (int)run.StoredProfile(User.UserId)["shiners_bought"]);
			// Removing the product undoes both: money returns to START_MONEY and shiners_bought
			// returns to 0.
			UserProfileManager.GetInstance().RemovePurchasedProduct(product);
			run.Input("frames 5");
			Assert.Equal(UPProfile.START_MONEY, User.Profile.Money);
			Assert.Equal(0, (int)run.StoredProfile(User.UserId)["shiners_bought"]);
		}

		[Fact]
		public void LakeBoughtAndStockedBreedsAndIsSaved()
		{
			GameRun run = GameRun.Start(Guest);
			var lakes = UserProfileManager.GetInstance().Lakes;
			ZennoNix.Catalog.Lake small = ZennoNix.Catalog.CatalogManager.Shared.PlayerSiteManager.GetLake("lake.small");
			// The lake is reused if it is already owned, and bought otherwise.
			UPLake lake = lakes.GetLakeState(small) ?? lakes.BuyLake(small);
			UPFishPopulation perch = lakes.BuyFishToLake(lake, ZennoNix.Catalog.CatalogManager.Shared.FishSpeciesManager.GetFishSpecies("fish.perch"));
			run.Input("frames 5");
			// Lake and fish together cost 100 coins from the first-day amount.
			Assert.Equal(GameRun.FirstDayCoins - 100, User.Profile.Coins);
			Assert.Equal(UPFishPopulation.FP_STATE.Breeding, perch.State);
			Assert.NotNull(lakes.GetTimeToBreed(perch));
			// The stored profile JSON names the stocked species.
			Assert.Contains("fish.perch", run.Stored().Users[User.UserId].Profile);
		}

		[Fact]
		public void QuestCompletedGivesItsRewardAndRecordPlacesPayLess()
		{
			GameRun run = GameRun.Start(Guest);
			var quests = UserProfileManager.GetInstance().Quests;
			UPQuest tea = quests.PutNewQuest(ZennoNix.Catalog.CatalogManager.Shared.QuestsCatalogManager.GetQuest("quest.qBuyTea"));
			// Completion pays 2 money, moves the quest from current to completed, and is saved
			// within the frames.
			quests.CompleteQuest(tea);
			run.Input("frames 5");
			Assert.Equal(UPProfile.START_MONEY + 2, User.Profile.Money);
			Assert.Contains(quests.GetCompletedQuests(), q => q.ID == "quest.qBuyTea");
			Assert.DoesNotContain(quests.GetCurrentQuests(), q => q.ID == "quest.qBuyTea");
			Assert.Equal(UPProfile.START_MONEY + 2, (int)run.StoredProfile(User.UserId)["money"]);

			var prizes = ZennoNix.Catalog.CatalogManager.Shared.BuildingManager.GetBuilding("building.totalWeightCompetition")
				.GetAbility<ZennoNix.Catalog.RecordsUnlock>().Prizes;
			// Indexes 0 to 2 pay 150, 75 and 38 coins; index 3 gets no prize.
			Assert.Equal(150, UserProfileRecordsManager.GetRewardForPlace(prizes, 0, 10).XmlModel.Coins);
			Assert.Equal(75, UserProfileRecordsManager.GetRewardForPlace(prizes, 1, 10).XmlModel.Coins);
			Assert.Equal(38, UserProfileRecordsManager.GetRewardForPlace(prizes, 2, 10).XmlModel.Coins);
			Assert.Null(UserProfileRecordsManager.GetRewardForPlace(prizes, 3, 10));
			// With 0 as the third argument, even the first place gets no reward.
			Assert.Null(UserProfileRecordsManager.GetRewardForPlace(prizes, 0, 0));
		}
			[Fact]
		public void FacebookPlayerSharesALevelAndGraphErrorsComeBack()
		{
			GameRun run = GameRun.Start("click facebookButton\nframes 30");
			UserProfileManager.GetInstance().Resource.AddExperience(200);
			run.Again("frames 30");
			UserProfileManager.GetInstance().Resource.AddExperience(400);
			string shared = run.Input("frames 5\nclick levelupShareButton\nframes 5");
			// The feed post id starts with the player's Facebook id.
			Assert.Contains("[facebook] feed post 100001_", shared);

			GraphRequestError error = null;
			System.Collections.Generic.Dictionary<string, object> fields = null;
			// The asserts right after these calls expect the callbacks to have run before the
			// calls return.
			FBRequestsHelper.instance.RequestProfileFields("100002", new[] { "id", "name" }, f => fields = f, e => error = e);
			Assert.Equal("Boris Reel", fields["name"]);
			FBRequestsHelper.instance.RequestProfileFields("100009", new[] { "id" }, f => fields = null, e => error = e);
			Assert.NotNull(error);
			// The error for 100009 carries 803 in its description.
			Assert.Contains("803", error.ErrorDescription);
			Assert.True(FBRequestsHelper.IsNetworkErrorDescription("Request timed out"));
		}
	}
}
