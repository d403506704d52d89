/*
 * Prepares and starts the mini game scene: it gathers tournament competitors, shows an
 * interstitial ad and starts loading the level from a resource bundle. Start first waits for
 * CheckGetTournamentCompetitors, which asks the server for random profiles and fills any empty
 * places with generated guest profiles. It then subscribes to the ad's fail and dismiss events and
 * calls LoadLevel; the levelLoadStarted flag turns every call after the first into a no-op. Load
 * progress updates the label, and a load failure forces an emergency logout.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Minigame;
using log4net.Config;
using System.Linq;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.Resources;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;

public class MiniGameBootstraper : MonoBehaviour
{
    private const float ProfilesFetchTimeout = 20f;
    
    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(MiniGameBootstraper));

    /// <summary>
    /// Set by the first LoadLevel call and never cleared, so the scene load starts once however
    /// many callers reach it.
    /// </summary>
    private bool levelLoadStarted;

    IEnumerator Start()
    {        
        iGUICode_minigameBootstrap.getInstance().label1.label.text = Localization.Translate("IDS_WAITING_FOR_COMPETITORS");
        yield return StartCoroutine(CheckGetTournamentCompetitors());
		iGUICode_minigameBootstrap.getInstance().label1.label.text = string.Format(Localization.Translate("IDS_SCENE_LOADING"), 0);
		// Declared before the handlers so both lambdas can capture it; it is assigned below,
		// before the events are subscribed. Each handler unsubscribes both events, so only the
		// first event to fire has any effect.
		Action clearCallback = null;
		Action<ChartboostSDK.CBLocation, ChartboostSDK.CBImpressionError> didFailToLoadInterstitial = (location, error) => {
			clearCallback();
			LoadLevel();
		};
		Action<ChartboostSDK.CBLocation> didDismissInterstitial = (location) => {
			clearCallback();
			LoadLevel();
		};
		clearCallback = () => {
			ChartboostSDK.Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
			ChartboostSDK.Chartboost.didDismissInterstitial -= didDismissInterstitial;
		};
		
		ChartboostSDK.Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		ChartboostSDK.Chartboost.didDismissInterstitial += didDismissInterstitial;
		
		AdMediator.initAdNetworks();
		AdMediator.showInterstitial();
	
		// LoadLevel is also called here directly, so the level can start loading before the ad
		// closes; a later call from a callback does nothing.
		LoadLevel();
    }
    
    private void LoadingProgress(float progress)
    {
        // Progress from 0 to 1 becomes a rounded percentage: 0.456 gives 46.
        iGUICode_minigameBootstrap.getInstance().label1.label.text = string.Format(Localization.Translate("IDS_SCENE_LOADING"), Mathf.RoundToInt(progress * 100));
    }
    
    private void LoadLevel()
	{
		if (levelLoadStarted) {
			return;
		}
		levelLoadStarted = true;
		ResourceManager.Instance.LoadLevelAsyncFromBundle(
			SceneLoader.GameParams.SceneName,
			LoadingProgress,
			LevelLoadingFailed
		);
	}
    
    private void LevelLoadingFailed()
	{
		UserSessionManager session = GameObjectGameSingleton<UserSessionManager>.GetInstance();
		SceneLoader.LoginSceneParams loginSceneParams = new SceneLoader.LoginSceneParams();
		// Asks the login scene to report a missing connection after the forced logout.
		loginSceneParams.ReportMissingInternet = true;
		session.EmergencyLogout(loginSceneParams);
	}

    /// <summary>
    /// Returns the value of the first Level condition met while walking the variants in order; a
    /// tournament with no Level condition gives 0.
    /// </summary>
    int GetTournamentUnlockLevel(Tournament tournament)
    {
        var conds = tournament.UnlockConditions.ConditionVariants;               
        foreach (var cond in conds) {
            for (var i = 0; i < cond.Conditions.Length; ++i) {
                if (cond.Conditions[i] is Level) {
                    Level l = cond.Conditions[i] as Level;
                    return l.Value;
                }
            }
        }     
        return 0;
    }
    
    IEnumerator CheckGetTournamentCompetitors()
    {
        var mgParams = SceneLoader.GameParams;
        if (mgParams.Tournament != null) {            
            // One slot per opponent, the player taking the remaining place: PlayersNumber 5 gives
            // 4 slots.
            var competitors = new UPProfile[mgParams.Tournament.XmlModel.PlayersNumber - 1];
            var ind = 0;
            bool answerReceived = false;
            GameObjectGameSingleton<UserSessionManager>.GetInstance().GetRandomUserProfiles(mgParams.Tournament.XmlModel.PlayersNumber - 1,
                GetTournamentUnlockLevel(mgParams.Tournament),
                mgParams.Tournament.XmlModel.Difficulty,
                (result) => {
                    // Copies no more profiles than there are slots, even if the server returns
                    // more.
                    while (ind < Mathf.Min(mgParams.Tournament.XmlModel.PlayersNumber - 1, result.Profiles.Length)) {
                        competitors[ind] = result.Profiles[ind].Profile;
                        ++ind;
                    }
                    answerReceived = true;
                },
                (obj) => {
                    LOG.Warn("GetRandomUserProfiles failed: " + obj.Code + "/" + obj.ErrorDescription);
                    answerReceived = true;
                });
            
            // Waits at most ProfilesFetchTimeout seconds of game time, checking once per frame;
            // both the success and the failure callback end the wait.
            float startTime = Time.time;
            while (!answerReceived && Time.time - startTime < ProfilesFetchTimeout) {
                yield return null;
            }
            
            // Fills the slots the server left empty. With 4 slots and 2 returned profiles, slots 2
            // and 3 get guest profiles whose level is random from the unlock level up to, but not
            // including, the difficulty value.
            while (ind < mgParams.Tournament.XmlModel.PlayersNumber - 1) {
                var guestUser = new UPUser("new_user");
                guestUser.Profile.Name = Localization.Translate("IDS_GUEST_PROFILE_NAME");
                guestUser.Profile.Level = UnityEngine.Random.Range(GetTournamentUnlockLevel(mgParams.Tournament), mgParams.Tournament.XmlModel.Difficulty);
                competitors[ind] = guestUser.Profile;
                ++ind;
            }
            
            mgParams.CompetitorsProfiles = competitors;
        }
    }

	private void PresentChartboost() {
        ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
	}
}
