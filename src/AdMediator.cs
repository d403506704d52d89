using ChartboostSDK;
using log4net;

/// <summary>The game's one door to the ad networks: Chartboost interstitials and SuperSonic videos.</summary>
public static class AdMediator
{
	private static readonly ILog LOG = LogManager.GetLogger(typeof(AdMediator));
	private static bool s_initialized;

	public static void initAdNetworks()
	{
		if (s_initialized)
		{
			return;
		}
		s_initialized = true;
		LOG.Info("Ad networks initialized");
	}

	/// <summary>The interstitial's dismiss or load failure comes back through Chartboost's events.</summary>
	public static void showInterstitial()
	{
		initAdNetworks();
		Chartboost.showInterstitial(CBLocation.Default);
	}

	public static void showVideo()
	{
		initAdNetworks();
		SuperSonicLogicManager.GetInstance().ShowRewardedVideo();
	}
}
