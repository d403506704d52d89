using log4net;

/// <summary>The game's side of the SuperSonic video ad network: initialised once after a login, it shows rewarded videos.</summary>
public class SuperSonicLogicManager
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(SuperSonicLogicManager));
	private static SuperSonicLogicManager s_instance;

	private bool m_initialized;
	private bool m_paused;

	public static SuperSonicLogicManager GetInstance()
	{
		if (s_instance == null)
		{
			s_instance = new SuperSonicLogicManager();
		}
		return s_instance;
	}

	public bool ShouldInitialize()
	{
		return !m_initialized;
	}

	public void Initialize()
	{
		m_initialized = true;
		LOG.Info("SuperSonic video ads initialized");
	}

	public void OnApplicationPause(bool isPaused)
	{
		m_paused = isPaused;
	}

	/// <summary>Shows a rewarded video when the network has one; this build has no video network, so none is available.</summary>
	public bool ShowRewardedVideo()
	{
		if (!m_initialized || m_paused)
		{
			LOG.Warn("Rewarded video asked before the video ads were initialized");
			return false;
		}
		LOG.Info("No rewarded video available");
		return false;
	}
}
