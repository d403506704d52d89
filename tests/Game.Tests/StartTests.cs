/*
 * Drives the game from a fresh start through GameRun and checks what the start sets up. It covers
 * the loaded catalog, the log callback and event subscription, and landing on the Login scene. It
 * also checks which singletons outlive a scene load, how login and bug-report parameters reach
 * their scenes, and that a culture stored in player prefs takes effect at the next start. Each
 * test begins its own run and reads the console output, the screen dump or engine state such as
 * Application.loadedLevelName.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using ZennoNix.Catalog;

namespace Game.Tests
{
	/// <summary>The start, and the rules it rests on.</summary>
	public class StartTests
	{
		[Fact]
		public void StartLoadsCatalogInstallsHandlerAndOpensLogin()
		{
			// Start runs the game up to its first scene, and Output collects the console lines the
			// asserts below search.
			GameRun run = GameRun.Start();
			Assert.Contains("Catalog loaded: 6 fish species", run.Output);
			Assert.Contains("log callback registered", run.Output);
			Assert.Contains("Subscribed for game events", run.Output);
			// The start ends at Login, and its screen lists the guest button that later tests
			// click to go on.
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.Contains("guestButton", run.Screen());
		}

		[Fact]
		public void GameSingletonSurvivesSceneLoadAndSceneSingletonDoesNot()
		{
			GameRun.Start();
			UserProfileManager profileManager = UserProfileManager.GetInstance();
			ResourceSpendController sceneOne = ResourceSpendController.GetInstance();
			Engine.LoadScene("BugReport");
			Assert.Same(profileManager, UserProfileManager.GetInstance());
			// Unity's overloaded == reports a destroyed object as null, so the profile manager is
			// still alive while the controller from the earlier scene is destroyed.
			Assert.False(profileManager == null);
			Assert.True(sceneOne == null);
			// After the load, GetInstance hands out a new controller belonging to the new scene.
			Assert.NotSame(sceneOne, ResourceSpendController.GetInstance());
		}

		[Fact]
		public void LoginParametersReachTheLoginScene()
		{
			GameRun run = GameRun.Start();
			SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams { ReportMissingInternet = true });
			// The parameters are set before these frames run, so the login scene built in them
			// reads the flag and shows the lost-connection message.
			run.Input("frames 5");
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.Contains(ZennoNix.Localization.Translate("IDS_LOST_CONNECTION_ON_FISHING"), run.Screen());
		}

		[Fact]
		public void FailedAssertOpensBugReportKeepingTheProfileManager()
		{
			GameRun run = GameRun.Start();
			UserProfileManager profileManager = UserProfileManager.GetInstance();
			// The failed assert goes to the installed handler, which loads BugReport within two
			// frames; the Login scene's director goes with it, while the profile manager stays.
			IxleNor.Debug.Assert(false, "test");
			run.Input("frames 2");
			Assert.Equal("BugReport", Application.loadedLevelName);
			Assert.Equal(BugReportSceneParams.KindOfProblem.UNEXPECTED_EXCEPTION, SceneLoader.BugReportParams.ProblemType);
			Assert.False(profileManager == null);
			Assert.True(GameObject.Find("AuthorizationLogicDirector") == null);
		}

		[Fact]
		public void BugReportScreenTellsTheProblemAndStartsAgainAtLogin()
		{
			// The guest login and 100 frames get the run past Login before the bug report is
			// opened by hand.
			GameRun run = GameRun.Start("click guestButton\nframes 100");
			ExceptionsHandlerInitializer.ShowBugReportScreen(BugReportSceneParams.KindOfProblem.USERNAME_COLLISION_EXCEPTION);
			run.Input("frames 2");
			Assert.Contains("The game saved on this device belongs to another player.", run.Screen());
			// The restart and 100 frames bring the run back to the lake scene with no exception in
			// the output.
			string output = run.Input("click bugReportRestartButton\nframes 100");
			Assert.DoesNotContain("Exception", output);
			Assert.Equal("02_LakeMichigan", Application.loadedLevelName);
		}

		[Fact]
		public void StoredTesterCultureIsAppliedAtTheNextStart()
		{
			// The culture is saved here and put back in finally, so later tests on this thread do
			// not inherit ru-RU.
			CultureInfo culture = CultureInfo.CurrentCulture;
			try
			{
				GameRun run = GameRun.Start();
				PlayerPrefs.SetString(CultureFormatTest.DEBUG_CULTURE_KEY, "ru-RU");
				// Again restarts the same run, and the start reads the stored key; ru-RU then
				// formats 1234.5 with a comma as its decimal separator.
				run.Again();
				Assert.Equal("1234,50", 1234.5.ToString("0.00"));
			}
			finally { CultureInfo.CurrentCulture = culture; }
		}
	}
}
