/*
 * Shows an interstitial ad and loads the management scene. Start waits a frame, then subscribes
 * one-shot Chartboost handlers for load failure and dismissal, initializes the ad networks and
 * shows the interstitial. It then starts the level load itself. LoadLevel unloads all levels,
 * loads "management" asynchronously, and reports progress as a percentage on the bootstrap screen
 * label.
 */
using UnityEngine;
using System.Collections;
using ZennoNix.UserProfile;
using ZennoNix.Resources;


public class ManagementBootstraper : MonoBehaviour
{
	private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(ManagementBootstraper));

	private bool levelLoadStarted;

	IEnumerator Start ()
	{
	yield return null;
		// Declared null first so both handlers can refer to it. It is assigned before the handlers
		// are subscribed, so it is never null when they run.
		System.Action clearCallback = null;

		System.Action<ChartboostSDK.CBLocation, ChartboostSDK.CBImpressionError> didFailToLoadInterstitial = delegate (ChartboostSDK.CBLocation location, ChartboostSDK.CBImpressionError error) {
			// Each handler unsubscribes both handlers, so neither can fire again for a later
			// interstitial.
			clearCallback();
			LoadLevel();
		};

		System.Action<ChartboostSDK.CBLocation> didDismissInterstitial = delegate (ChartboostSDK.CBLocation location) {
			clearCallback();
			LoadLevel();
		};

		clearCallback = delegate () {
			ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
		};

		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;

		AdMediator.initAdNetworks();
		AdMediator.showInterstitial();

// The level load starts right away, and the ad dismiss or failure handler calls LoadLevel again,
// so LoadLevel ignores every call after the first.
LoadLevel();

	}
	

	void LoadLevel()
	{
		if (levelLoadStarted)
			return;
		levelLoadStarted = true;
		LOG.Info("Loading management scene");
		global::ZennoNix.Resources.ResourceManager.Instance.UnloadAllLevels();
		global::ZennoNix.Resources.ResourceManager.Instance.LoadLevelAsyncFromResources(
						"management",
						LoadingProgress);
	}

	void LoadingProgress(float progress)
	{
		// Progress from 0 to 1 is shown as a whole percentage, so 0.456 displays as 46.
		iGUICode_managementBootstrap.getInstance().label2.label.text = string.Format(global::ZennoNix.Localization.Translate("IDS_SCENE_LOADING"), Mathf.RoundToInt(progress *100.0f));	
	}
	
	void PresentChartboost()
	{
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);		
	}
	
	bool CanBlockAds()
	{
		// Always returns true.
		return true;
	}
}
