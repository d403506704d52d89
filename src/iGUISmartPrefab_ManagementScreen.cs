/*
 * Sets up the management HUD, where Init turns each inspector holder into a typed panel reference,
 * initialises it, fills the resource displays from the user profile and finally hands itself to
 * ManagementLogicDirector. The resources panel is refreshed every frame so its countdowns keep
 * moving, while the reputation and attraction panel is refreshed only when GameEventsManager
 * reports a profile update. Outside code switches building and visitor modes through
 * SetBuildingMode, SetGeneralMode and SetVisitorModeFriendName. These toggle holder passivity and
 * swap the resources panel with a visiting panel.
 */
using iGUI;
using ZennoNix;
using UnityEngine;

public class iGUISmartPrefab_ManagementScreen : SmartObjectBase
{
    // DO NOT DELETE these fields. Inspector relies on field names and doesn't 
    // see iGUI element under different names
    [HideInInspector]
    public iGUIContainer managementScreen;
    [HideInInspector]
    public iGUIContainer containerSiteView;
    [HideInInspector]
    public iGUISmartObjectHolder toolsPanelHolder;
    [HideInInspector]
    public iGUISmartObjectHolder resourcesPanelHolder;
    [HideInInspector]
    public iGUISmartObjectHolder friendsPanelHolder;
    [HideInInspector]
    public iGUISmartObjectHolder salePanelHolder;
    [HideInInspector]
    public iGUISmartObjectHolder specResourcesPanelHolder;
    [HideInInspector]
    public iGUISmartObjectHolder questsPanelHolder;
    [HideInInspector]
    public iGUISmartObjectHolder clientsPanelHolder;
    private SmartPrefab<iGUISmartPrefab_VisitingPanel> m_visitingPanel;
    private SmartPrefab<iGUISmartPrefab_SalePanel> m_salePanel;
    private UserProfileManager m_profileManager;
    /// <summary>
    /// Read by UpdateMode, where false means general mode; Init applies that mode at its end.
    /// </summary>
    private bool m_buildingModeEnabled = false;

    public iGUIContainer MainContainer
    {
        get
        {
            return managementScreen;
        }
    }

    public SmartPrefab<iGUISmartPrefab_QuestsPanel> QuestsPanel
    {
        get;
        private set;
    }

    public SmartPrefab<iGUISmartPrefab_ClientsPanel> ClientsPanel
    {
        get;
        private set;
    }

    public SmartPrefab<iGUISmartPrefab_FriendsPanel> FriendsPanel
    {
        get;
        private set;
    }

    public SmartPrefab<iGUISmartPrefab_SpecResourcesPanel> SpecResourcesPanel
    {
        get;
        private set;
    }

	public SmartPrefab<iGUISmartPrefab_ToolsPanel> ToolsPanel
	{
		get;
		private set;
	}

	public SmartPrefab<iGUISmartPrefab_ResourcesPanel> ResourcesPanel
	{
		get;
		private set;
	}

	public iGUIContainer SiteViewContainer {
		get;
		private set;
	}

    // Common init
    protected override void Init()
    {
        // The profile manager is fetched first because UpdateResourcesPanel and
        // UpdateSpecResourcesPanel, called further down, read it.
        m_profileManager = GameObjectGameSingleton<UserProfileManager>.GetInstance();
        
        ToolsPanel = SmartPrefab<iGUISmartPrefab_ToolsPanel>.CreateReferenceFromElement(toolsPanelHolder.GetInstance());
        ToolsPanel.Script.InitSmartObject();
        ToolsPanel.Script.SwitchToManagementMode();
        
        ResourcesPanel = SmartPrefab<iGUISmartPrefab_ResourcesPanel>.CreateReferenceFromElement(resourcesPanelHolder.GetInstance());
        ResourcesPanel.Script.InitSmartObject();

        m_salePanel = SmartPrefab<iGUISmartPrefab_SalePanel>.CreateReferenceFromElement(salePanelHolder.GetInstance());
        m_salePanel.Script.InitSmartObject();
        // The sale panel is initialised but disabled, and nothing in this class enables it again.
        m_salePanel.GuiElement.enabled = false;

        QuestsPanel = SmartPrefab<iGUISmartPrefab_QuestsPanel>.CreateReferenceFromElement(questsPanelHolder.GetInstance());
        QuestsPanel.Script.InitSmartObject();
		
		// When IsAmazonDevice returns true, the clients panel holder gets a top margin of 50 times
		// ScreenProperties.Scale(). For example, scale 2.0 gives 100, and since the (int) cast
		// truncates, 1.33 gives 66. The margin is set before the panel reference is created from
		// that holder.
		if(((AndroidNativeApp)AndroidNativeApp.Shared()).IsAmazonDevice())
		{
			RectOffset offset = new RectOffset();
			offset.top = (int)(50.0f * ScreenProperties.Scale());
			clientsPanelHolder.GetInstance().setMargin(offset);
		}

        ClientsPanel = SmartPrefab<iGUISmartPrefab_ClientsPanel>.CreateReferenceFromElement(clientsPanelHolder.GetInstance());
        ClientsPanel.Script.InitSmartObject();

        FriendsPanel = SmartPrefab<iGUISmartPrefab_FriendsPanel>.CreateReferenceFromElement(friendsPanelHolder.GetInstance());
        FriendsPanel.Script.InitSmartObject();

        SpecResourcesPanel = SmartPrefab<iGUISmartPrefab_SpecResourcesPanel>.CreateReferenceFromElement(specResourcesPanelHolder.GetInstance());
        SpecResourcesPanel.Script.InitSmartObject();

        SiteViewContainer = containerSiteView;

        // These calls use ResourcesPanel and SpecResourcesPanel, so they must stay after the
        // panels are created above. Both return early while the profile manager is not
        // initialized.
        UpdateResourcesPanel();
        UpdateSpecResourcesPanel();

        // The visiting panel is created on managementScreen and hidden at once; only
        // SetVisitorModeFriendName shows it.
        m_visitingPanel = SmartPrefab<iGUISmartPrefab_VisitingPanel>.Create(managementScreen);
		m_visitingPanel.GuiElement.setOrder(10);
        m_visitingPanel.Script.Hide();

        GameEventsManager.SharedInstance.UserProfileWasUpdated += UserProfileWasUpdated;

        // Must run after ToolsPanel exists, because UpdateMode calls into it.
        SetGeneralMode();

        // Called last, so the director receives a screen whose panels are all created and
        // initialised.
        GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().OnManagementScreenCreated(this);
    }

    void Update()
    {
        UpdateResourcesPanel();
    }

    void OnDestroy()
    {
        // Unsubscribing stops the shared GameEventsManager from calling back into a destroyed
        // screen.
        GameEventsManager.SharedInstance.UserProfileWasUpdated -= UserProfileWasUpdated;    
    }

    void UserProfileWasUpdated(ZennoNix.UserProfile.UPProfile profile)
    {
        UpdateResourcesPanel();
        UpdateSpecResourcesPanel();
    }

    /// <summary>
    /// Returns without changes until the profile manager is initialized. Energy and stamina each
    /// show one countdown. While the unlimited period has seconds left, say 120, that remaining
    /// time is shown; at 0 the time until the next increase is shown instead. Current energy and
    /// stamina are cast to int before display.
    /// </summary>
    private void UpdateResourcesPanel()
    {
        if (!m_profileManager.IsInitialized())
        {
            return;
        }

        var profile = m_profileManager.GetProfile().Profile;

        ResourcesPanel.Script.SetCoins(profile.Coins);
        ResourcesPanel.Script.SetMoney(profile.Money);
        ResourcesPanel.Script.SetEnergy((int)profile.Energy.Current);
		ResourcesPanel.Script.SetMaxEnergy(m_profileManager.Resource.GetMaxEnergy());
		if (m_profileManager.Resource.GetSecondsTillEnergyUnlimEnds() > 0)
		{
			ResourcesPanel.Script.SetSecondsTillEnergyUnlimEnds(m_profileManager.Resource.GetSecondsTillEnergyUnlimEnds());
		}
		else
		{
			ResourcesPanel.Script.SetSecondsTillEnergyIncrease(m_profileManager.Resource.GetSecondsTillEnergyIncrease());
		}
        ResourcesPanel.Script.SetStamina((int)profile.Stamina.Current);
		ResourcesPanel.Script.SetMaxStamina(m_profileManager.Resource.GetMaxStamina());
		if (m_profileManager.Resource.GetSecondsTillStaminaUnlimEnds() > 0)
		{
			ResourcesPanel.Script.SetSecondsTillStaminaUnlimEnds(m_profileManager.Resource.GetSecondsTillStaminaUnlimEnds());
		}
		else
		{
			ResourcesPanel.Script.SetSecondsTillStaminaIncrease(m_profileManager.Resource.GetSecondsTillStaminaIncrease());
		}
        ResourcesPanel.Script.SetLevel(profile.Level);
        ResourcesPanel.Script.SetExperience(profile.Experience);
        ResourcesPanel.Script.SetExpToNextLevel(m_profileManager.Resource.GetExperienceToNextLevel());
        ResourcesPanel.Script.HideVisitorsPanel();
    }

    /// <summary>
    /// The attraction minimum is read once and used both as the range start and to choose the level
    /// picture, so both refer to the same level.
    /// </summary>
    private void UpdateSpecResourcesPanel()
    {
        if (!m_profileManager.IsInitialized())
        {
            return;
        }

        var profile = m_profileManager.GetProfile().Profile;

        SpecResourcesPanel.Script.SetReputation(profile.Reputation);
        SpecResourcesPanel.Script.SetAttraction(profile.Attraction);

        int currentAttractionMin = GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetAttractionLevelMinValue();
        SpecResourcesPanel.Script.SetAttractionLevel(GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetAttractionLevel(),
            currentAttractionMin,
            GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetAttractionLevelMaxValue(),
            GameObjectGameSingleton<UserProfileManager>.GetInstance().Clients.GetAttractionLevelPicture(currentAttractionMin));
    }

    public void SetBuildingMode()
    {
        m_buildingModeEnabled = true;
        UpdateMode();
    }

    public void SetGeneralMode()
    {
        m_buildingModeEnabled = false;
        UpdateMode();
    }

    /// <summary>
    /// Building mode sets every holder except toolsPanelHolder passive and tells the tools panel to
    /// enable manipulation. General mode clears passivity on the same holders.
    /// </summary>
    private void UpdateMode()
    {
        resourcesPanelHolder.passive = m_buildingModeEnabled;
        friendsPanelHolder.passive = m_buildingModeEnabled;
        salePanelHolder.passive = m_buildingModeEnabled;
        specResourcesPanelHolder.passive = m_buildingModeEnabled;
        questsPanelHolder.passive = m_buildingModeEnabled;
        clientsPanelHolder.passive = m_buildingModeEnabled;

        ToolsPanel.Script.SetManipulateModeEnabled(m_buildingModeEnabled);
    }

    /// <summary>
    /// true hides the resources panel and shows the visiting panel with friendName; false reverses
    /// the swap and ignores friendName.
    /// </summary>
    public void SetVisitorModeFriendName(bool enabled, string friendName)
    {
        if (enabled)
        {
            ResourcesPanel.Script.Hide();
            m_visitingPanel.Script.Show();
            m_visitingPanel.Script.SetHostName(friendName);
        }
        else
        {
            m_visitingPanel.Script.Hide();
            ResourcesPanel.Script.Show();
        }
    }
}
