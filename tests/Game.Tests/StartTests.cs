using System.Linq;
using UnityEngine;
using Xunit;
using ZennoNix.Catalog;

namespace Game.Tests
{
	/// <summary>Job A01, the start, and the rules it rests on.</summary>
	public class StartTests
	{
		[Fact]
		public void StartLoadsCatalogInstallsHandlerAndOpensLogin()
		{
			GameRun run = GameRun.Start();
			Assert.Contains("Catalog loaded: 6 fish species", run.Output);
			Assert.Contains("log callback registered", run.Output);
			Assert.Contains("Subscribed for game events", run.Output);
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
			Assert.False(profileManager == null);
			Assert.True(sceneOne == null);
			Assert.NotSame(sceneOne, ResourceSpendController.GetInstance());
		}

		[Fact]
		public void LoginParametersReachTheLoginScene()
		{
			GameRun run = GameRun.Start();
			SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams { ReportMissingInternet = true });
			run.Input("frames 5");
			Assert.Equal("Login", Application.loadedLevelName);
			Assert.Contains(ZennoNix.Localization.Translate("IDS_LOST_CONNECTION_ON_FISHING"), run.Screen());
		}

		[Fact]
		public void FailedAssertOpensBugReportKeepingTheProfileManager()
		{
			GameRun run = GameRun.Start();
			UserProfileManager profileManager = UserProfileManager.GetInstance();
			IxleNor.Debug.Assert(false, "test");
			run.Input("frames 2");
			Assert.Equal("BugReport", Application.loadedLevelName);
			Assert.Equal(BugReportSceneParams.KindOfProblem.UNEXPECTED_EXCEPTION, SceneLoader.BugReportParams.ProblemType);
			Assert.False(profileManager == null);
			Assert.True(GameObject.Find("AuthorizationLogicDirector") == null);
		}
	}
}
