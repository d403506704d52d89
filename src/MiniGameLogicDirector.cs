/*
 * Runs the fishing minigame scene as a per-frame state machine that takes each cast from readiness
 * through casting, the bite, the fight and the result, and keeps the GUI in step through
 * MiniGameGUIDirector. Start wires the GUI containers first, then the session mode chosen from
 * SceneLoader.GameParams (timed tournament, record competition, server-driven global tournament,
 * or free fishing when none is set), and then the popup helpers. Update dispatches on m_gameState
 * and then runs shared work: redraw, advancing the CatchingLogic created for the current cast, and
 * polling the helpers for popups. Player input arrives through the public command handlers, which
 * move the state machine and apply rewards to the profile. In global tournament mode the catch
 * comes from server requests, and their callbacks advance the state instead of local generation.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Minigame;
using iGUI;
using ZennoNix.Common;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using ZennoNix.Catalog;
using ZennoNix.Catalog.XMLModel;
using ZennoNix;
using IxleNor;
using Debug = IxleNor.Debug;
using Object = UnityEngine.Object;

using log4net;

/// <summary>
/// Unity calls Start once, Update every frame and OnDestroy when the object goes away;
/// InitGUIDirector registers this instance as MiniGameGUIDirector.LogicDirector, so the GUI reads
/// the properties and calls the command handlers below.
/// </summary>
public class MiniGameLogicDirector : MonoBehaviour {
    private static readonly ILog LOG = LogManager.GetLogger(typeof(MiniGameLogicDirector));
    private UserProfileManager m_profileManager;
    /// <summary>
    /// Built in InitProfile from the scene parameters; catch generation, stamina cost and the scene
    /// overrides all read it.
    /// </summary>
    private Minigame.FishingLocationWrapper m_location;
    private Minigame.ProfileWrapper	m_profile;
    /// <summary>
    /// At most one of these three mode fields is set, because InitTournament checks tournament,
    /// then competition, then global tournament with else-if; many checks below treat all three
    /// being null as free fishing.
    /// </summary>
    private Minigame.TournamentInstance m_tournamentInstance;
    private Minigame.RecordCompetitionInstance m_competitionInstance;
    private Minigame.GlobalTornamentInstance m_globalTournamentInstance;
    /// <summary>
    /// Target of the current cast, generated on entering Casting or delivered by the server in
    /// global tournaments; returning to ReadyToCast does not clear it, so the result commands can
    /// still read it until the next cast replaces it.
    /// </summary>
    private Minigame.Catchable m_toCatch;
    /// <summary>
    /// Set in InitSonar at startup and reset on each regeneration, so the first fish finder preview
    /// appears only after one full change period.
    /// </summary>
    private DateTime m_lastSonarFishChange;
    /// <summary>
    /// Preview shown by the fish finder; OnEnterStateCasting consumes and clears it so that the
    /// cast yields the previewed species or loot.
    /// </summary>
    private Minigame.Catchable m_sonarCatchable;
    /// <summary>
    /// Created anew on each entry to WaitingForBite and kept after the result, so the line and fish
    /// properties keep returning the last cast's values until the next cast.
    /// </summary>
    private Minigame.CatchingLogic	m_catchingLogic;
    /// <summary>
    /// Starts at None by field initialisation rather than through SwitchToGameState, so
    /// OnEnterStateNone does not run at startup; the first Update moves on to ReadyToCast.
    /// </summary>
    private GameState m_gameState = GameState.None;
    private QuestLogicHelper m_questLogicHelper;
    private LotteryLogicHelper m_lotteryLogicHelper;
    private Buy4MoneyLogicHelper m_buy4MoneyLogicHelper;
    private TutorialLogicHelper m_tutorialLogicHelper;
    private FriendsLogicHelper m_friendsLogicHelper;
    private PromoLogicHelper m_promoLogicHelper;
    private WhatsNewLogicHelper m_whatsNewLogicHelper;
    private CrossPromotionLogicHelper m_crossPromotionLogicHelper;
	private GlobalTournamentsLogicHelper m_globalTournamentsLogicHelper;

	/// <summary>
	/// Chosen by session mode in InitEmergencyEventsHandler and released with Die in OnDestroy.
	/// </summary>
	private IEmergencyHandler m_emergencyEventsHandler;

    /// <summary>
    /// Sum of reel rotation since the last reel sound; CheckPlayReelSound resets it when it passes
    /// the threshold.
    /// </summary>
    private float m_reelAngle;

    // Used to play aggressive effect by signal front. See classes FishAggressiveChanging, CatchingLogic.
    private bool m_prevAggressive;

	/// <summary>
	/// Order matters: InitGUIDirector must run first because every later initializer reads
	/// MiniGameGUIDirector.GUIContainer or MessagesContainer; InitTournament must precede
	/// InitQuests, which picks the quest panel setup by mode; InitProfile must precede
	/// InitLocationOverrides, which reads m_location.
	/// </summary>
	private void Start () {
        InitGUIDirector();
        
        InitSonar();
        InitTournament();
        InitProfile();
        InitLocationOverrides();
        
        InitQuests();
        InitLottery();
        InitBuy4MoneyLogicHelper();
        InitTutorial();
        InitFriends();
        InitPromos ();
        InitWhatsNew ();
        InitGlobalTournaments();
        InitCrossPromotions();
    }
    
    /// <summary>
    /// Resets each helper that has a Reset method and drops every helper reference; the promo and
    /// what's-new helpers are only dropped. The last two calls clear the GUI director's static
    /// state and balance the MovedToLocation call made in InitProfile.
    /// </summary>
    private void OnDestroy() {
        if (m_friendsLogicHelper != null) {
            m_friendsLogicHelper.Reset();
            m_friendsLogicHelper = null;
        }
		if (m_emergencyEventsHandler != null) {
			m_emergencyEventsHandler.Die();
			m_emergencyEventsHandler = null;
		}
        if (m_questLogicHelper != null) {
            m_questLogicHelper.Reset();
            m_questLogicHelper = null;
        }
        if (m_buy4MoneyLogicHelper != null) {
            m_buy4MoneyLogicHelper.Reset();
            m_buy4MoneyLogicHelper = null;
        }
        if (m_tutorialLogicHelper != null) {
            m_tutorialLogicHelper.Reset();
            m_tutorialLogicHelper = null;
        }
		if (m_globalTournamentsLogicHelper != null) {
			m_globalTournamentsLogicHelper.Reset ();
			m_globalTournamentsLogicHelper = null;
		}
		m_promoLogicHelper = null;
		m_whatsNewLogicHelper = null;
        if (m_crossPromotionLogicHelper != null) {
            m_crossPromotionLogicHelper.Reset();
            m_crossPromotionLogicHelper = null;
        }

        MiniGameGUIDirector.OnDestroy();
        UserProfileManager.GetInstance().MovedOutOfLocation();
    }

    private void InitProfile() {
		// The same handler is attached to both events; OnLogout detaches it from both, so
		// whichever event fires first stops the other from running it again.
		UserSessionManager.GetInstance().SessionExpiredEvent += OnLogout;
		UserSessionManager.GetInstance().LogoutEvent += OnLogout;

        m_location = new Minigame.FishingLocationWrapper(SceneLoader.GameParams.Location);
        
        m_profileManager = UserProfileManager.GetInstance();
        m_profile = new Minigame.ProfileWrapper();
        
        // Paired with MovedOutOfLocation in OnDestroy.
        m_profileManager.MovedToLocation(SceneLoader.GameParams.Location);
        
        MiniGameGUIDirector.SetupLocationFeatures();
    }

    /// <summary>
    /// Picks at most one session mode, checking tournament, then competition, then global
    /// tournament; if all three parameters are null, nothing is created and the scene runs as free
    /// fishing.
    /// </summary>
    private void InitTournament() {
        if (SceneLoader.GameParams.Tournament != null) {
            // Participation is registered with the profile before the local instance is built and
            // started.
            UserProfileManager.GetInstance().Tournaments.CompeteTournament(SceneLoader.GameParams.Tournament);
            
            m_tournamentInstance = new Minigame.TournamentInstance(SceneLoader.GameParams.Tournament, SceneLoader.GameParams.CompetitorsProfiles);
            // Bots are created before fishing starts; CheckFinishTournament later stops fishing
            // and destroys them when the time runs out.
            m_tournamentInstance.InitBots();
            m_tournamentInstance.StartFishing();

            GameEventsManager.SharedInstance.OnTournamentWasJoined(SceneLoader.GameParams.Tournament);
        } else if (SceneLoader.GameParams.Competition != null) {
            // Logs when the friend whose id equals the catalog constant const.standard_friend_id
            // finishes in a qualifying place; other friends and places are ignored.
            GameEventsManager.SharedInstance.RecordCompetitionResultReceived += delegate(UPUser friend, int place) {
                // Places are zero-based, so this accepts places 0 through MAX_RECORDS - 1, the
                // same test CheckFinishTournament uses before saving a record.
                if (place < UPRecordsProperty.MAX_RECORDS) {
                    string standardFriendId = ZennoNix.Catalog.CatalogManager.Shared.ConstantsManager.GetStringConstant("const.standard_friend_id");
                    if (standardFriendId.Equals(friend.UserId)) {
                        LOG.Debug("DougRecordCompetition - " + place);
                    }
                }
            };
            
            m_competitionInstance = new Minigame.RecordCompetitionInstance(SceneLoader.GameParams.Competition, 
                UserProfileManager.GetInstance().GetProfile().Profile.Name);
            m_competitionInstance.StartFishing();
        } else if (SceneLoader.GameParams.GlobalTournament != null) {
            // Built straight from the session data the server supplied for this global tournament;
            // the competitors list is copied into an array.
            m_globalTournamentInstance = new Minigame.GlobalTornamentInstance(SceneLoader.GameParams.GlobalTournament.name,
				SceneLoader.GameParams.GlobalTournament.sessionId,
				SceneLoader.GameParams.GlobalTournament.castsLeft,
				SceneLoader.GameParams.GlobalTournament.fishesCount,
				SceneLoader.GameParams.GlobalTournament.fishSpecies,
				SceneLoader.GameParams.GlobalTournament.competitors.ToArray(),
				SceneLoader.GameParams.GlobalTournament.prizes,
				true);
        }
    }

    private void InitSonar() {
        // Sets the baseline for UpdateFishfinder, which waits one full period after this before
        // its first preview.
        m_lastSonarFishChange = MainTimer.Now;    
    }

	private void InitGUIDirector () {
        LOG.Debug("InitGUIDirector");

        // Needs a scene object named iGUI Root carrying this component; GameObject.Find returns
        // null otherwise and the GetComponent call fails.
        iGUICode_01_LohNess ig_screen = GameObject.Find("iGUI Root").GetComponent<iGUICode_01_LohNess>();
        
        // Registers this director so GUI callbacks reach the command handlers and properties
        // below.
        MiniGameGUIDirector.LogicDirector = this;
        MiniGameGUIDirector.GUIContainer = new FishingGUIContainer(ig_screen.root1, ig_screen.fishingScreen);
        // Wraps the GUI container, so it must be created after it.
        MiniGameGUIDirector.MessagesContainer = new MessagesGUIContainer(MiniGameGUIDirector.GUIContainer);

		// Both need MessagesContainer, so they run only after it exists.
		InitEmergencyEventsHandler();
        InitResourcesSpender();
	}

	/// <summary>
	/// Each override applies only when the location data provides it; otherwise the scene keeps its
	/// own water colour and camera position.
	/// </summary>
	private void InitLocationOverrides() {
		FishingLocation fishingLocation = m_location.Location;

		// Read as four components in red, green, blue, alpha order; the array must hold at least
		// four values.
		float[] waterColor = fishingLocation.WaterColorOverride;
		if (waterColor != null) {
			// Override water color
			GameObject waterPlane = GameObject.Find("waterPlane");
			// Sets the material's _Color shader property; a scene without an object named
			// waterPlane fails here when an override is present.
			waterPlane.renderer.material.SetColor("_Color", 
												  new Color(waterColor[0], waterColor[1], waterColor[2], waterColor[3]));
		}

		// Read as x, y, z; the array must hold at least three values.
		float[] position = fishingLocation.CameraPosition;
		if (position != null) {
			// Override camera position
			GameObject.Find("Main Camera").transform.position = new Vector3(position[0], position[1], position[2]);
		}
	}

    private void InitQuests() {
        // Each helper gets an id from a prefix and a random integer in the range 0 to
        // Int32.MaxValue - 1, since Unity's integer Random.Range excludes the upper bound; the
        // same scheme is used by every Init method below.
        m_questLogicHelper = new QuestLogicHelper("MiniGameLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
        // Only free fishing shows the quests panel; tournament modes get a quest GUI director
        // without it, and CheckQuests skips them too.
        if (m_tournamentInstance == null && m_competitionInstance == null && m_globalTournamentInstance == null)
        {
            m_questLogicHelper.SetGUIDirector(new QuestGUIDirector(MiniGameGUIDirector.GUIContainer.GetDialogDisplayImpl(),
                MiniGameGUIDirector.GUIContainer.questsPanel, MiniGameGUIDirector.MessagesContainer));
            m_questLogicHelper.ShowUserCurrentQuestsOnPanel();
            MiniGameGUIDirector.GUIContainer.questsPanel.Script.VisibilityButtonClicked += () =>
            {
                // XOR with true flips the flag: true becomes false and false becomes true, so the
                // button toggles the panel.
                MiniGameGUIDirector.GUIContainer.questsPanel.Script.Visibility ^= true;
            };
            // Quest changes reveal a hidden panel but never hide a visible one.
            m_questLogicHelper.QuestsPanelChanged += () =>
            {
                if (!MiniGameGUIDirector.GUIContainer.questsPanel.Script.Visibility)
                {
                    MiniGameGUIDirector.GUIContainer.questsPanel.Script.Visibility = true;
                }
            };
        }
        else
        {
            m_questLogicHelper.SetGUIDirector(new QuestGUIDirector(MiniGameGUIDirector.GUIContainer.GetDialogDisplayImpl(), MiniGameGUIDirector.MessagesContainer));
        }
    }

    private void InitFriends() {
        m_friendsLogicHelper = new FriendsLogicHelper("MiniGameLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
        m_friendsLogicHelper.SetGUIDirector(new FriendsGUIDirector(MiniGameGUIDirector.GUIContainer,
            MiniGameGUIDirector.MessagesContainer));
    }

    private void InitTutorial() {
        m_tutorialLogicHelper = new TutorialLogicHelper("MiniGameLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
        m_tutorialLogicHelper.SetGUIDirector(new TutorialGUIDirector(MiniGameGUIDirector.GUIContainer.GetDialogDisplayImpl()));
    }

    private void InitLottery() {
        m_lotteryLogicHelper = new LotteryLogicHelper("MiniGameLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
        m_lotteryLogicHelper.SetGUIDirector(new LotteryGUIDirector(MiniGameGUIDirector.GUIContainer,
            MiniGameGUIDirector.MessagesContainer));
    }

    private void InitBuy4MoneyLogicHelper() {
        m_buy4MoneyLogicHelper = new Buy4MoneyLogicHelper("MiniGameLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
        m_buy4MoneyLogicHelper.SetGUIDirector(new Buy4MoneyGUIDirector(MiniGameGUIDirector.GUIContainer, MiniGameGUIDirector.MessagesContainer));
    }

	private void InitGlobalTournaments() {
		m_globalTournamentsLogicHelper = new GlobalTournamentsLogicHelper("GlobalTournamentsLogicHelper" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
		m_globalTournamentsLogicHelper.SetGUIDirector(new GlobalTournamentsGUIDirector(MiniGameGUIDirector.GUIContainer, MiniGameGUIDirector.MessagesContainer));
	}

	private void InitPromos () {
		m_promoLogicHelper = new PromoLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
		m_promoLogicHelper.SetGUIDirector(new PromoGUIDirector(MiniGameGUIDirector.GUIContainer, MiniGameGUIDirector.MessagesContainer));
	}

	private void InitWhatsNew () {
		m_whatsNewLogicHelper = new WhatsNewLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
		m_whatsNewLogicHelper.SetGUIDirector(new WhatsNewGUIDirector(MiniGameGUIDirector.GUIContainer, MiniGameGUIDirector.MessagesContainer));
	}

    private void InitCrossPromotions() {
        m_crossPromotionLogicHelper = new CrossPromotionLogicHelper("CrossPromotionLogicHelper" + UnityEngine.Random.Range(0, Int32.MaxValue).ToString());
        m_crossPromotionLogicHelper.SetGUIDirector(new CrossPromotionGUIDirector(MiniGameGUIDirector.GUIContainer, MiniGameGUIDirector.MessagesContainer));
    }

	private void InitEmergencyEventsHandler() {
		// Global tournament sessions get their own emergency handler; every other mode, free
		// fishing included, uses the other one.
		if (SceneLoader.GameParams.GlobalTournament != null) {
			m_emergencyEventsHandler = new GTEmergencyEventsHandler (MiniGameGUIDirector.MessagesContainer);
		} else {
			m_emergencyEventsHandler = new PatientSessionEmergencyEventsHandler(MiniGameGUIDirector.MessagesContainer);
		}
	}

    private void InitResourcesSpender() {
        // The holder object carries the controller component; Init is then called through
        // GetInstance with the message container and two MiniGameGUIDirector methods as callbacks.
        GameObject guiControllerHolder = new GameObject();
        guiControllerHolder.AddComponent<ResourceSpendController>();
        ResourceSpendController.GetInstance().Init(MiniGameGUIDirector.MessagesContainer,
                                                   MiniGameGUIDirector.ShowAddMoreCoins,
                                                   MiniGameGUIDirector.ShowAddMoreCash);
    }

	private void Update () {
        // LoggingOut returns before UpdateCommon as well, so after logout there is no redraw, no
        // catching logic update and no popup check.
        if (m_gameState == GameState.LoggingOut) {
            return;
        }
        
        // The state's own work runs first, then UpdateCommon runs each frame in every state except
        // LoggingOut.
        switch (m_gameState) {
            case GameState.None:
                UpdateNone();
                break;
            case GameState.ReadyToCast:
                UpdateReadyToCast();
                break;
            // RequestingFish, ReviewingResult and ReportingResult do nothing per frame; they
            // advance only through server callbacks or player commands.
            case GameState.RequestingFish:
                RequestingFish();
                break;
            case GameState.Casting:
                UpdateCasting();
                break;
            case GameState.WaitingForBite:
                UpdateWaitingForBite();
                break;
            case GameState.Fighting:
                UpdateFighting();
                break;
            case GameState.ReviewingResult:
                ReviewingResult();
                break;
            case GameState.ReportingResult:
                ReportingResult();
                break;
        }
        
        UpdateCommon();
    }

    /// <summary>
    /// Needs m_competitionInstance to be set; it generates ten catchables at the scene's location,
    /// keeps only the fish among them for the player, and sets the competition length to ten
    /// seconds.
    /// </summary>
    private void GenerateDebugScoreForCompetition() {
        for (int i = 0; i < 10; ++i) {
            Minigame.FishingLocationWrapper location = new Minigame.FishingLocationWrapper(SceneLoader.GameParams.Location);
            Minigame.Catchable catchable = FishGenerationLogic.GenerateFishToCatch(location, null, null, null, null, null, 25, false);
            Minigame.FishInstance fish = catchable as Minigame.FishInstance;
            if (fish != null) {
                m_competitionInstance.Player.AddFish(fish);
            }
        }
        m_competitionInstance.Competition.competitionDurationSeconds = 10.0f;
    }

    /// <summary>
    /// Leave actions run for the old state and enter actions for the new one before m_gameState is
    /// assigned, so during an enter handler m_gameState still holds the previous state.
    /// </summary>
    private void SwitchToGameState(GameState gameState) {
        OnLeaveGameState(m_gameState);
        
        OnEnterGameState(gameState);
        m_gameState = gameState;
    }

    /// <summary>
    /// Receives the outgoing state before the enter handler runs; every case here is empty, so
    /// leaving a state has no side effects.
    /// </summary>
    private void OnLeaveGameState(GameState gameState) {
        switch (gameState) {
                case GameState.None:
                    break;
            
                case GameState.ReadyToCast:
                    break;
            
                case GameState.RequestingFish:
                    break;
            
                case GameState.Casting:
                    break;
            
                case GameState.WaitingForBite:
                    break;
            
                case GameState.Fighting:
                    break;
            
                case GameState.ReviewingResult:
                    break;
            
                case GameState.ReportingResult:
                    break;
        }
    }

    /// <summary>
    /// LoggingOut has no case, so switching to it only changes the field.
    /// </summary>
    private void OnEnterGameState(GameState gameState) {
        switch (gameState) {
            case GameState.None:
                OnEnterStateNone();
                break;
            
            case GameState.ReadyToCast:
                OnEnterStateReadyToCast();
                break;
            
            case GameState.RequestingFish:
                OnEnterStateRequestingFish();
                break;
            
            case GameState.Casting:
                OnEnterStateCasting();
                break;
            
            case GameState.WaitingForBite:
                OnEnterStateWaitingForBite();
                break;
            
            case GameState.Fighting:
                OnEnterStateFighting();
                break;
            
            case GameState.ReviewingResult:
                OnEnterStateReviewingResult();
                break;
            
            case GameState.ReportingResult:
                OnEnterStateReportingResult();
                break;
        }
    }

    private void UpdateNone() {
        // First frame only, because nothing switches back to None.
        SwitchToGameState(GameState.ReadyToCast);
    }

    /// <summary>
    /// The tournament end test runs only in ReadyToCast, so time running out mid-cast lets that
    /// cast finish before the session ends.
    /// </summary>
    private void UpdateReadyToCast() {
        UpdateFishfinder();
        CheckFinishTournament();
    }

    /// <summary>
    /// Unlike the dialog-guarded checks, this one runs regardless of an open dialog or session
    /// mode, and its four tests are independent, so several friend dialogs can be requested in the
    /// same frame.
    /// </summary>
    private void CheckFriends() {
        if (m_friendsLogicHelper == null)
            return;

        if (m_friendsLogicHelper.IsFriendRequestsAvailable()) {
            m_friendsLogicHelper.ShowFriendRequestDialog();
        }
        if (m_friendsLogicHelper.IsFriendResponseAvailable()) {
            m_friendsLogicHelper.ShowFriendResponseDialog();
        }
        if (m_friendsLogicHelper.IsPendingFBFriendRequestAvailable()) {
            m_friendsLogicHelper.ShowPendingFBFriendRequestDialog();
        }
        if (m_friendsLogicHelper.IsFriendRemoveEventAvailable()) {
            m_friendsLogicHelper.ShowFriendRemoveDialog();
        }
    }

    private void CheckBuy4Money() {
		// Skips while any dialog is open so popups appear one at a time; UpdateCommon's call order
		// then decides which waiting popup goes first.
		if (MiniGameGUIDirector.GUIContainer == null || MiniGameGUIDirector.GUIContainer.GetActiveDialog() != null) {
            return;
        }
        if (m_buy4MoneyLogicHelper == null) {
            return;
        }

        // A newly purchased product takes precedence; restoring a pending transaction is
        // considered only when there is none.
        if (m_buy4MoneyLogicHelper.CanFetchNewPurchasedProduct()) {
            m_buy4MoneyLogicHelper.ShowNewPurchasedProduct();
        } else if (m_buy4MoneyLogicHelper.ShouldProceedPendingTransaction()) {
            // Runs as a coroutine on this MonoBehaviour, so Unity stops it if the object is
            // destroyed.
            StartCoroutine(m_buy4MoneyLogicHelper.RestorePendingTransaction());
        }
    }

    private void CheckQuests() {
		if (MiniGameGUIDirector.GUIContainer == null || MiniGameGUIDirector.GUIContainer.GetActiveDialog() != null) {
            return;
        }
        if (m_tournamentInstance != null || m_competitionInstance != null || m_globalTournamentInstance != null)
        {
            return;
        }
        if (m_questLogicHelper == null) {
            return;
        }
        // A completed quest's prize is shown before any new quest begins, and at most one of the
        // two happens per frame.
        if (m_questLogicHelper.IsNewCompletedQuestsAvailable()) {
            m_questLogicHelper.ShowCompletedQuestPrize();
        } else if (m_questLogicHelper.IsNewQuestsAvailable()) {
            m_questLogicHelper.BeginNewQuest();
        }
    }

    private void CheckLottery() {
        // Lottery prizes appear only in free fishing; this check does not wait for an open dialog
        // to close.
        if (m_tournamentInstance != null || m_competitionInstance != null || m_globalTournamentInstance != null)
        {
            return;
        }
        if (m_lotteryLogicHelper == null) {
            return;
        }
        if (m_lotteryLogicHelper.IsNextDayInRowBecame()) {
            m_lotteryLogicHelper.ShowLotteryPrize();
        }
    }

	private void CheckPromos () {
		if (MiniGameGUIDirector.GUIContainer == null || MiniGameGUIDirector.GUIContainer.GetActiveDialog() != null) {
			return;
		}
		
		if (m_promoLogicHelper == null) {
			return;
		}
		
		if (m_promoLogicHelper.ShouldShowPromo()) {
			m_promoLogicHelper.ShowPromoScreen();
		}
	}

	private void CheckWhatsNew () {
		if (MiniGameGUIDirector.GUIContainer == null || MiniGameGUIDirector.GUIContainer.GetActiveDialog() != null) {
			return;
		}
		
		if (m_whatsNewLogicHelper == null) {
			return;
		}
		
		if (m_whatsNewLogicHelper.ShouldShowWhatsNew()) {
			m_whatsNewLogicHelper.ShowWhatsNewScreen();
		}
	}

    private void CheckCrossPromotionRewards() {
        if (MiniGameGUIDirector.GUIContainer == null || MiniGameGUIDirector.GUIContainer.GetActiveDialog() != null) {
            return;
        }
        if (m_crossPromotionLogicHelper == null) {
            return;
        }
        if (m_crossPromotionLogicHelper.IsCrossPromotionRewardAvailable()) {
            m_crossPromotionLogicHelper.ShowCrossPromotionReward();
        }
    }

	private void CheckGlobalTournaments() {
		if (MiniGameGUIDirector.GUIContainer == null || MiniGameGUIDirector.GUIContainer.GetActiveDialog() != null) {
			return;
		}
		if (m_globalTournamentsLogicHelper == null) {
			return;
		}
		// Global tournament results are shown only in free fishing, never during any tournament or
		// competition.
		if (m_tournamentInstance == null && m_globalTournamentInstance == null && m_competitionInstance == null && m_globalTournamentsLogicHelper.IsGlobalTournamentResultAvailable()) {
			m_globalTournamentsLogicHelper.ShowGlobalTournamentResult();
		}
	}

    private void UpdateFishfinder() {
        // Fish finders are not allowed in global tournaments: an equipped one triggers a GUI
        // notice and is unequipped, and no preview is generated.
        if (m_globalTournamentInstance != null) {
            if (m_profile.Inventory.FishFinder != null) {
                MiniGameGUIDirector.OnUsingFishFinderInGT();
                m_profileManager.UnequipFishFinder();
            }
            return;
        }
        // An empty finder is discarded before the regeneration test; for example, a charge of 1
        // drops to 0 on a cast, and on returning to ReadyToCast the finder is thrown out.
        if (m_profile.Inventory.FishFinder != null && m_profile.Inventory.FishFinder.Charge <= 0) {
            m_profileManager.ThrowOutCurrentFishFinder();
        }
        if (m_profile.Inventory.FishFinder != null) {
            // Fishfinder is equipped, change fish every 3 seconds
            if (MainTimer.Now.CompareTo(m_lastSonarFishChange + TimeSpan.FromSeconds(CatchableGenerationConstants.FishFinderChangePeriod)) > 0) {
                m_lastSonarFishChange = MainTimer.Now;
                // Uses the same generator as a real cast but forces no species or loot, so the
                // preview reflects the current gear, chum, level and location.
                m_sonarCatchable = CatchableGenerationLogic.GenerateCatchableToCatch(m_location,
                                                                                     m_profile.Inventory,
                                                                                     GetWorkingChums(),
                                                                                     m_profile.Level,
                                                                                     null,
                                                                                     false,
                                                                                     false);
                if (m_sonarCatchable is CrapInstance) {
                    // Fish finder doesn't show a crap
                    m_sonarCatchable = null;
                }
                // The GUI gets null when crap was drawn, which clears the previous preview.
                MiniGameGUIDirector.OnChangeSonarCatchable(m_sonarCatchable);
            }
        }
    }

    /// <summary>
    /// Each mode has its own end test: tournaments and competitions end when their time runs out
    /// while fishing is still on, global tournaments when no casts remain.
    /// </summary>
    private void CheckFinishTournament() {
        if (m_tournamentInstance != null) {
            if (m_tournamentInstance.TimeToFinish <= TimeSpan.FromSeconds(0)
                && m_tournamentInstance.IsFishing) {
                m_tournamentInstance.StopFishing();
                m_tournamentInstance.DestroyBots();
                // Prizes are granted before the GUI hears of the end and before the win and end
                // events are raised.
                ReceiveTournamentPrizes();
                MiniGameGUIDirector.OnTournamentEnd();

                // Place 0 is first place, so only the winner raises the win event.
                if (m_tournamentInstance.PlayerPlace == 0) {
                    GameEventsManager.SharedInstance.OnTournamentWasWon(m_tournamentInstance.Tournament);
                }

                GameEventsManager.SharedInstance.OnTournamentWasEnded(m_tournamentInstance.Tournament, m_tournamentInstance.PlayerPlace);
            }
        } else if (m_competitionInstance != null) {
            if (m_competitionInstance.TimeToFinish <= TimeSpan.FromSeconds(0) && m_competitionInstance.IsFishing) {
                m_competitionInstance.StopFishing();
                
                // The result event is raised with the visited friend's user and the player's place
                // before any record is saved.
                GameEventsManager.SharedInstance.OnRecordCompetitionResultReceived(FriendVisitingManager.GetInstance().FriendUser, m_competitionInstance.PlayerPlace);

                bool isNewRecord = false;
                // Needs positive points and a place from 0 to MAX_RECORDS - 1; a zero-point result
                // is never offered as a record.
                if (m_competitionInstance.Player.Points > 0f && m_competitionInstance.PlayerPlace < UPRecordsProperty.MAX_RECORDS) // top results 
                {
                    // One timestamp is shared by the stored record and the posted event, so both
                    // carry the same time.
                    DateTime createdAt = MainTimer.Now;
                    isNewRecord = UserProfileManager.GetInstance().Records.TryAddMyRecord(m_competitionInstance.Competition.competitionOwnerId,
                                                                                          m_competitionInstance.Competition.recordsBuildingUID,
                                                                                          m_competitionInstance.Player.Points,
                                                                                          m_competitionInstance.PlayerPlace,
                                                                                          createdAt,
                                                                                          true);
                    if (isNewRecord)                                                                                     
                    {
                        UPRecordSetEvent recordEvent = new UPRecordSetEvent(m_competitionInstance.Competition.competitionOwnerId,
                                                                            m_competitionInstance.Competition.recordsBuildingUID,
                                                                            UserProfileManager.GetInstance().GetProfile().UserId,
                                                                            UserProfileManager.GetInstance().GetProfile().Profile.Name,
                                                                            m_competitionInstance.Player.Points,
                                                                            createdAt);
                        // Posted to the competition owner's id; both callbacks only log the
                        // outcome.
                        UserSessionManager.GetInstance().PostCustomEvent(recordEvent.OwnerId, recordEvent,
                                                                         (result) => { 
                                                                             LOG.Warn("PostCustomEvent UPRecordSetEvent success");
                                                                         },
                                                                         (error) => {
                                                                             LOG.Warn("PostCustomEvent failed: " + error.ErrorDescription);
                                                                         });
                    }    
                }

                // isNewRecord stays false when the thresholds were not met or TryAddMyRecord
                // returned false.
                MiniGameGUIDirector.OnRecordCompetitionEnd(isNewRecord);
            }
        } else if (m_globalTournamentInstance != null) {
            // IsFishing is cleared before finishing, so this branch fires once even though the
            // check repeats every ReadyToCast frame.
            if (m_globalTournamentInstance.CastsLeft <= 0 && m_globalTournamentInstance.IsFishing)
            {
                m_globalTournamentInstance.IsFishing = false;
				FinishGlobalTournament ();
            }
        }
    }
    
	/// <summary>
	/// Finishes the global tournament: show prize win dialog & close session
	/// </summary>
	private void FinishGlobalTournament() {
		MiniGameGUIDirector.OnGlobalTournamentEnd();
    }
    
    private void ReceiveTournamentPrizes() {
        // Uses the player's place at the moment fishing stopped.
        UserProfileManager.GetInstance().Tournaments.FinishTournamentAtPlace(m_tournamentInstance.Tournament, m_tournamentInstance.PlayerPlace);
    }

    /// <summary>
    /// Copies the FishFood of each working chum in the same order; with no working chum the result
    /// is an empty array.
    /// </summary>
    private FishFood[] GetWorkingChums() {
        UPWorkingFishFood[] workingChums = WorkingFishFoods;
        FishFood[] chums = new FishFood[workingChums.Length];
        for(int i = 0; i < chums.Length; ++i) {
            chums[i] = workingChums[i].FishFood;
        }
        return chums;
    }
    
    private void RequestingFish() {
        
    }

    private void UpdateCasting() {
        // Casting lasts a single frame: its enter handler did the generation and costs, and the
        // next Update moves on to WaitingForBite.
        SwitchToGameState(GameState.WaitingForBite);
    }

    private void UpdateWaitingForBite() {
        // Waits until the catching logic reports the fish is being played, which starts the fight.
        if (m_catchingLogic != null && m_catchingLogic.GameState == CatchingLogic.FishingState.PlayingWithFish) {
            SwitchToGameState(GameState.Fighting);
        }
    }

    private void UpdateFighting() {
        // Global tournament results go through ReportingResult so the server sees the catch first;
        // other modes go straight to review. The aggressive effect check also runs in the frame
        // that switches away.
        if (m_catchingLogic.GameState == CatchingLogic.FishingState.Done) {
            if (m_globalTournamentInstance == null) {
                SwitchToGameState(GameState.ReviewingResult);
            } else {
                SwitchToGameState(GameState.ReportingResult);
            }
        }

        CheckPlayAggressiveEffect();
    }

    /// <summary>
    /// Fires only on the change from not aggressive to aggressive; m_prevAggressive then keeps the
    /// effect from repeating while aggression lasts.
    /// </summary>
    private void CheckPlayAggressiveEffect() {
        if (IsFishAggressive && !m_prevAggressive) {
            AudioManager.GetInstance().PlaySound(AudioManager.Effects.FishAggressive);
            MiniGameGUIDirector.OnFishAggressive();
        }
        m_prevAggressive = IsFishAggressive;
    }

    private void ReviewingResult() {
        
    }
    
    private void ReportingResult() {
        
    }
    
    private void UpdateCommon() {
        // Redraw runs before the catching logic advances, so each frame draws the values left by
        // the previous step.
        MiniGameGUIDirector.Redraw();

        if (m_catchingLogic != null) {
            // Time.deltaTime drives the line and fish simulation, so it advances in step with the
            // frame time.
            m_catchingLogic.Update(Time.deltaTime);
        }

		// Call order sets popup priority: once one of the dialog-guarded checks opens a dialog,
		// the guarded checks after it skip until it closes.
		CheckWhatsNew ();
        CheckLottery();
        CheckFriends();
        CheckBuy4Money();
        CheckQuests();
		CheckPromos();
		CheckGlobalTournaments();
        CheckCrossPromotionRewards();
    }

    private void OnEnterStateNone() {
        // None is only the startup value, so reaching this handler through SwitchToGameState
        // signals a logic error.
        LOG.Error("Switching to state None, what means error in logic");
    }

    private void OnEnterStateReadyToCast() {
        MiniGameGUIDirector.OnEnterStateReadyToCast();
    }
    
    private void OnEnterStateRequestingFish() {
        // Global tournament only: the throbber stays up until one of the three callbacks answers
        // the server request.
        MiniGameGUIDirector.OnEnterStateRequestingFish();
        MiniGameGUIDirector.ShowThrobber();
        m_globalTournamentInstance.RequestCatchable(OnCatchableGenerated, OnSessionOver, OnFailGenerateCatchable);
    }

    /// <summary>
    /// Generates new catchable if necessary
    /// </summary>
    private void OnEnterStateCasting() {
        MiniGameGUIDirector.OnEnterStateCasting();

        FishSpecies fishSpecies = null;
        bool isCatchableLoot = false;
        
        // The preview is consumed here so the cast matches it: loot forces loot, a fish forces its
        // species, and the preview is cleared so it is used for only this cast.
        if (m_sonarCatchable != null) {
            if (m_sonarCatchable is LootInstance) {
                isCatchableLoot = true;
            } else {
                // Any non-loot preview is treated as a fish because UpdateFishfinder already
                // replaced crap previews with null.
                FishInstance fish = (FishInstance)m_sonarCatchable;
                fishSpecies = fish.SpecieOfFish;
            }
            m_sonarCatchable = null;
        }
        // In global tournaments m_toCatch was already set by OnCatchableGenerated before this
        // state was entered.
        if (m_globalTournamentInstance == null) {
            m_toCatch = CatchableGenerationLogic.GenerateCatchableToCatch(m_location,
                                                                          m_profile.Inventory,
                                                                          GetWorkingChums(),
                                                                          m_profile.Level,
                                                                          fishSpecies,
                                                                          isCatchableLoot,
                                                                          shouldCatchStrongFish());
        }
        
        // Deincrease player stamina at once
        int staminaDecrease = m_profileManager.GetStaminaDecreaseValueForCast(m_location.IsHot);
        ResourceSpendController.GetInstance().SpendStamina(staminaDecrease);
        
        // Deincrease fishfinder charge at once
        if (m_profile.Inventory.FishFinder != null) {
            // One charge per cast; UpdateFishfinder discards the finder once the charge reaches 0.
            m_profile.Inventory.FishFinder.Charge -= 1;
        }
    }

    /// <summary>
    /// True only in free fishing while the catching tutorial quest is not completed but is active
    /// with its first step counted and its second not yet; the flag goes to catch generation for
    /// this cast.
    /// </summary>
    private bool shouldCatchStrongFish() {
        if (m_tournamentInstance != null || m_competitionInstance != null || m_globalTournamentInstance != null) {
            return false;
        }
        bool isTutorialCompleted = UserProfileManager.GetInstance().GetProfile().Profile.QuestsCompleted.GetObjectByIdentifier("quest.qFishingCatchingTutorial") != null;
        UPQuest tutorialQuest = UserProfileManager.GetInstance().GetProfile().Profile.Quests.GetObjectByIdentifier("quest.qFishingCatchingTutorial");
        // Needs at least two states on the quest; for example, States[0].Number 1 and
        // States[1].Number 0 mean the catch step is pending, giving true.
        bool isTutorialCatchPending = tutorialQuest != null && tutorialQuest.States[0].Number != 0 && tutorialQuest.States[1].Number == 0;
        return !isTutorialCompleted && isTutorialCatchPending;
    }

    private void OnEnterStateWaitingForBite() {
        MiniGameGUIDirector.OnEnterStateWaitingForBite();
        
        // A fresh CatchingLogic per cast replaces the previous one and starts from the current
        // target, gear and location.
        m_catchingLogic = new CatchingLogic(m_toCatch, m_profile.Inventory, m_location);
    }
    
    private void OnEnterStateFighting() {
        MiniGameGUIDirector.OnEnterStateFighting();

        AudioManager.GetInstance().PlaySound(AudioManager.Effects.FishBite);
        
        // Reset so that a fish already aggressive when it bites still triggers the effect on the
        // first fighting frame.
        m_prevAggressive = false;
    }

    private void OnEnterStateReviewingResult() {
        MiniGameGUIDirector.OnEnterStateReviewingResult();
        
        // Every failure costs the current bait or lure; a broken line also breaks the reel, a
        // broken rod breaks the rod, and each of these four raises the escaped event. NotDecided
        // matches no branch and changes nothing.
        if (GameResult == CatchingLogic.FishingResult.FishTooBig) {
            m_profileManager.LoseCurrentBaitOrLureAndCheckSwitchNext();
            GameEventsManager.SharedInstance.OnFishWasEscaped();
        } else if (GameResult == CatchingLogic.FishingResult.FishLost) {
            m_profileManager.LoseCurrentBaitOrLureAndCheckSwitchNext();
            GameEventsManager.SharedInstance.OnFishWasEscaped();
        } else if (GameResult == CatchingLogic.FishingResult.LineIsBroken) {
            m_profileManager.LoseCurrentBaitOrLureAndCheckSwitchNext();
            m_profileManager.BreakCurrentReelAndSwitchToNext();
            GameEventsManager.SharedInstance.OnFishWasEscaped();
        } else if (GameResult == CatchingLogic.FishingResult.RodIsBroken) {
            m_profileManager.LoseCurrentBaitOrLureAndCheckSwitchNext();
            m_profileManager.BreakCurrentRodAndSwitchToNext();
            GameEventsManager.SharedInstance.OnFishWasEscaped();
        } else if (GameResult == CatchingLogic.FishingResult.FishRelesed) {
            // Bait consumed with Lure, consumed without lure
            m_profileManager.LoseCurrentBaitOrLureAndCheckSwitchNext();
        } else if (GameResult == CatchingLogic.FishingResult.FishCought) {
            // Statistics record the fish with the gear used; lure and bait types are read with as,
            // giving null when absent or of another type.
            if (m_toCatch is FishInstance) {
                FishInstance fish = (FishInstance)m_toCatch;
                List<FishFood> fishFoodList = new List<FishFood>();
                // Working chums are read again from the profile manager here, not from
                // GetWorkingChums, to fill the statistics record.
                foreach (UPWorkingFishFood userChums in m_profileManager.GetWorkingChumsForCurrentLocation()) {
                    fishFoodList.Add(userChums.FishFood);
                }
                m_profileManager.AddFishCoughtToStatistics(fish.SpecieOfFish, fish.Weight, fish.HasHardRoe, fish.IsTrothy, 
                    m_location.Location, 
                    m_profile.Inventory.Bait.Lure == null ? null : m_profile.Inventory.Bait.Lure.BaseItemType as Lure,
                    m_profile.Inventory.Bait.Baits == null ? null : m_profile.Inventory.Bait.Baits.BaseItemType as Baits,
                    fishFoodList.ToArray(),
                    m_profile.Inventory.ReelAndLine.BaseItemType as ReelAndLine, 
                    m_profile.Inventory.Rod.BaseItemType as Rod);

                // The fish also goes into the active mode's bag; free fishing has no bag, so only
                // the statistics and the later player choice apply.
                if (m_tournamentInstance != null) {
                    m_tournamentInstance.Player.Bag.AddFish(m_toCatch as FishInstance);
                } else if (m_competitionInstance != null) {
                    m_competitionInstance.AddFishToPlayerBag(m_toCatch as FishInstance);
                } else if (m_globalTournamentInstance != null) {
                    m_globalTournamentInstance.AddFishToPlayerBag(m_toCatch as FishInstance);
                }
                
            } else if (m_toCatch is LootInstance) {
                m_profileManager.AddLootCoughtToStatistics(m_location.Location);
            }
            
            // After a catch the equipped item is used up only when the bait wrapper reports
            // IsBait.
            if (m_profile.Inventory.Bait.IsBait) {
                m_profileManager.LoseCurrentBaitOrLureAndCheckSwitchNext();
            }
        }
    }

    private void OnEnterStateReportingResult() {
        MiniGameGUIDirector.OnEnterStateReportingResult();

        // Only a caught fish is reported to the server; loot, crap and any failure skip straight
        // to review.
        if (GameResult == CatchingLogic.FishingResult.FishCought && m_toCatch is FishInstance) {
            m_globalTournamentInstance.ReportCatch(OnFishCatchReported, OnSessionOver, OnFailReportCatch);
            MiniGameGUIDirector.ShowThrobber();
        } else {
            SwitchToGameState(GameState.ReviewingResult);
        }
    }

    private void OnCatchableGenerated(Catchable catchable) {
        // m_toCatch must be set before entering Casting, whose enter handler skips generation in
        // global tournaments.
        m_toCatch = catchable;
        SwitchToGameState(GameState.Casting);
        MiniGameGUIDirector.HideThrobber();
    }

    private void OnFishCatchReported() {
        // The catch is reviewed only after the server acknowledges the report.
        SwitchToGameState(GameState.ReviewingResult);
        MiniGameGUIDirector.HideThrobber();
    }

    private void OnSessionOver() {
		// Ends the global tournament the same way as running out of casts in
		// CheckFinishTournament.
		FinishGlobalTournament();
        MiniGameGUIDirector.HideThrobber();
    }

    private void OnFailGenerateCatchable(USRequestGlobalTournamentFishError.ErrorCode code) {
        // The listed codes show the critical error dialog with LoadManagementScene as its
        // follow-up and log the code; the throbber is hidden for every code.
        switch (code) {
            case USRequestGlobalTournamentFishError.ErrorCode.UnknownError:
            case USRequestGlobalTournamentFishError.ErrorCode.ParsingError:
            case USRequestGlobalTournamentFishError.ErrorCode.RodIsNotSet:
            case USRequestGlobalTournamentFishError.ErrorCode.ReelIsNotSet:
            case USRequestGlobalTournamentFishError.ErrorCode.BaitsIsNotSet:
                MiniGameGUIDirector.OnCriticalErrorInGTAPI(LoadManagementScene);
                LOG.Error("OnFailGenerateCatchable " + code);
                break;
        }
        MiniGameGUIDirector.HideThrobber();
    }
    
    private void OnFailReportCatch(USBaseSessionalRequestError.ErrorCode code) {
        switch (code) {
            case USBaseSessionalRequestError.ErrorCode.UnknownError:
            case USBaseSessionalRequestError.ErrorCode.ParsingError:
                MiniGameGUIDirector.OnCriticalErrorInGTAPI(LoadManagementScene);
                LOG.Error("OnFailReportCatch " + code);
                break;
        }
        MiniGameGUIDirector.HideThrobber();
    }

	private void OnLogout() {
        // LoggingOut has no enter handler, and Update stops all per-frame work once it is set.
        SwitchToGameState(GameState.LoggingOut);

        UserSessionManager userSessionManager = UserSessionManager.GetInstance();
		// Both subscriptions are removed, so a second event does not run OnLogout again.
		userSessionManager.SessionExpiredEvent -= OnLogout;
		userSessionManager.LogoutEvent -= OnLogout;
	}
	
    #region Public

    /// <summary>
    /// This and the next few properties pass through CatchingLogic values and return 0 before the
    /// first cast of the scene.
    /// </summary>
    public float LineLength {
        get {
            if (m_catchingLogic != null) {
                return m_catchingLogic.LineLength;
            } else {
                return 0;
            }
        }
    }

    public float LineTension {
        get {
            if (m_catchingLogic != null) {
                return m_catchingLogic.LineTension;
            } else {
                return 0;
            }
        }
    }

    public float MaxSafeLineTension {
        get {
            if (m_profile != null &&
                m_profile.Inventory.ReelAndLine != null &&
                m_profile.Inventory.Rod != null) {
                // The weaker of reel strength and rod power sets the limit; for example, strength
                // 8 and power 5 give 5, and CheckPlayReelSound compares LineTension with it.
                return Mathf.Min(m_profile.Inventory.ReelAndLine.Strenght, m_profile.Inventory.Rod.Power);
            } else {
                return 1f; // Must be non null in order to avoid divide by zero
            }
        }
    }
    
    public float ReelOffDegree {
        get {
            if (m_catchingLogic != null) {
                return m_catchingLogic.ReelOffDegree;
            } else {
                return 0f;
            }
        }
        // Writes are ignored until a cast has created catching logic.
        set {
            if (m_catchingLogic != null) {
                m_catchingLogic.ReelOffDegree = value;
            }
        }
    }

    /// <summary>
    /// Like the other fish-only properties below, it casts m_toCatch to FishInstance when it is
    /// set, so callers should check IsCatchableFish first; loot or crap would fail the cast.
    /// </summary>
    public bool FishHardRoe {
        get {
            if (m_toCatch != null) {
                return ((FishInstance)m_toCatch).HasHardRoe;
            } else {
                return false;
            }
        }
    }

    public bool FishIsTrothy {
        get {
            if (m_toCatch != null) {
                return ((FishInstance)m_toCatch).IsTrothy;
            } else {
                return false;
            }
        }
    }

    public bool FishIsLegend {
        get {
            if (m_toCatch != null) {
                return ((FishInstance)m_toCatch).IsUnique;
            } else {
                return false;
            }
        }
    }

    public bool FishIsMonster {
        get {
            if (m_toCatch != null) {
                return ((FishInstance)m_toCatch).IsMonster;
            } else {
                return false;
            }
        }
    }

    public float FishStrenght {
        get {
            if (m_catchingLogic != null) {
                return m_catchingLogic.FishStrength;
            } else {
                return 0;
            }
        }
    }

    public bool IsFishAggressive {
        get {
            if (m_catchingLogic != null) {
                return m_catchingLogic.IsFishAgressive;
            }
            return false;
        }
    }

    public float MaxFishStrenght {
        get {
            if (m_toCatch != null) {
                // Works for any catchable type, because Strenght is read from the base type.
                return m_toCatch.Strenght;
            } else {
                return 0;
            }
        }
    }

    public CatchingLogic.FishingResult GameResult {
        get {
            if (m_catchingLogic != null) {
                return m_catchingLogic.GameResult;
            } else {
                // NotDecided is returned before the first cast; OnEnterStateReviewingResult
                // matches no branch for it.
                return CatchingLogic.FishingResult.NotDecided;
            }
        }
    }

    public string CatchableName {
        get {
            if (m_toCatch != null) {
                if (m_toCatch is FishInstance) {
                    return ((FishInstance)m_toCatch).SpecieOfFish.XmlModel.Name;
                } else if (m_toCatch is LootInstance) {
                    return ((LootInstance)m_toCatch).LootItem.XmlModel.Title;
                } else {
                    // Reached for a catchable that is neither fish nor loot, such as crap; the
                    // assert fires and an empty name is returned.
                    Debug.Assert(false, "Name is asked not from item or fish.");
                    return String.Empty;
                }
            } else {
                return String.Empty;
            }
        }
    }

    public float CatchableWeight {
        get {
            if (m_toCatch != null) {
                return m_toCatch.Weight;
            } else {
                return 0;
            }
        }
    }

    public int CatchableExperience {
        get {
            if (m_toCatch != null) {
                return m_toCatch.Experience;
            } else {
                return 0;
            }
        }
    }

    public Asset CatchableAsset {
        get {
            if (m_toCatch != null) {
                return m_toCatch.CatchableAsset;
            } else {
                return null;
            }
        }
    }
    
    public FishSpecies FishSpecies {
        get {
            if (m_toCatch != null && m_toCatch is FishInstance) {
                return (m_toCatch as FishInstance).SpecieOfFish;
            } else {
                return null;
            }
        }
    }

    /// <summary>
    /// Searches every loot collection and returns the title of the first that lists the caught
    /// loot's id; a not-found text is returned when none does, and null when the catch is not loot.
    /// </summary>
    public string CollectionNameForCurrentCatchable {
        get {
            if (m_toCatch is LootInstance) {
                LootsCollection[] collections = CatalogManager.Shared.LootsCollectionsManager.GetAllLootsCollections();
                foreach (var collection in collections) {
                    foreach (var loot in collection.Loots) {
                        if (loot.XmlModel.id.Equals(((LootInstance)m_toCatch).LootItem.XmlModel.id)) {
                            return collection.XmlModel.Title;
                        }
                    }
                }
                return "Collection for loot not found";
            } else {
                return null;
            }
        }
    }

    public int FishExpBonus {
        get {
            if (m_toCatch != null) {
                return ((FishInstance)m_toCatch).ExpBonus;
            } else {
                return 0;
            }
        }
    }

    public int FishPrice {
        get {
            if (m_toCatch != null) {
                return ((FishInstance)m_toCatch).Price;
            } else {
                return 0;
            }
        }
    }

    public bool IsFishPriceShiners {
        get {
            if (m_toCatch != null) {
                return ((FishInstance)m_toCatch).IsShinerPrice;
            } else {
                return false;
            }
        }
    }

    public bool IsFishRecordFish {
        get {
            // Equal weight counts as a record, since the test is greater than or equal to the
            // heaviest weight stored for the species.
            return m_toCatch != null && ((FishInstance)m_toCatch).Weight >= m_profileManager.GetMaxWeightCoughtForSpecie(((FishInstance)m_toCatch).SpecieOfFish);
        }
    }

    public bool IsCatchableFish {
        get {
            return m_toCatch != null && m_toCatch is FishInstance;
        }
    }

    public bool IsCatchableLoot {
        get {
            return m_toCatch != null && m_toCatch is LootInstance;
        }
    }

    public bool IsCatchableCrap {
        get {
            return m_toCatch != null && m_toCatch is CrapInstance;
        }
    }

    public bool IsLootContainerBuildingBuilt {
        get {
            // Returns the same test OnDismissItemResult uses before adding loot to the inventory.
            return m_profileManager.CanAddLootToInventory();
        }
    }

    public bool IsFishFinderTurnedOn {
        get {
            // The finder counts as on whenever one is equipped, whatever its charge.
            return m_profile.Inventory.FishFinder != null;
        }
    }

    public int FishFinderMaxEnergy {
        get {
            if (m_profile.Inventory.FishFinder != null) {
                return m_profile.Inventory.FishFinder.ChargableType.MaxCharge;
            }
            return 0;
        }
    }

    public int FishFinderCurrentEnergy {
        get {
            if (m_profile.Inventory.FishFinder != null) {
                return m_profile.Inventory.FishFinder.Charge;
            } else {
                return 0;
            }
        }
    }

    public int BaitsAmount {
        get {
            if (m_profile.Inventory.Bait != null) {
                return m_profile.Inventory.Bait.Amount;
            }
            return 0;
        }
    }

    public BaitWrapper Baits {
        get { return m_profile.Inventory.Bait; }
    }
    
    public bool CanChangeBaits {
        get {
            // True with several baits owned, or exactly one owned and none equipped; for example,
            // one owned and equipped gives false because there is nothing to switch to.
            return m_profile.OwnedBaits.Length > 1 || (m_profile.OwnedBaits.Length == 1 && Baits == null);
        }
    }

    public UPRod CurrentRod {
        get { return m_profile.Inventory.Rod; }
    }

    public UPReelAndLine CurrentReel {
        get { return m_profile.Inventory.ReelAndLine; }
    }

    public int Stamina {
        get {
            return m_profile.Stamina;
        }
    }

    public int MaxStamina {
        get {
            return m_profileManager.Resource.GetMaxStamina();
        }
    }

    public int SecondsTillStaminaIncrease {
        get {
            return m_profileManager.Resource.GetSecondsTillStaminaIncrease();
        }
    }
    
    public int Energy	{
        get {
            return m_profile.Energy;
        }
    }
    
    public int MaxEnergy {
        get {
            return m_profileManager.Resource.GetMaxEnergy();
        }
    }
    
    public int SecondsTillEnergyIncrease {
        get {
            return m_profileManager.Resource.GetSecondsTillEnergyIncrease();
        }
    }
    
    public int Coins {
        get { return m_profile.Coins; }
    }

    public int Money {
        get { return m_profile.Money; }
    }
    
    public int Experience {
        get {
            return m_profile.Experience;
        }
    }

    public int ExpToNextLevel	{
        get {
            return m_profileManager.Resource.GetExperienceToNextLevel();
        }
    }

    public int Level {
        get { return m_profile.Level; }
    }

    public FishingLocationFeatureDescription[] LocationFeatures {
        get {
            return m_location.FeatureDescriptions;
        }
    }

    public UPWorkingFishFood[] WorkingFishFoods {
        get {
            return m_profileManager.GetWorkingChumsForCurrentLocation();
        }
    }

    public TournamentInstance CurrentTournament {
        get { return m_tournamentInstance; }
    }

    public RecordCompetitionInstance CurrentRecordCompetition {
        get { return m_competitionInstance; }
    }

    public GlobalTornamentInstance CurrentGlobalTournament {
        get { return m_globalTournamentInstance; }
    }
    
    #endregion
    
    #region Command handlers
    
    /// <summary>
    /// Outside the three handled states the cast button does nothing, which also blocks casting
    /// during requests, casting frames and result review.
    /// </summary>
    public void OnCast() {
        switch (m_gameState) {
            case GameState.ReadyToCast: {
                    // Same cost computation as OnEnterStateCasting, where the stamina is actually
                    // spent; a shortfall is handed to the resource controller and the cast is
                    // refused.
                    int staminaDecrease = m_profileManager.GetStaminaDecreaseValueForCast(m_location.IsHot);
                    if (!ResourceSpendController.GetInstance().CanSpendStamina(staminaDecrease)) {
                        ResourceSpendController.GetInstance().HandleNotEnoughStamina();
                        break;
                    }
                    if (!m_profileManager.CanCastWithCurrentInventory()) {
                        // The reason names the first missing item checked in order rod, reel, then
                        // bait; bait is reported whenever rod and reel are both present.
                        MiniGameGUIDirector.OnCastWithIncompleteSetReason reason;
                        if (m_profile.Inventory.Rod == null) {
                            reason = MiniGameGUIDirector.OnCastWithIncompleteSetReason.Rod;
                        } else if (m_profile.Inventory.ReelAndLine == null) {
                            reason = MiniGameGUIDirector.OnCastWithIncompleteSetReason.Reel;
                        } else {
                            reason = MiniGameGUIDirector.OnCastWithIncompleteSetReason.Bait;
                        }
                        MiniGameGUIDirector.OnCastWithIncompleteSet(reason);
                        break;
                    }
                    // Global tournaments must ask the server for the catch before casting.
                    if (m_globalTournamentInstance == null) {
                        SwitchToGameState(GameState.Casting);
                    } else {
                        SwitchToGameState(GameState.RequestingFish);
                    }
                }
                break;
                // Cast during the wait releases the line and returns straight to ReadyToCast with
                // no result review.
                case GameState.WaitingForBite:
                    m_catchingLogic.FishReleasedByPlayer();
                    SwitchToGameState(GameState.ReadyToCast);
                    break;
                // Cast during the fight releases the fish and goes to review, where the result is
                // handled like any other.
                case GameState.Fighting:
                    m_catchingLogic.FishReleasedByPlayer();
                    SwitchToGameState(GameState.ReviewingResult);
                    break;
        }
    }
    
    public void OnReelTurn(float angle) {
        if (m_catchingLogic != null) {
            m_catchingLogic.RealTurned(angle);
        }

        CheckPlayReelSound(angle);
    }
    
    /// <summary>
    /// Plays one sound each time the summed angle passes 30 in either direction, then restarts from
    /// zero; turns of 12, 12 and 10 reach 34 and play once, while turns in opposite directions
    /// cancel out.
    /// </summary>
    public void CheckPlayReelSound(float angle) {
        m_reelAngle += angle;
        if (Mathf.Abs(m_reelAngle) > 30) {
            m_reelAngle = 0;
            // Above the safe tension the aggressive reel sound plays instead of the normal one.
            if (LineTension > MaxSafeLineTension) {
                AudioManager.GetInstance().PlaySound(AudioManager.Effects.ReelInAggressive);
            } else {
                AudioManager.GetInstance().PlaySound(AudioManager.Effects.ReelIn);
            }
        }
    }

    public void OnReelTap() {
        if (m_catchingLogic != null) {
            // Tapping the reel takes the line back from released; OnRealRelease sets the opposite
            // state.
            m_catchingLogic.IsLineReleased = false;
        }
    }

    public void OnRealRelease() {
        if (m_catchingLogic != null) {
            m_catchingLogic.IsLineReleased = true;
        }
    }

    public void OnTakeFish() {
        // The state switches first; entering ReadyToCast does not clear m_toCatch, so the fish is
        // still readable below. Requires the catch to be a fish.
        SwitchToGameState(GameState.ReadyToCast);
        
        UPFish fish = new UPFish(((FishInstance)m_toCatch).SpecieOfFish);
        // Fish taken into the inventory always get Roe set to true; the weight is copied from the
        // caught fish.
        fish.Roe = true;
        fish.Weight = ((FishInstance)m_toCatch).Weight;
        m_profileManager.AddFishToInventory(fish);
        
        m_profileManager.Resource.AddExperience(CatchableExperience);
    }

    public void OnSellFish() {
        SwitchToGameState(GameState.ReadyToCast);
        
        m_profileManager.Resource.AddExperience(CatchableExperience);
        
        // IsShinerPrice decides the currency: shiner-priced fish pay into money, the rest into
        // coins, using the same FishPrice value.
        if (IsFishPriceShiners) {
            m_profileManager.Resource.ChangeMoney(FishPrice);
        } else {
            m_profileManager.Resource.ChangeCoins(FishPrice);
        }
    }

    public void OnReleaseFish() {
        SwitchToGameState(GameState.ReadyToCast);

        // Releasing pays the bonus on top of the base experience; for example, 20 experience with
        // a bonus of 5 gives 25.
        m_profileManager.Resource.AddExperience(CatchableExperience + FishExpBonus);
    }

    public void OnDismissItemResult() {
        SwitchToGameState(GameState.ReadyToCast);

        // Loot is stored only when CanAddLootToInventory allows it, while experience is granted
        // either way; the GUI is told when the new item completes a collection.
        if (m_profileManager.CanAddLootToInventory()) {
            LootsCollection completedCollection = m_profileManager.AddLootToInventory(new UPLoot(((LootInstance)m_toCatch).LootItem));
            if (completedCollection != null) {
                MiniGameGUIDirector.OnLootCollectionCompleted(completedCollection);
            }
        }
        m_profileManager.Resource.AddExperience(CatchableExperience);
    }

    public void OnDismissBadResult() {
        // Used after failures and crap: nothing is granted, the player just returns to
        // ReadyToCast.
        SwitchToGameState(GameState.ReadyToCast);
    }

    public void OnBeltBaitNext() {
        BaitWrapper[] baits = m_profile.OwnedBaits;
        
        // Finds the equipped bait by Equals and moves to the next, wrapping around; with three
        // baits and the third equipped, (2 + 1) % 3 selects the first.
        for(int i = 0; i < baits.Length; ++i) {
            if (baits[i].Equals(m_profile.Inventory.Bait)) {
                int newBaitIndex = (i + 1) % baits.Length;
                m_profile.Inventory.SetBait(baits[newBaitIndex]);
                return;
            }
        }

        // When no owned bait matches the equipped one, the first owned bait is equipped; with none
        // owned nothing changes.
        if (baits.Length > 0) {
            m_profile.Inventory.SetBait(baits[0]);
        }
    }

    public void OnBeltBaitPrev() {
        BaitWrapper[] baits = m_profile.OwnedBaits;

        for(int i = 0; i < baits.Length; ++i) {
            if (baits[i].Equals(m_profile.Inventory.Bait))
            {
                // C# remainder keeps the sign of the dividend, so at index 0 with three baits (0 -
                // 1) % 3 is -1, and adding the length gives 2, the last bait.
                int newBaitIndex = (i - 1) % baits.Length;
                if (newBaitIndex < 0) newBaitIndex += baits.Length;
                m_profile.Inventory.SetBait(baits[newBaitIndex]);
                return;
            }
        }

        if (baits.Length > 0) {
            m_profile.Inventory.SetBait(baits[0]);
        }
    }
    
    public void OnUseChum(UPFishFood chum) {
        m_profileManager.UseChumInCurrentLocation(chum);
    }

    public void OnBuyMoney(Action shopShown) {
        // Declared before assignment so the lambda can refer to itself and detach after the first
        // ShopShownEvent, making shopShown a one-shot callback.
        Action shopShownHandler = null;
        shopShownHandler = () => {
            m_buy4MoneyLogicHelper.ShopShownEvent -= shopShownHandler;
            shopShown();
        };
        m_buy4MoneyLogicHelper.ShopShownEvent += shopShownHandler;
        m_buy4MoneyLogicHelper.OnBuy4MoneyClicked();
    }

    public void OnHelp() {
        m_tutorialLogicHelper.OnTutorialClicked();
    }

	public void LoadManagementScene () {
        // While visiting a friend the management scene opens in visitor mode for that friend;
        // otherwise it opens with default parameters.
        if (FriendVisitingManager.GetInstance().FriendUser != null) {
			SceneLoader.LoadManagementSceneVisitorMode(FriendVisitingManager.GetInstance().FriendUser);
        } else {
            SceneLoader.ManagementSceneParams managementSceneParams = new SceneLoader.ManagementSceneParams(null);
            SceneLoader.LoadManagementScene(managementSceneParams);
        }
    }
    #endregion

    /// <summary>
    /// The order here has no effect on behaviour; transitions are decided by the update handlers,
    /// command handlers and server callbacks, and LoggingOut stops all per-frame work.
    /// </summary>
    private enum GameState {
        None,
        ReadyToCast,
        RequestingFish,
        Casting,
        WaitingForBite,
        Fighting,
        ReviewingResult,
        ReportingResult,
        LoggingOut,
    }
}
