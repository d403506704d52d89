/*
 * Drives the management scene. Once the screen prefab exists, OnManagementScreenCreated builds the
 * shared ManagementGUIDirector and then a set of feature helpers: quests, clients, friends,
 * lottery, sponsors, purchases, tutorial, records, promos and others. Each helper gets its own GUI
 * director that wraps the shared director and its message layer. Every frame, Update polls these
 * helpers and opens their pending dialogs, most of them only when no other dialog is active. Tool
 * and resource panel buttons lead to the Show* methods, and panel visibility lives in PrefsManager
 * flags that UpdatePanelsState applies, with small screens letting one open side panel close
 * others. Visitor mode, read from the friend visiting manager, turns the tools panel into a return
 * button and skips the clients helper.
 */
using iGUI;
using System;
using UnityEngine;
using IxleNor;
using IxleNor.Common;
using log4net;
using ZennoNix.Management;
using ZennoNix;
using ZennoNix.UserProfile;
using ZennoNix.FBDialogs;
using ZennoNix.Catalog;
using ZennoNix.Common;

/// <summary>
/// Scene singleton that owns the management screen's helpers while it lives; OnDestroy resets and
/// drops them and unhooks the global events added in OnManagementScreenCreated.
/// </summary>
public class ManagementLogicDirector : GameObjectSceneSingleton<ManagementLogicDirector> {
    static private ILog LOG = LogManager.GetLogger(typeof(ManagementLogicDirector)); 
    
    /// <summary>
    /// The single map-object field found in the scene by InitMapObjects.
    /// </summary>
    private MOField m_field;
    
    /// <summary>
    /// Feature helpers created by the Init methods. All are null before OnManagementScreenCreated,
    /// and the clients helper stays null in visitor mode, which is why the Check methods and
    /// OnDestroy test for null.
    /// </summary>
    private SponsorsLogicHelper m_sponsorsLogicHelper;
    private LotteryLogicHelper m_lotteryLogicHelper;
    private QuestLogicHelper m_questLogicHelper;
    private ClientsLogicHelper m_clientsLogicHelper;
    private FriendsLogicHelper m_friendsLogicHelper;
    private Buy4MoneyLogicHelper m_buy4MoneyLogicHelper;
    private SessionEmergencyEventsHandler m_emergencyEventsHandler;
    private TutorialLogicHelper m_tutorialLogicHelper;
    private CameraZoom m_cameraZoom;
    private RecordsLogicHelper m_recordsLogicHelper;
    private PromoLogicHelper m_promoLogicHelper;
    private WhatsNewLogicHelper m_whatsNewLogicHelper;
    private CrossPromotionLogicHelper m_crossPromotionLogicHelper;
    private GlobalTournamentsLogicHelper m_globalTournamentsLogicHelper;
    
    /// <summary>
    /// Set in OnManagementScreenCreated; the dialog guards in several Check methods allow for it
    /// still being null.
    /// </summary>
    public ManagementGUIDirector GUIDirector { get; private set; }
    public BuildingsController Buildings { get; private set; }
    public LakesController Lakes { get; private set; }
    public SiteViewController SiteView { get; private set; }
    
    /// <summary>
    /// Panel positions filled by CalculateBottomPanelsSizes: shown and hidden rects for the friends
    /// panel and for the tools panel above it, which always move together.
    /// </summary>
    private Rect m_initialFriendsPanelRect;
    private Rect m_hidedFriendsPanelRect;
    private Rect m_initialToolsPanelRect;
    private Rect m_hidedToolsPanelRect;
    /// <summary>
    /// Where the friends panel was last placed, so ShowFriendsPanel can skip a move when the
    /// requested state is already in effect.
    /// </summary>
    private bool m_isFriendsPanelVisible;
    
    /// <summary>
    /// Last shop popup that got a BuildingSelected handler, so ShowShop does not attach a second
    /// one to the same instance.
    /// </summary>
    private iGUISmartPrefab_ShopPopup m_initializedShop;
    /// <summary>
    /// True while looking at a friend's site; the friend visiting manager gets this state from
    /// GetLoaderParams, which copies it from the scene loader parameters.
    /// </summary>
    public bool IsVisiting {
        get {
            return ZennoNix.UserProfile.FriendVisitingManager.GetInstance().IsVisiting;
        }
    }
    
    protected override void InitSingletonInstance() {
        LOG.Debug("ManagementLogicDirector:InitSingletonInstance");
    }
    
    /// <summary>
    /// IsVisiting and the friend name used later in InitGUIDirector depend on the profile that
    /// GetLoaderParams stores here.
    /// </summary>
    void Start() {
        LOG.Info("ManagementLogicDirector:Start");
        GetLoaderParams();
        InitCameraPosition();
    }

    /// <summary>
    /// Called with the created screen, and the order matters. InitGUIDirector must come first
    /// because every later step reads GUIDirector. InitFriends computes the panel rects that
    /// InitPanelsState then uses. InitGUIDirectorActions comes after InitBuildings because it binds
    /// Buildings methods to tool buttons.
    /// </summary>
    public void OnManagementScreenCreated(iGUISmartPrefab_ManagementScreen managementScreen) {
        InitGUIDirector(managementScreen);
        InitEmergencyEventsHandler();
        InitLottery();
        InitSponsors();
        InitClients();
        InitQuests();
        InitFriends();
        InitBuy4MoneyLogicHelper();
        InitTutorial();
        InitZooming();
        InitRecords();
        InitPromos();
        InitWhatsNew();
        InitGlobalTournaments();
        
        InitCrossPromotions();
        InitPanelsState();
        
        // Common Actions
        InitSiteView();
        InitBuildings();
        InitLakes();
        InitMapObjects();
        InitResourceSpender();
        
        // GUI Actions
        InitGUIDirectorActions();

        GameEventsManager.SharedInstance.OnSiteViewOpened();
        
        // Checks that the visiting manager holds the same friend profile that GetLoaderParams
        // copied from SceneLoader.ManagementParams.
        IxleNor.Debug.Assert(ZennoNix.UserProfile.FriendVisitingManager.GetInstance().FriendUser == SceneLoader.ManagementParams.FriendProfile, "Must init Visitor manager first");
        
        // Both subscriptions are removed in OnDestroy; FullScreenModeChanged binds to whichever
        // ScreenSizeUpdated overload matches its signature.
        GameEventsManager.SharedInstance.LevelWasUp += ShowLevelUp;
        GameEventsManager.SharedInstance.FullScreenModeChanged += ScreenSizeUpdated;

        LOG.Info("ManagementLogicDirector initialized");
    }

    /// <summary>
    /// Unhooks the global events first, so the shared GameEventsManager no longer calls into this
    /// destroyed director. It then resets each helper that has Reset (the emergency handler uses
    /// Die instead) and clears all references. The null checks matter because the clients helper is
    /// never created in visitor mode.
    /// </summary>
    void OnDestroy() {
        GameEventsManager.SharedInstance.LevelWasUp -= ShowLevelUp;
        GameEventsManager.SharedInstance.FullScreenModeChanged -= ScreenSizeUpdated;

        if (m_questLogicHelper != null) {
            m_questLogicHelper.Reset();
            m_questLogicHelper = null;
        }
        
        m_lotteryLogicHelper = null;
        m_sponsorsLogicHelper = null;
        
        if (m_clientsLogicHelper != null) {
            m_clientsLogicHelper.Reset();
            m_clientsLogicHelper = null;
        }

        if (m_friendsLogicHelper != null) {
            m_friendsLogicHelper.Reset();
            m_friendsLogicHelper = null;
        }
        
        if (m_buy4MoneyLogicHelper != null) {
            m_buy4MoneyLogicHelper.Reset();
            m_buy4MoneyLogicHelper = null;
        }
        
        if (m_emergencyEventsHandler != null) {
            m_emergencyEventsHandler.Die();
            m_emergencyEventsHandler = null;
        }

        if (m_tutorialLogicHelper != null) {
            m_tutorialLogicHelper.Reset();
            m_tutorialLogicHelper = null;
        }
        
        if (m_recordsLogicHelper != null) {
            m_recordsLogicHelper.Reset();
            m_recordsLogicHelper = null;
        }
        
        m_promoLogicHelper = null;
        m_whatsNewLogicHelper = null;
        
        if (m_globalTournamentsLogicHelper != null) {
            m_globalTournamentsLogicHelper.Reset();
            m_globalTournamentsLogicHelper = null;
        }
        
        if (m_crossPromotionLogicHelper != null) {
            m_crossPromotionLogicHelper.Reset();
            m_crossPromotionLogicHelper = null;
        }
        
        LOG.Info("ManagementLogicDirector destroyed");
    }
    
    /// <summary>
    /// Asserts that loader parameters exist and hands their friend profile to the visiting manager,
    /// which IsVisiting reads from then on.
    /// </summary>
    void GetLoaderParams() {
        IxleNor.Debug.Assert(SceneLoader.ManagementParams != null, "Management scene loader parameters are not set");
        ZennoNix.UserProfile.FriendVisitingManager.GetInstance().SetFriendProfile(SceneLoader.ManagementParams.FriendProfile);
    }
    
    #region Init
    /// <summary>
    /// Both branches end in general mode; visitor mode only adds the friend's name to the screen.
    /// </summary>
    void InitGUIDirector(iGUISmartPrefab_ManagementScreen managementScreen) {
        GUIDirector = new ManagementGUIDirector(managementScreen);
        if (IsVisiting) {
            string friendName = ZennoNix.UserProfile.FriendVisitingManager.GetInstance().FriendUser.Profile.Name;
            GUIDirector.ManagementScreen.SetVisitorModeFriendName(true, friendName);
            GUIDirector.SetGeneralMode();
        } else {
            GUIDirector.SetGeneralMode();
        }
    }
    
    /// <summary>
    /// In visitor mode the move, remove and cancel buttons are not wired, and the tools panel
    /// switches to a return button that reloads the owner's scene. All the remaining buttons are
    /// wired in both modes.
    /// </summary>
    void InitGUIDirectorActions() {
        iGUISmartPrefab_ToolsPanel toolsPanel = GUIDirector.ManagementScreen.ToolsPanel.Script;
        
        if (IsVisiting) {
            toolsPanel.SwitchToVisitorMode();
            toolsPanel.ReturnClicked += ReturnHome;
        } else {
            toolsPanel.MoveClicked += Buildings.BeginMoveBuilding;
            toolsPanel.RemoveClicked += Buildings.BeginSellBuilding;
            toolsPanel.CancelClicked += Buildings.CancelBuildingOperation;
        }
        
        // Toggles the friends flag. On small screens, opening friends also hides the clients and
        // quests panels and turns the spec resources panel on; UpdatePanelsState then applies all
        // four flags.
        toolsPanel.FriendsClicked += delegate {
            PrefsManager.IsFriendsPanelOn = !PrefsManager.IsFriendsPanelOn;
            if (ScreenProperties.isDeviceHasSmallScreen() && PrefsManager.IsFriendsPanelOn == true)
            {
                PrefsManager.IsClientsPanelOn = false;
                PrefsManager.IsQuestsPanelOn = false;
                PrefsManager.IsSpecResourcesPanelOn = true;
            }
            UpdatePanelsState();
        };
        toolsPanel.ZoomInClicked += ZoomIn;
        toolsPanel.ZoomOutClicked += ZoomOut;
        toolsPanel.MainMenuClicked += ShowMainMenu;
        toolsPanel.InventoryClicked += ShowInventory;
        // Wrapped in a delegate because ShowShop returns the popup, which the click handler
        // discards.
        toolsPanel.ShopClicked += delegate { ShowShop(); };
        toolsPanel.MailClicked += ShowMail;
        toolsPanel.MapClicked += ShowMap;
        toolsPanel.GlobalTournamentsClicked += ShowGlobalTournaments;
        
        iGUISmartPrefab_ResourcesPanel resourcesPanel = GUIDirector.ManagementScreen.ResourcesPanel.Script;
        resourcesPanel.MoreCashButtonClicked += ShowAddMoreCash;
        resourcesPanel.MoreCoinsButtonClicked += ShowAddMoreCoins;
        resourcesPanel.MoreEnergyButtonClicked += ShowAddMoreEnergy;
        resourcesPanel.MoreStaminaButtonClicked += ShowAddMoreStamina;
    }
    
    void InitTutorial() {
        // Helper names are a prefix plus a random number from 0 to Int32.MaxValue - 1, since
        // Unity's integer Range excludes the maximum; nothing checks that two names differ.
        m_tutorialLogicHelper = new TutorialLogicHelper("TutorialLogicHelper" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_tutorialLogicHelper.SetGUIDirector(new TutorialGUIDirector(GUIDirector));
    }
    
    void InitZooming() {
        // Looks up a root object named MainCamera; ZoomIn and ZoomOut change the Zoom of its
        // CameraZoom component by one zoomStep.
        m_cameraZoom = GameObject.Find("/MainCamera").GetComponent<CameraZoom>();
    }
    
    void InitQuests() {
        m_questLogicHelper = new QuestLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_questLogicHelper.SetGUIDirector(new QuestGUIDirector(GUIDirector, GUIDirector.ManagementScreen.QuestsPanel, GUIDirector.Messages));
        m_questLogicHelper.ShowUserCurrentQuestsOnPanel();
        // Shared by the panel button and the quests-changed event: on small screens, an open
        // quests panel forces the friends panel closed.
        System.Action additionalManipulation = delegate {
            if (ScreenProperties.isDeviceHasSmallScreen() && PrefsManager.IsQuestsPanelOn == true)
            {
                PrefsManager.IsFriendsPanelOn = false;
                UpdatePanelsState();
            }
        };
        GUIDirector.ManagementScreen.QuestsPanel.Script.VisibilityButtonClicked += delegate {
            PrefsManager.IsQuestsPanelOn = !PrefsManager.IsQuestsPanelOn;
            additionalManipulation();
            UpdatePanelsState();
        };
        // When the quest list changes, the panel is opened only if it was closed; the toggle from
        // false gives true, and an already open panel is left as it is.
        m_questLogicHelper.QuestsPanelChanged += delegate {
            if (PrefsManager.IsQuestsPanelOn == false) {
                PrefsManager.IsQuestsPanelOn = !PrefsManager.IsQuestsPanelOn;
                additionalManipulation();
                UpdatePanelsState();
            }
        };
    }
    
    void InitLottery() {
        m_lotteryLogicHelper = new LotteryLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_lotteryLogicHelper.SetGUIDirector(new LotteryGUIDirector(GUIDirector, GUIDirector.Messages));
    }
    
    void InitSponsors() {
        m_sponsorsLogicHelper = new SponsorsLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_sponsorsLogicHelper.SetGUIDirector(new SponsorsGUIDirector(GUIDirector, GUIDirector.ManagementScreen.SpecResourcesPanel.Script, GUIDirector.Messages));
    }
    
    /// <summary>
    /// In visitor mode no clients helper is created, and both the clients and spec resources flags
    /// are cleared, so the friend's site shows neither panel.
    /// </summary>
    void InitClients() {
        if (IsVisiting) {
            PrefsManager.IsClientsPanelOn = false;
            PrefsManager.IsSpecResourcesPanelOn = false;
            return;
        }
        
        m_clientsLogicHelper = new ClientsLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_clientsLogicHelper.SetGUIDirector(new ClientsGUIDirector(GUIDirector, GUIDirector.ManagementScreen.ClientsPanel));
        m_clientsLogicHelper.ShowUserCurrentClientsOnPanel();
        // On small screens an open clients panel closes friends, and spec resources gets the
        // opposite of the clients flag, because x ^ true equals !x. So clients on gives spec
        // resources off, and clients off gives it on.
        System.Action additionalManipulation = delegate {
            bool firstPosition = true;
            if (ScreenProperties.isDeviceHasSmallScreen() && PrefsManager.IsClientsPanelOn == true)
            {
                PrefsManager.IsFriendsPanelOn = false;
            }
            if (ScreenProperties.isDeviceHasSmallScreen())
            {
                PrefsManager.IsSpecResourcesPanelOn = PrefsManager.IsClientsPanelOn ^ firstPosition;
            }
            UpdatePanelsState();
        };
        GUIDirector.ManagementScreen.ClientsPanel.Script.VisibilityButtonClicked += delegate {
            PrefsManager.IsClientsPanelOn = !PrefsManager.IsClientsPanelOn;
            additionalManipulation();
            UpdatePanelsState();
        };
        // If the clients panel is closed, a change opens it just as the button would. If it is
        // already open, on small screens spec resources is shown only while the clients panel is
        // empty.
        m_clientsLogicHelper.ClientsPanelChanged += delegate {
            if (PrefsManager.IsClientsPanelOn == false) {
                PrefsManager.IsClientsPanelOn = !PrefsManager.IsClientsPanelOn;
                additionalManipulation();
                UpdatePanelsState();
            } else {
                if (ScreenProperties.isDeviceHasSmallScreen())
                {
                    PrefsManager.IsSpecResourcesPanelOn = GUIDirector.ManagementScreen.ClientsPanel.Script.IsEmpty;
                    UpdatePanelsState();
                }
            }
        };
        // Starting spec resources flag: on small screens it is forced on only when the clients
        // panel is empty, otherwise the saved flag stands; on other screens it is always on.
        if (ScreenProperties.isDeviceHasSmallScreen() && GUIDirector.ManagementScreen.ClientsPanel.Script.IsEmpty) {
            PrefsManager.IsSpecResourcesPanelOn = true;
        }
        if (!ScreenProperties.isDeviceHasSmallScreen())
        {
            PrefsManager.IsSpecResourcesPanelOn = true;
        }
    }
    
    /// <summary>
    /// Disables the friends and tools panels while a resize is in progress; ScreenSizeUpdated
    /// enables them again.
    /// </summary>
    void ScreenResizingEvent() {
        LOG.Debug("ScreenResizingEvent");
        GUIDirector.ManagementScreen.FriendsPanel.GuiElement.enabled = false;
        GUIDirector.ManagementScreen.ToolsPanel.GuiElement.enabled = false;
    }
    
    /// <summary>
    /// Recomputes the panel rects for the new size and snaps the friends and tools panels, with no
    /// animation, to the saved friends flag. It then fits the friends slot count to the new width.
    /// </summary>
    void ScreenSizeUpdated(int width, int height, bool isFullScreen) {
        LOG.Debug("ScreenSizeUpdated: " + width + "/" + height + "/" + isFullScreen);
        
        GUIDirector.ManagementScreen.FriendsPanel.GuiElement.enabled = true;
        GUIDirector.ManagementScreen.ToolsPanel.GuiElement.enabled = true;
      
        CalculateBottomPanelsSizes(width, height);
        
        SetInitialFriendsPanel(PrefsManager.IsFriendsPanelOn);
        
        GUIDirector.ManagementScreen.FriendsPanel.Script.ReCalculateSlotsCount(width);
    }
    
    /// <summary>
    /// Windowed resize path: ignored while in full screen, otherwise forwarded with isFullScreen
    /// false.
    /// </summary>
    void ScreenSizeUpdated(int width, int height) {
        LOG.Debug("ScreenSizeUpdated: " + width + "/" + height);
        
        if (!FullScreenHelper.GetInstance().IsFullScreen) {
            ScreenSizeUpdated(width, height, false);
        }
    }
    
    /// <summary>
    /// dragZoneCap pushes hidden panels a little further down, scaled by screen scale: Scale 1
    /// gives 3, and Scale 2 gives ceil(1.5) = 2. Take a height of 768, a friends panel 100 high and
    /// a tools panel 60 high. Shown, the friends panel sits at y 668 and the tools panel at 608
    /// above it. Hidden, friends goes to 768 + cap, off screen, and tools drops to 708 + cap at the
    /// bottom edge.
    /// </summary>
    void CalculateBottomPanelsSizes(int width, int height) {
        float dragZoneCap = Mathf.Ceil(3f / ScreenProperties.Scale());
        // Friends Panel
        m_initialFriendsPanelRect = GUIDirector.ManagementScreen.friendsPanelHolder.rect;
        // All four rects get width 1 and x 0; only y differs between the shown and hidden states.
        m_initialFriendsPanelRect.width = 1f;
        m_initialFriendsPanelRect.x = 0;
        m_initialFriendsPanelRect.y = height - GUIDirector.ManagementScreen.friendsPanelHolder.rect.height;
               
        m_hidedFriendsPanelRect = GUIDirector.ManagementScreen.friendsPanelHolder.rect;
        m_hidedFriendsPanelRect.width = 1f;
        m_hidedFriendsPanelRect.x = 0;
        m_hidedFriendsPanelRect.y = height + dragZoneCap;
        
        // Tools Panel
        m_initialToolsPanelRect = GUIDirector.ManagementScreen.toolsPanelHolder.rect;
        m_initialToolsPanelRect.width = 1f;
        m_initialToolsPanelRect.x = 0;
        m_initialToolsPanelRect.y = height - GUIDirector.ManagementScreen.toolsPanelHolder.rect.height - GUIDirector.ManagementScreen.friendsPanelHolder.rect.height;
        
        m_hidedToolsPanelRect = GUIDirector.ManagementScreen.toolsPanelHolder.rect;
        m_hidedToolsPanelRect.width = 1f;
        m_hidedToolsPanelRect.x = 0;
        m_hidedToolsPanelRect.y = height - GUIDirector.ManagementScreen.toolsPanelHolder.rect.height + dragZoneCap;
    }
    
    /// <summary>
    /// Also computes the first set of panel rects from the current screen size, which
    /// InitPanelsState needs later in OnManagementScreenCreated.
    /// </summary>
    void InitFriends() {
        m_friendsLogicHelper = new FriendsLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_friendsLogicHelper.SetGUIDirector(new FriendsGUIDirector(GUIDirector, GUIDirector.ManagementScreen.FriendsPanel, GUIDirector.Messages));
        m_friendsLogicHelper.ShowFBFriends();

        CalculateBottomPanelsSizes((int)ScreenProperties.Width(), (int)ScreenProperties.Height());
    }
    
    void InitBuy4MoneyLogicHelper() {
        m_buy4MoneyLogicHelper = new Buy4MoneyLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_buy4MoneyLogicHelper.SetGUIDirector(new Buy4MoneyGUIDirector(GUIDirector, GUIDirector.Messages));
    }
    
    void InitGlobalTournaments() {
        m_globalTournamentsLogicHelper = new GlobalTournamentsLogicHelper("GlobalTournamentsLogicHelper" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_globalTournamentsLogicHelper.SetGUIDirector(new GlobalTournamentsGUIDirector(GUIDirector, GUIDirector.Messages));
    }
    
    void InitCrossPromotions() {
        m_crossPromotionLogicHelper = new CrossPromotionLogicHelper("CrossPromotionLogicHelper" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_crossPromotionLogicHelper.SetGUIDirector(new CrossPromotionGUIDirector(GUIDirector, GUIDirector.Messages));
    }
    
    void InitSiteView() {
        SiteView = new SiteViewController(GUIDirector.ManagementScreen.SiteViewContainer);
    }
    
    void InitMapObjects() {
        // Asserts there is exactly one MOField in the scene and keeps the first one found.
        MOField[] fields = UnityHelper.FindObjects<MOField>();
        IxleNor.Debug.Assert(fields.Length == 1, "Only 1 field is allowed and expected", "{0} found", fields.Length);
        m_field = fields[0];
        m_field.GetType();
    }
    
    void InitBuildings() {
        // Both controllers are added as components on this object and get this director through
        // Init; Buildings must exist before InitGUIDirectorActions binds its methods to tool
        // buttons.
        Buildings = gameObject.AddComponent<BuildingsController>();
        Buildings.Init(this);
    }

    void InitLakes() {
        Lakes = gameObject.AddComponent<LakesController>();
        Lakes.Init(this);
    }
    
    /// <summary>
    /// Ends any previous handler with Die before replacing it, so at most one handler from this
    /// director is alive.
    /// </summary>
    void InitEmergencyEventsHandler() {
        if (m_emergencyEventsHandler != null) {
            m_emergencyEventsHandler.Die();
        }
        
        m_emergencyEventsHandler = new SessionEmergencyEventsHandler(GUIDirector.Messages);
    }
    
    /// <summary>
    /// Creates a fresh GameObject for the spend controller and initialises it through the singleton
    /// accessor, passing the coins and cash shop actions as callbacks.
    /// </summary>
    void InitResourceSpender() {        
        GameObject go = new GameObject();
        go.AddComponent<ResourceSpendController>();
        GameObjectSceneSingleton<ResourceSpendController>.GetInstance().Init(GUIDirector.Messages, ShowAddMoreCoins, ShowAddMoreCash);
    }
    
    /// <summary>
    /// Only a level 1 profile gets the default camera position and zoom; at any other level the
    /// camera setup is left untouched.
    /// </summary>
    void InitCameraPosition() {
        Vector3 position = PrefsManager.MANAGEMENT_CAMERA_POSITION_DEFAULT;
        float zoom = PrefsManager.MANAGEMENT_CAMERA_ZOOM_DEFAULT;

        int currentLevel = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Level;
        if (currentLevel == 1) {
            CameraSetup cameraSetup = FindObjectOfType(typeof(CameraSetup)) as CameraSetup;
            cameraSetup.SetCameraPosition(position);
            cameraSetup.SetCameraZoom(zoom);

        }
    }
    
    void InitRecords() {
        m_recordsLogicHelper = new RecordsLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_recordsLogicHelper.SetGUIDirector(new RecordsGUIDirector(GUIDirector, GUIDirector.Messages));
        RecordsManager.UpdateRecordsWithHelper(m_recordsLogicHelper);
    }
    
    void InitPromos() {
        m_promoLogicHelper = new PromoLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_promoLogicHelper.SetGUIDirector(new PromoGUIDirector(GUIDirector, GUIDirector.Messages));
    }
    
    void InitWhatsNew() {
        m_whatsNewLogicHelper = new WhatsNewLogicHelper("ManagementLogicDirector" + UnityEngine.Random.Range(0, Int32.MaxValue));
        m_whatsNewLogicHelper.SetGUIDirector(new WhatsNewGUIDirector(GUIDirector, GUIDirector.Messages));
    }
    
    #endregion
    
    #region Update handlers
    
    /// <summary>
    /// Polls every helper each frame. Because most checks give up once another dialog is active,
    /// this order decides which dialog wins when several are due in the same frame.
    /// </summary>
    void Update() {
        CheckWhatsNew();
        CheckLottery();
        CheckSponsors();
        CheckFriends();
        CheckBuy4Money();
        CheckQuests();
        CheckPromos();
        CheckGlobalTournaments();
        CheckCrossPromotionRewards();
    }
    
    /// <summary>
    /// Skipped while any dialog is open. A completed quest prize takes precedence, so a new quest
    /// begins only on a frame with no unclaimed completion.
    /// </summary>
    void CheckQuests() {
        if (GUIDirector == null || GUIDirector.GetActiveDialog() != null) {
            return;
        }
        if (m_questLogicHelper == null) {
            return;
        }
        if (m_questLogicHelper.IsNewCompletedQuestsAvailable()) {
            m_questLogicHelper.ShowCompletedQuestPrize();
        } else if (m_questLogicHelper.IsNewQuestsAvailable()) {
            m_questLogicHelper.BeginNewQuest();
        }
    }
    
    void CheckPromos() {
        if (GUIDirector == null || GUIDirector.GetActiveDialog() != null) {
            return;
        }
        if (m_promoLogicHelper == null) {
            return;
        }
        if (m_promoLogicHelper.ShouldShowPromo()) {
            m_promoLogicHelper.ShowPromoScreen();
        }
    }
    
    void CheckGlobalTournaments() {
        if (GUIDirector == null || GUIDirector.GetActiveDialog() != null) {
            return;
        }
        if (m_globalTournamentsLogicHelper == null)
        {
            return;
        }
        if (m_globalTournamentsLogicHelper.IsGlobalTournamentResultAvailable()) {
           m_globalTournamentsLogicHelper.ShowGlobalTournamentResult();
        }
    }
    
    void CheckWhatsNew() {
        if (GUIDirector == null || GUIDirector.GetActiveDialog() != null) {
            return;
        }
        if (m_whatsNewLogicHelper == null) {
            return;
        }
        if (m_whatsNewLogicHelper.ShouldShowWhatsNew()) {
            m_whatsNewLogicHelper.ShowWhatsNewScreen();
        }
    }
    
    void CheckCrossPromotionRewards() {
        if (GUIDirector == null || GUIDirector.GetActiveDialog() != null) {
            return;
        }
        if (m_crossPromotionLogicHelper == null) {
            return;
        }
        if (m_crossPromotionLogicHelper.IsCrossPromotionRewardAvailable()) {
            m_crossPromotionLogicHelper.ShowCrossPromotionReward();
        }
    }
    
    /// <summary>
    /// The lottery, sponsors and friends checks do not look for an active dialog; they run whenever
    /// their helper exists.
    /// </summary>
    void CheckLottery() {
        if (m_lotteryLogicHelper == null) {
            return;
        }
        if (m_lotteryLogicHelper.IsNextDayInRowBecame()) {
            m_lotteryLogicHelper.ShowLotteryPrize();
        }
    }
    
    void CheckSponsors() {
        if (m_sponsorsLogicHelper == null) {
            return;
        }
        
        if (m_sponsorsLogicHelper.IsNewSponsorAvailable()) {
            m_sponsorsLogicHelper.ShowNewSponsorScreen();
        }
    }
    
    /// <summary>
    /// All four friend checks run in the same frame, so more than one friend dialog can be
    /// requested at once.
    /// </summary>
    void CheckFriends() {
        if (m_friendsLogicHelper == null) {
            return;
        }        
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
    
    /// <summary>
    /// Showing a newly purchased product wins over a pending transaction. The restore runs as a
    /// coroutine on this component, so it stops if this object is destroyed.
    /// </summary>
    void CheckBuy4Money() {
        if (GUIDirector == null || GUIDirector.GetActiveDialog() != null) {
            return;
        }
        if (m_buy4MoneyLogicHelper == null) {
            return;
        }
        if (m_buy4MoneyLogicHelper.CanFetchNewPurchasedProduct()) {
            m_buy4MoneyLogicHelper.ShowNewPurchasedProduct();
        } else if (m_buy4MoneyLogicHelper.ShouldProceedPendingTransaction()) {
            StartCoroutine(m_buy4MoneyLogicHelper.RestorePendingTransaction());
        }
    }
    
    /// <summary>
    /// Makes the resources and tools panels passive until the buy helper raises ShopShownEvent. The
    /// handler is declared as null first so that it can remove itself, which makes it run only
    /// once.
    /// </summary>
    public void ShowAddMoreCash() {
        LOG.Info("ShowAddMoreCash");
        
        GUIDirector.ManagementScreen.ResourcesPanel.GuiElement.passive = true;
        GUIDirector.ManagementScreen.ToolsPanel.GuiElement.passive = true;
        Action shopShown = null;
        shopShown = delegate {
            m_buy4MoneyLogicHelper.ShopShownEvent -= shopShown;
            GUIDirector.ManagementScreen.ResourcesPanel.GuiElement.passive = false;
            GUIDirector.ManagementScreen.ToolsPanel.GuiElement.passive = false;
        };
        m_buy4MoneyLogicHelper.ShopShownEvent += shopShown;
        m_buy4MoneyLogicHelper.OnBuy4MoneyClicked();
    }
    
    /// <summary>
    /// Opens the shop through ShowShop, so visitors see only visitor categories, then switches it
    /// to resources.
    /// </summary>
    public void ShowAddMoreCoins() {
        LOG.Info("ShowAddMoreCoins");
        iGUISmartPrefab_ShopPopup shop = ShowShop();
        shop.ShowResources();
    }
    
    /// <summary>
    /// If any Food is in the inventory, the inventory opens on consumables; otherwise the shop
    /// does. ShowAddMoreStamina does the same with Drink.
    /// </summary>
    public void ShowAddMoreEnergy() {
        LOG.Info("ShowAddMoreEnergy");
        bool haveFood = GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.HaveItemOfClass<Food>();
        if (haveFood) {
            iGUISmartPrefab_InventoryPopup inventory = GUIDirector.ShowInventory();
            inventory.ShowConsumables();
        } else {
            iGUISmartPrefab_ShopPopup shop = ShowShop();
            shop.ShowConsumables();
        }
    }
    
    public void ShowAddMoreStamina() {
        LOG.Info("ShowAddMoreStamina");
        bool haveDrink = GameObjectGameSingleton<UserProfileManager>.GetInstance().Inventory.HaveItemOfClass<Drink>();
        if (haveDrink) {
            iGUISmartPrefab_InventoryPopup inventory = GUIDirector.ShowInventory();
            inventory.ShowConsumables();
        } else {
            iGUISmartPrefab_ShopPopup shop = ShowShop();
            shop.ShowConsumables();
        }
    }
    
    /// <summary>
    /// First placement: the friends and tools panels snap into place through
    /// SetInitialFriendsPanel, and the other three panels follow their saved flags.
    /// </summary>
    public void InitPanelsState() {
        
        SetInitialFriendsPanel(PrefsManager.IsFriendsPanelOn);
        ShowClientsPanel(PrefsManager.IsClientsPanelOn);
        ShowQuestsPanel(PrefsManager.IsQuestsPanelOn);
        ShowSpecResourcesPanel(PrefsManager.IsSpecResourcesPanelOn);
    }
    
    /// <summary>
    /// Applies the current flags after a toggle; unlike InitPanelsState, the friends panel animates
    /// here.
    /// </summary>
    public void UpdatePanelsState() {
        
        ShowFriendsPanel(PrefsManager.IsFriendsPanelOn);
        ShowClientsPanel(PrefsManager.IsClientsPanelOn);
        ShowQuestsPanel(PrefsManager.IsQuestsPanelOn);
        ShowSpecResourcesPanel(PrefsManager.IsSpecResourcesPanelOn);
    }
    
    /// <summary>
    /// Assigns Visibility only when it differs, so repeated UpdatePanelsState calls leave an
    /// unchanged panel alone; the clients and spec resources methods below work the same way.
    /// </summary>
    public void ShowQuestsPanel(bool visible) {
        LOG.Debug("ShowOrHideQuestsPanel");
        if (GUIDirector.ManagementScreen.QuestsPanel.Script.Visibility == visible) {
            return;
        }
        GUIDirector.ManagementScreen.QuestsPanel.Script.Visibility = visible;
    }
    
    public void ShowClientsPanel(bool visible) {
        LOG.Debug("ShowOrHideClientsPanel");
        if (GUIDirector.ManagementScreen.ClientsPanel.Script.Visibility == visible) {
            return;
        }
        GUIDirector.ManagementScreen.ClientsPanel.Script.Visibility = visible;
    }
    
    public void ShowSpecResourcesPanel(bool visible) {
        LOG.Debug("ShowSpecResourcesPanel");
        if (GUIDirector.ManagementScreen.SpecResourcesPanel.GuiElement.enabled == visible) {
            return;
        }
        GUIDirector.ManagementScreen.SpecResourcesPanel.GuiElement.enabled = visible;        
    }
    
    /// <summary>
    /// Moves both panels with duration 0 and always records the flag, so it can also put the panels
    /// back in place after a resize.
    /// </summary>
    public void SetInitialFriendsPanel(bool visible) {
        LOG.Debug("SetInitialFriendsPanel");
        
        m_isFriendsPanelVisible = visible;
        if (!visible) {
            GUIDirector.ManagementScreen.friendsPanelHolder.moveTo(m_hidedFriendsPanelRect, 0f);
            GUIDirector.ManagementScreen.toolsPanelHolder.moveTo(m_hidedToolsPanelRect, 0f);
            
        } else {
            GUIDirector.ManagementScreen.friendsPanelHolder.moveTo(m_initialFriendsPanelRect, 0f);
            GUIDirector.ManagementScreen.toolsPanelHolder.moveTo(m_initialToolsPanelRect, 0f);
        }
    }
    
    /// <summary>
    /// Animates both panels over 0.1 between their shown and hidden rects. A call with the value
    /// already in effect does nothing, and the tracked flag is updated only after the move starts.
    /// </summary>
    public void ShowFriendsPanel(bool visible) {
        LOG.Debug("ShowOrHideFriendsPanel");

        if (visible == m_isFriendsPanelVisible) {
            return;
        }
        if (!visible) {
            GUIDirector.ManagementScreen.friendsPanelHolder.moveTo(m_initialFriendsPanelRect, m_hidedFriendsPanelRect, 0.1f);
            GUIDirector.ManagementScreen.toolsPanelHolder.moveTo(m_initialToolsPanelRect, m_hidedToolsPanelRect, 0.1f);
        } else {
            GUIDirector.ManagementScreen.friendsPanelHolder.moveTo(m_hidedFriendsPanelRect, m_initialFriendsPanelRect, 0.1f);
            GUIDirector.ManagementScreen.toolsPanelHolder.moveTo(m_hidedToolsPanelRect, m_initialToolsPanelRect, 0.1f);
        }
        m_isFriendsPanelVisible = visible;
    }
    
    /// <summary>
    /// ReturnHome and VisitFriend both reload the management scene, in owner mode or in visitor
    /// mode for the given friend.
    /// </summary>
    public void ReturnHome() {
        SceneLoader.LoadManagementSceneOwnerMode();
    }
    
    public void VisitFriend(UPUser friend) {
        SceneLoader.LoadManagementSceneVisitorMode(friend);
    }
   
    public void ZoomIn() 
    {
        m_cameraZoom.Zoom -= m_cameraZoom.zoomStep;
    }
    
    public void ZoomOut()
    {
        m_cameraZoom.Zoom += m_cameraZoom.zoomStep;
    }
    
    /// <summary>
    /// The three menu handlers are declared before they are assigned so that clearCallbacks can
    /// capture them. Whichever fires first (buy, help or dismiss) detaches all three, so one menu
    /// instance runs at most one of them. Buy repeats the passive-until-shop-shown steps of
    /// ShowAddMoreCash.
    /// </summary>
    public void ShowMainMenu() {
        LOG.Info("ShowMainMenu");
        iGUISmartPrefab_MainMenuPopup menu = GUIDirector.ShowMainMenu();
        Action<IDismissableDialog> dismissAction = null;
        Action buyClickedAction = null;
        Action helpClickedAction = null;

        Action clearCallbacks = delegate {
            menu.BuyClicked -= buyClickedAction;
            menu.HelpClicked -= helpClickedAction;
            menu.Dismissed -= dismissAction;
        };
        buyClickedAction = delegate {
            clearCallbacks();
            GUIDirector.HideMainMenu();
            GUIDirector.ManagementScreen.ResourcesPanel.GuiElement.passive = true;
            GUIDirector.ManagementScreen.ToolsPanel.GuiElement.passive = true;
            Action shopShown = null;
            shopShown = delegate {
                m_buy4MoneyLogicHelper.ShopShownEvent -= shopShown;
                GUIDirector.ManagementScreen.ResourcesPanel.GuiElement.passive = false;
                GUIDirector.ManagementScreen.ToolsPanel.GuiElement.passive = false;
            };
            m_buy4MoneyLogicHelper.ShopShownEvent += shopShown;
            m_buy4MoneyLogicHelper.OnBuy4MoneyClicked();
        };
        menu.BuyClicked += buyClickedAction;
        
        helpClickedAction = delegate {
            clearCallbacks();
            GUIDirector.HideMainMenu();
            m_tutorialLogicHelper.OnTutorialClicked();
        };
        menu.HelpClicked += helpClickedAction;

        dismissAction = delegate {
            clearCallbacks();
        };
        menu.Dismissed += dismissAction;
    }
    
    public void ShowInventory() {
        LOG.Info("ShowInventory");
        
        GUIDirector.ShowInventory();
    }
    
    /// <summary>
    /// Visitors get only the visitor category set. GUIDirector may return the same popup again, so
    /// the BuildingSelected handler, which hides the shop and starts placing the chosen building,
    /// is attached only to a popup not seen before.
    /// </summary>
    public iGUISmartPrefab_ShopPopup ShowShop() {
        LOG.Info("ShowShop");
        
        iGUISmartPrefab_ShopPopup shop;
        if (IsVisiting) {
           shop = GUIDirector.ShowShop(iGUISmartPrefab_ShopPopup.VisitorCategories); 
        } else {
           shop = GUIDirector.ShowShop(iGUISmartPrefab_ShopPopup.AllCategories); 
        }
        if (m_initializedShop != shop) {
            shop.BuildingSelected += delegate(Building building) {
                GUIDirector.HideShop();
                Buildings.BeginCreateBuilding(building);
            };
            m_initializedShop = shop;
        }
        return shop;
    }
    
    public void ShowMail() {
        LOG.Info("ShowMail");
    }
    
    /// <summary>
    /// The world map needs an internet connection; without one, a localized alert is shown instead.
    /// </summary>
    public void ShowMap() {
        LOG.Info("ShowMap");
        if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsInternetAvailable) {
            GUIDirector.ShowWorldMap();
        } else {
            GUIDirector.Messages.ShowAlert(Localization.Translate("IDS_LOST_CONNECTION_ON_FISHING"));
        }
    }
    
    public void ShowGlobalTournaments() {
        LOG.Info("ShowGlobalTournaments");
        
        m_globalTournamentsLogicHelper.ShowGlobalTournamentsList();
    }
    
    public void ShowLakeManagementScreen(MOLake lake) {
        LOG.Info("ShowLakeManagementScreen");
        GUIDirector.ShowLakeManagementScreen(lake);
    }
    
    public void ShowRecordsScreen(MOBuilding building, RecordsBuildingFeature feature) {
        GUIDirector.ShowRecords(building, feature);
    }
    
    /// <summary>
    /// Hooked to LevelWasUp. Fills the popup with the new level and the unlocked items, grants 1
    /// money, wires the share button and then checks whether to ask for a rating.
    /// </summary>
    public void ShowLevelUp() {
        LOG.Info("ShowLevelup");
        PopupController<iGUISmartPrefab_LevelupPopup> popup = GUIDirector.ShowLevelUpScreen();
        
        UPProfile profile = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile;
        popup.Dialog.SetNewLevelValue(profile.Level);
        GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeMoney(1);
        popup.Dialog.SetUnlockedItems(profile);
        
        popup.Dialog.ShareButtonClicked += delegate {
            HandleShareLevelup(popup);
        };
        
        CheckShowRateMe();
    }

    /// <summary>
    /// The rating prompt shows once the level reaches the profile's stored threshold. Rate and
    /// Never push the threshold to 10000. Later adds 16 / threshold by integer division: threshold
    /// 5 gives 5 + 3 = 8, then 8 + 2 = 10, then 10 + 1 = 11. From 17 up the step is 0, so the
    /// threshold stays where it is.
    /// </summary>
    void CheckShowRateMe() {
        int levelToAsk = 5;
		levelToAsk = GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.RateMeNextLevelAnadroid;
        if (GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Level < levelToAsk) {
            return;
        }

        var rateWindow = GUIDirector.ShowRate();
        rateWindow.RateClicked += delegate (IDismissableDialog a) {
            Application.OpenURL("market://search?q=pname:com.example.fishingparadise");
			GameObjectGameSingleton<UserProfileManager>.GetInstance().SetAndroidNextRateMeLevel(10000);
            GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ChangeMoney(5);
        };
        rateWindow.LaterClicked += delegate (IDismissableDialog a)
        {
            int multiplier = 16 / levelToAsk;
            GameObjectGameSingleton<UserProfileManager>.GetInstance().SetAndroidNextRateMeLevel(multiplier + levelToAsk);
        };
        rateWindow.NeverClicked += delegate (IDismissableDialog a)
        {
			GameObjectGameSingleton<UserProfileManager>.GetInstance().SetAndroidNextRateMeLevel(10000);
        };
    }
    
    /// <summary>
    /// Guests are asked to connect to Facebook instead. Otherwise the popup is passive while
    /// sharing. Success grants the sharing reward, re-enables the popup and hides it. The second
    /// callback re-enables it, and so does the error path, after showing a message.
    /// </summary>
    void HandleShareLevelup(PopupController<iGUISmartPrefab_LevelupPopup> popup) {
        LOG.Info("ShareLevelup");
        if (GameObjectGameSingleton<UserSessionManager>.GetInstance().IsUserAGuest()) {
            GUIDirector.Messages.ShowFacebookRequiredDialog();
        } else {
            popup.Dialog.GetRootElement().passive = true;
            
            ShareingHelper.ShareNewLevel(
                GameObjectGameSingleton<UserProfileManager>.GetInstance().GetProfile().Profile.Level,
                delegate {
	                GameObjectGameSingleton<UserProfileManager>.GetInstance().Resource.ReceiveSharingReward();
	                popup.Dialog.GetRootElement().passive = false;
	                popup.Hide();
                },
                delegate {
	                popup.Dialog.GetRootElement().passive = false;
                },
                (error)=>{
                ShareingHelper.HandleErrorWithMessage("ShareNewLevel", error, GUIDirector.Messages, delegate {
                    popup.Dialog.GetRootElement().passive = false;
                });
            });
        }
    }
    
    #endregion
    
    /// <summary>
    /// Reloads the friends panel contents on demand, as InitFriends does at start.
    /// </summary>
    public void DebugUpdateFriendsList() {
        m_friendsLogicHelper.ShowFBFriends();
    }
}
