/*
 * Loads scenes by name and keeps one static parameters object per scene. Each loading method
 * stores its parameters before it starts the load, so the new scene can read them from the static
 * properties when it starts. Parameters of the other scenes keep their last value until they are
 * set again.
 */
using log4net;
using UnityEngine;
using Minigame;
using ZennoNix.UserProfile;

/// <summary>
/// Loads the game's scenes and keeps the parameters each scene reads when it starts.
/// </summary>
public static class SceneLoader
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(SceneLoader));

	public const string LOGIN_SCENE = "Login";
	public const string MANAGEMENT_BOOTSTRAP_SCENE = "ManagementBootstrap";
	public const string MINIGAME_BOOTSTRAP_SCENE = "MiniGameBootstrap";
	public const string BUG_REPORT_SCENE = "BugReport";

	public class LoginSceneParams
	{
		public bool ReportMissingInternet { get; set; }
	}

	public class ManagementSceneParams
	{
		/// <summary>
		/// The friend whose site is visited; null for the player's own site.
		/// </summary>
		public ManagementSceneParams(UPUser friendProfile)
		{
			FriendProfile = friendProfile;
		}

		public UPUser FriendProfile { get; private set; }
	}

	public static LoginSceneParams LoginParams { get; private set; }
	public static ManagementSceneParams ManagementParams { get; private set; }
	public static MiniGameParams GameParams { get; private set; }
	public static BugReportSceneParams BugReportParams { get; private set; }

	/// <summary>
	/// The parameters are set before Load so that they are already in place when the login scene
	/// reads them.
	/// </summary>
	public static void LoadLoginLevel(LoginSceneParams loginParams)
	{
		LoginParams = loginParams;
		Load(LOGIN_SCENE);
	}

	public static void LoadManagementScene(ManagementSceneParams managementParams)
	{
		ManagementParams = managementParams;
		Load(MANAGEMENT_BOOTSTRAP_SCENE);
	}

	/// <summary>
	/// Owner mode is a null FriendProfile; visitor mode carries the friend's user.
	/// </summary>
	public static void LoadManagementSceneOwnerMode()
	{
		LoadManagementScene(new ManagementSceneParams(null));
	}

	public static void LoadManagementSceneVisitorMode(UPUser friend)
	{
		LoadManagementScene(new ManagementSceneParams(friend));
	}

	public static void LaunchMiniGame(MiniGameParams gameParams)
	{
		GameParams = gameParams;
		Load(MINIGAME_BOOTSTRAP_SCENE);
	}

	public static void ShowBugReportScreen(BugReportSceneParams bugReportParams)
	{
		BugReportParams = bugReportParams;
		Load(BUG_REPORT_SCENE);
	}

	private static void Load(string sceneName)
	{
		LOG.Info("Loading scene " + sceneName);
		// Application.LoadLevel loads a scene by its name in the build settings, so the scene
		// constants above must match those names.
		Application.LoadLevel(sceneName);
	}
}
