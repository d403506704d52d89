/*
 * Exercises crash and log reporting, the cheat panel, scheduled notifications, debug culture,
 * screen scaling and scene-bundle loading. Each test drives a GameRun through its text input
 * script, then reads the console output, the on-screen dump or the stored report files. Reports
 * reads uploaded reports, Scheduled pulls a notification time out of the printed calls, and
 * CaptureConsole records what a single action writes. The tests share process-wide state such as
 * the profile singleton, CurrentCulture, the screen resolution and the report server's Down flag,
 * so those that change such state put it back in finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using ZennoNix;
using ZennoNix.Resources.Internal;
using ZennoNix.UserProfile;

namespace Game.Tests
{
	/// <summary>Bug reports, log uploads, tester tools, notifications, culture, device glue, bundles.</summary>
	public class ReportsTests
	{
		/// <summary>
		/// Input script that logs in as guest and runs 100 frames, ending on the fishing location
		/// scene as FishingTripSceneLoadsThroughTheResourceManager asserts.
		/// </summary>
		private const string Trip = "click guestButton\nframes 100";
		/// <summary>
		/// Fetched again on every access, so it follows whichever profile is current after a logout
		/// or a profile load.
		/// </summary>
		private static UPUser User { get { return UserProfileManager.GetInstance().GetProfile(); } }

		private static string[] Reports(GameRun run)
		{
			// Reads every file in the run's LogReports folder. When the folder does not exist yet
			// it returns an empty array, so a test can assert that nothing was uploaded before any
			// report was ever written.
			string folder = Path.Combine(run.Folder, "LogReports");
			return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText).ToArray() : new string[0];
		}

		/// <summary>The time of the notification scheduled with this text, as the device stand-in printed it.</summary>
		private static DateTime Scheduled(string output, string text)
		{
			// Regex.Escape keeps punctuation in the message, such as '!' or '.', from acting as
			// pattern syntax. The group takes the first argument up to its comma, and only the
			// first matching call counts, so callers cut the output down to its latest batch
			// first.
			Match m = Regex.Match(output, @"ScheduleNotification\(([^,]+), " + Regex.Escape(text) + @"\)");
			Assert.True(m.Success, "no notification: " + text);
			// Parsing with the invariant culture keeps this independent of the CurrentCulture that
			// other tests switch. The format has no fractional seconds, so the times compare only
			// to the second.
			return DateTime.ParseExact(m.Groups[1].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		[Fact]
		public void MissingTranslationOpensBugReportKeepingOnlyTheNamedObjects()
		{
			GameRun.Home();
			UserSessionManager session = UserSessionManager.GetInstance();
			// An unknown id returns null and reaches the exception handler, whose console line
			// begins a JSON payload.
			string output = CaptureConsole(() => Assert.Null(Localization.Translate("IDS_NO_SUCH_STRING")));
			Assert.Contains("ExceptionsHandlerInitializer - {\"", output);
			// Two frames let the handler's scene change finish before the level name is read.
			Host.Program.RunFrames(2);
			Assert.Equal("BugReport", Application.loadedLevelName);
			Assert.Equal(BugReportSceneParams.KindOfProblem.UNEXPECTED_EXCEPTION, SceneLoader.BugReportParams.ProblemType);
			// Only these named managers survive the switch to the bug report scene, while the site
			// director is destroyed.
			foreach (string kept in new[] { "ProfileManager", "MilerixLogManager", "AudioManager" }) Assert.NotNull(GameObject.Find(kept));
			Assert.Null(GameObject.Find("ManagementLogicDirector"));
			// The session taken before the report is compared with ==, so the type's own equality
			// operator decides; Assert.Null would test only the held reference.
			Assert.True(session == null);
		}

		[Fact]
		public void UserNameCollisionIsItsOwnKindAndAReportInFlightSurvives()
		{
			GameRun.Start();
			string subject = null;
			// The upload starts before the exception, so the test can check that the switch to the
			// bug report scene does not cut it off. Its callback still receives a subject
			// beginning with the user id.
			LogReport.SendReport("u1", s => subject = s, null);
			UnityEngine.Debug.LogException(new UserNameCollisionException("Guest", "Fisher"));
			Host.Program.RunFrames(2);
			Assert.Equal("BugReport", Application.loadedLevelName);
			Assert.Equal(BugReportSceneParams.KindOfProblem.USERNAME_COLLISION_EXCEPTION, SceneLoader.BugReportParams.ProblemType);
			Assert.StartsWith("u1_", subject);
			// The LogReport object is gone once the upload has finished.
			Assert.Null(GameObject.Find("LogReport"));
		}

		[Fact]
		public void ErrorLineUploadsReportWithProfileUnlessCheater()
		{
			GameRun run = GameRun.Home();
			// F1 opens the cheat panel. Loading text that is not JSON logs a profile load error,
			// and that error line triggers the upload.
			string output = run.Input("key F1\nclick Load profile\ntype nonsense\nclick Load");
			Assert.Contains("[ReportServer] report " + User.UserId + "_", output);
			string report = Reports(run).Single();
			// Inside the report, the error line comes before the dump of the current profile.
			Assert.True(report.IndexOf("Failed to load profile") < report.IndexOf("The actual profile: {"));

			// With the cheater flag set, the same error is still printed, but nothing reaches the
			// report server.
			User.IsCheater = true;
			output = run.Input("type nonsense\nclick Load");
			Assert.Contains("Failed to load profile", output);
			Assert.DoesNotContain("[ReportServer]", output);
		}

		[Fact]
		public void SendLogsButtonUploadsCommentAndShowsReportId()
		{
			GameRun run = GameRun.Start();
			string output = run.Input("click Send Logs\ntype fish vanished\nclick Send");
			// The OK dialog quotes the server's reply, including a report id made of
			// not_authorized_ and a UTC timestamp.
			Assert.Matches(@"\[GUI\] \{Result: OK\nid:\nnot_authorized_[0-9T:-]+Z\} \[OK\]", output);
			// A manual report starts with the fixed header, then the typed comment, a blank line
			// and the log.
			Assert.StartsWith("Comment:\n(Sent manually with Send Logs button)\nfish vanished\n\nLog output:\n", Reports(run).Single());
			Assert.Contains("[GUI] [Send Logs]", run.Input("click OK"));
		}

		[Fact]
		public void ReportFailsWhenServerDoesNotAnswerAndDropsThatAddress()
		{
			GameRun run = GameRun.Start();
			string ok = null, error = null;
			Balancer.AddressPool pool = Balancer.GetInstance().ApacheServerSSLPool;
			string first = pool.GetAddress();
			// Down is a static flag seen by every test, so it is cleared in finally even if the
			// send throws.
			ReportServer.ReportServer.Down = true;
			try
			{
				LogReport.SendReport("u2", "c", s => ok = s, e => error = e);
				Host.Program.RunFrames(2);
			}
			finally { ReportServer.ReportServer.Down = false; }
			Assert.Null(ok);
			// A failed upload reports through the error callback, moves the pool off the address
			// that failed, and writes no report file.
			Assert.StartsWith("Network error during log reporting", error);
			Assert.NotEqual(first, pool.GetAddress());
			Assert.Empty(Reports(run));

			// The error callback may be null. With the server answering again, the same call
			// succeeds and removes its LogReport object.
			LogReport.SendReport("u2", "c", s => ok = s, null);
			Host.Program.RunFrames(2);
			Assert.StartsWith("u2_", ok);
			Assert.Single(Reports(run));
			Assert.Null(GameObject.Find("LogReport"));
		}

		[Fact]
		public void LoginSendsAnalyticsLaunchHit()
		{
			GameRun run = GameRun.Start("click guestButton\nframes 5");
			// cid must be 32 lowercase hex digits. The custom dimensions between cd1 and cd11 are
			// matched loosely by .*.
			Assert.Matches(@"Analytics hit: https://www\.google-analytics\.com/collect\?v=1&tid=UA-00000000-1&cid=[0-9a-f]{32}&t=event&an=\w+&av=[\d.]+" +
				"&ec=common&ea=launch&cd1=1&.*&cd11=Android&cd12=1", run.Output);
		}

		[Fact]
		public void TranslationsComeFromTheStringTable()
		{
			GameRun.Start();
			Assert.Equal("Your energy is full again!", Localization.Translate("IDS_NOTIFICATIONS_ENERGY_RESTORED"));
			Assert.Equal("Loading... 42%", Localization.Translate("IDS_SCENE_LOADING", 42));
			CultureInfo culture = CultureInfo.CurrentCulture;
			// FormatCurrency follows CurrentCulture, so the culture is pinned to invariant for
			// fixed separators and restored in finally.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			try { Assert.Equal("$1,234.50", Localization.FormatCurrency(1234.5f)); }
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void SpentEnergySchedulesTheFullAgainNotification()
		{
			GameRun run = GameRun.Home();
			DateTime before = DateTime.Now;
			// Two -1 clicks take energy from 10 to 8, and each click reschedules the
			// notifications.
			string output = run.Input("key F1\nclick Energy -1\nclick Energy -1");
			Assert.Contains("Energy: 8/10", run.Screen());
			// Only the text after the last CancelScheduledNotifications is read, because each
			// reschedule cancels and then posts every time again.
			DateTime at = Scheduled(output.Substring(output.LastIndexOf("CancelScheduledNotifications")), "Your energy is full again!");
			// The window runs from ten minutes after the start, less two seconds because the
			// printed time drops fractions, to ten minutes after now plus one second.
			Assert.InRange(at, before.AddMinutes(10).AddSeconds(-2), DateTime.Now.AddMinutes(10).AddSeconds(1));
		}

		[Fact]
		public void LotteryPrizeSchedulesReminderForTheNextGameDay()
		{
			// A new game day (the last visit a day back) after a login in this process shows the prize.
			GameRun run = GameRun.Start(Trip);
			run.Input("key F1\nclick Log out\nclick guestButton\nframes 100");
			// Moving LastVisited back a day makes the next frames see a new game day, so the
			// lottery prize shows.
			User.Profile.LastVisited = User.Profile.LastVisited.AddDays(-1);
			string output = run.Input("frames 5") + run.ClosePopups();
			// The game day starts at 04:00. At 03:00 the next start is today, at 05:00 it is
			// tomorrow, and the reminder falls at 10:00 on that date.
			DateTime dayStart = DateTime.Today.AddHours(4);
			if (dayStart <= DateTime.Now) dayStart = dayStart.AddDays(1);
			Assert.Equal(dayStart.Date.AddHours(10), Scheduled(output, "The daily lottery is waiting for you!"));
		}

		[Fact]
		public void NotificationsKeepOneFutureTimePerKindAndRescheduleAll()
		{
			GameRun run = GameRun.Start();
			NotificationsManager notifications = NotificationsManager.GetInstance();
			DateTime stamina = DateTime.Now.AddMinutes(30), energy = DateTime.Now.AddHours(1);
			notifications.ScheduleEventAt(NotificationsManager.NotificationEvent.STAMINA_RESTORED, stamina);
			// Energy is first set two hours ahead; the captured call below replaces it with one
			// hour, leaving one time per kind.
			notifications.ScheduleEventAt(NotificationsManager.NotificationEvent.ENERGY_RESTORED, DateTime.Now.AddHours(2));
			string output = CaptureConsole(() =>
			{
				notifications.ScheduleEventAt(NotificationsManager.NotificationEvent.ENERGY_RESTORED, energy);
				// A time already past is dropped, so the last batch holds exactly two calls,
				// stamina and energy.
				notifications.ScheduleEventAt(NotificationsManager.NotificationEvent.LOTTERY_READY, DateTime.Now.AddMinutes(-1));
			});
			string last = output.Substring(output.LastIndexOf("CancelScheduledNotifications"));
			Assert.Equal(2, Regex.Matches(last, "ScheduleNotification").Count);
			// The times compare as formatted strings because the printed time has no fractions of
			// a second.
			Assert.Equal(energy.ToString("yyyy-MM-dd HH:mm:ss"), Scheduled(last, "Your energy is full again!").ToString("yyyy-MM-dd HH:mm:ss"));
			Assert.Equal(stamina.ToString("yyyy-MM-dd HH:mm:ss"), Scheduled(last, Localization.Translate("IDS_NOTIFICATIONS_STAMINA_RESTORED")).ToString("yyyy-MM-dd HH:mm:ss"));
		}

		[Fact]
		public void CultureButtonChangesNumberAndDateFormatsAndIsStored()
		{
			GameRun run = GameRun.Start(Trip);
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				// Choosing ru-RU switches CurrentCulture to a decimal comma and day.month.year
				// dates, and stores the name under debugCulture.
				run.Input("key F1\nclick Culture ru-RU");
				Assert.Equal("1234,50", 1234.5.ToString("0.00"));
				Assert.Equal("13.12.2026", new DateTime(2026, 12, 13).ToShortDateString());
				Assert.Equal("ru-RU", PlayerPrefs.GetString("debugCulture"));
				run.Input("click Culture off");
				Assert.Equal("off", CultureFormatTest.GetDebugCulture());
				// An unknown culture name returns false and leaves the stored setting unchanged.
				Assert.False(CultureFormatTest.SetDebugCulture("no such culture!"));
				Assert.Equal("off", CultureFormatTest.GetDebugCulture());
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void HomeSiteAsksTheDeviceAndFollowsTheScreenSize()
		{
			GameRun run = GameRun.Home();
			Assert.Contains("IsAmazonDevice: False", run.Output);
			// At the run's default resolution the scale is 1.5 and the screen counts as small.
			Assert.Equal(1.5f, ScreenProperties.Scale());
			Assert.True(ScreenProperties.isDeviceHasSmallScreen());
			try
			{
				run.Input("key F1\nclick Fullscreen");
				// The asserted logical sizes are 1024 by 768 pixels divided by the 1.5 scale.
				Assert.Equal(1024f / 1.5f, ScreenProperties.Width());
				Assert.Equal(768f / 1.5f, ScreenProperties.Height());
				// too small for 1.5 at 480x320: the scale falls back to 1
				Screen.SetResolution(640, 400, true);
				Assert.Equal(640f, ScreenProperties.Width());
			}
			finally { Screen.SetResolution(1280, 800, true); }
			// The quit call is observed only through Engine.QuitRequested.
			AndroidNativeApp.Shared().QuitApplication();
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void FishingTripSceneLoadsThroughTheResourceManager()
		{
			GameRun run = GameRun.Start(Trip);
			Assert.Contains("ResourceManager - Loading scene 02_LakeMichigan", run.Output);
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
			Assert.Contains("fishingScreen", run.Screen());
		}

		[Fact]
		public void SceneBundleThatCannotBeFetchedCallsTheFailedHandler()
		{
			GameRun run = GameRun.Start();
			bool failed = false;
			float progress = -1;
			ResourceBundleWrapper wrapper = new GameObject("w").AddComponent<ResourceBundleWrapper>();
			// The space in the URL goes out percent-encoded, as the GET line shows. The fetch
			// fails, so only the failed handler runs.
			string output = CaptureConsole(() => wrapper.LoadLevelAsyncFromBundle("02_LakeMichigan", "https://cdn.example.net/lake 1.unity3d",
				p => progress = p, () => failed = true));
			run.Input("frames 10");
			Assert.True(failed);
			Assert.Contains("[WWW] GET https://cdn.example.net/lake%201.unity3d", output);
			// After the failure the current scene is unchanged.
			Assert.Equal("Login", Application.loadedLevelName);

			string bundle = Path.Combine(run.Folder, "lake.unity3d");
			File.WriteAllText(bundle, "bundle");
			GameObject holder = new GameObject("w");
			// DontDestroyOnLoad keeps the wrapper alive through the level change it starts, so it
			// can report progress to the end.
			UnityEngine.Object.DontDestroyOnLoad(holder);
			wrapper = holder.AddComponent<ResourceBundleWrapper>();
			wrapper.LoadLevelAsyncFromBundle("BugReport", "file://" + bundle, p => progress = p, () => failed = false);
			run.Input("frames 10");
			Assert.Equal("BugReport", Application.loadedLevelName);
			// Progress reaches 1 once the level from the local file has loaded.
			Assert.Equal(1f, progress);
		}

		[Fact]
		public void CheatPanelGivesMoneyLevelAndEnergyTimer()
		{
			GameRun run = GameRun.Home();
			int coins = User.Profile.Coins;
			run.Input("key F1\nclick Get coins and money\nclick Set level to 5\nclick Energy -1\nclick Energy in 5 sec");
			string screen = run.Screen();
			// The exact total shows that the coins button added 1,000,000 and that no other click
			// changed the coins.
			Assert.Contains("Coins: " + (coins + 1000000), screen);
			Assert.Contains("Level 5", screen);
			Assert.Contains("Energy: 9/10", screen);
			// After 160 more frames the five-second energy timer has fired, restoring the missing
			// point.
			run.Input("frames 160");
			Assert.Contains("Energy: 10/10", run.Screen());
		}

		[Fact]
		public void CheatPanelLoadsProfileFromJsonThenLogsOut()
		{
			GameRun run = GameRun.Home();
			string id = User.UserId;
			// Loading a JSON profile saves it and logs out to the Login scene; the stored record
			// already holds level 7.
			run.Input("key F1\nclick Load profile\ntype {\"name\": \"Loaded\",\"level\":7,\"coins\":4321}\nclick Load\nframes 20");
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.Equal(7, (int)run.StoredProfile(id)["level"]);
			// Signing in again as guest returns the same user id, now carrying the loaded name and
			// level.
			run.Input("click guestButton\nframes 100");
			Assert.Equal(id, User.UserId);
			Assert.Equal(7, User.Profile.Level);
			Assert.Equal("Loaded", User.Profile.Name);
		}

		[Fact]
		public void CheatPanelResetsTheGuestProfileAndSavesIt()
		{
			GameRun run = GameRun.Home();
			string id = User.UserId;
			// Reset undoes the coin and level cheats, goes back to the management scene and saves
			// the first-day profile.
			run.Input("key F1\nclick Get coins and money\nclick Set level to 5\nclick Reset profile");
			Assert.Equal("management", Application.loadedLevelName);
			Assert.Contains("Coins: " + GameRun.FirstDayCoins, run.Screen());
			Assert.Contains("Level 1,", run.Screen());
			Assert.Equal(GameRun.FirstDayCoins, (int)run.StoredProfile(id)["coins"]);
		}

		/// <summary>
		/// Swaps Console.Out for a StringWriter while the action runs and puts the old writer back
		/// in finally, so a failed assertion inside the action still restores the console. Returns
		/// only what the action wrote.
		/// </summary>
		private static string CaptureConsole(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter writer = new StringWriter();
			Console.SetOut(writer);
			try { action(); }
			finally { Console.SetOut(console); }
			return writer.ToString();
		}
	}
}
