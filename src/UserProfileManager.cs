/*
 * Holds the signed-in player's profile for the game and is the single place that changes it and
 * pushes it to the session service. SetProfile chooses between the server profile and a local
 * backup, then hands the profile to eleven sub-managers that each own one area of it, and marks
 * the manager initialized. Game actions such as casting, breaking tackle, using chum, catching
 * fish or loot and purchases edit the profile directly and then call UpdateProfile. UpdateProfile
 * raises a profile-updated game event and sends the profile, with any queued events-to-close, to
 * UserSessionManager. BeginUpdate and EndUpdate share a nesting counter so that a group of edits
 * is sent once, at the outermost EndUpdate. Each frame, while initialized and authorized, Update
 * applies the time-driven rules: mosquito stamina drain, chum expiry, game-day rollover, then
 * resource and lake updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxleNor;
using IxleNor.Common;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.UserSession;
using Debug = IxleNor.Debug;
using Minigame;

// NOTE: Do not mix the feature request logic and data handling logic within a single method!
//This class must only provide the access to the profile.All the manipulations with managed object must be done through this class

public class UserProfileManager : GameObjectGameSingleton<UserProfileManager>
{
    /// <summary>
    /// Raised with the session service's error or result when a sent profile update completes.
    /// Reset drops every subscriber, so handlers have to be attached after SetProfile.
    /// </summary>
    public event Action<USUpdateProfileError> ProfileUpdateFailed = null;
    public event Action<USUpdateProfileResult> ProfileUpdateSucceded = null;
        
    /// <summary>
    /// Sub-managers for separate areas of the profile. Each is created once in
    /// InitSingletonInstance with a back-reference to this manager and receives the profile in
    /// SetProfile. After initialization all of them are non-null, but they hold no profile until
    /// one is set.
    /// </summary>
    public UserProfileLakesManager Lakes { get; private set; }
    public UserProfileBuildingsManager Buildings { get; private set; }
    public UserProfileInventoryManager Inventory { get; private set; }
    public UserProfileResourcesManager Resource { get; private set; }
    public UserProfileQuestsManager Quests { get; private set; }
    public UserProfileTournamentManager Tournaments { get; private set; }
    public UserProfileSponsorsManager Sponsors { get; private set; }
    public UserProfileClientsManager Clients { get;  private set; }
    public UserProfileFriendsManager Friends { get; private set; }
    public UserProfileIAPManager IAP { get; private set; }
    public UserProfileRecordsManager Records { get; private set; }

    /// <summary>
    /// Becomes true only at the end of SetProfile and false in Reset. Update and the asserts in
    /// UpdateProfile check it.
    /// </summary>
    private bool m_isProfileActual = false;
    /// <summary>
    /// Event identifiers queued by UpdateProfile(string[]). They ride along with the next actual
    /// send and are cleared when that send happens. Calls made inside an update section leave them
    /// queued.
    /// </summary>
    private List<string> m_eventsToClose=new List<string>();
    /// <summary>
    /// The user wrapper whose Profile every member reads and edits; null until SetProfile.
    /// </summary>
    private UPUser m_profile=null;

    // Location being fished in now
    private FishingLocation m_location=null;

    /// <summary>
    /// Offset of the game day's start, read from the catalog constant const.game_day_start.
    /// CheckNewGameDayBecame subtracts it from the clock so that the day rolls over at that time
    /// instead of midnight.
    /// </summary>
    private TimeSpan m_dayStartSpan;
    /// <summary>
    /// Time after which mosquitos take the next stamina point. It is pushed 60 seconds ahead on
    /// every frame in which no drain applies.
    /// </summary>
    private DateTime m_nextStaminaDecreaseForMosquitos;
    /// <summary>
    /// Nesting depth of update sections. While it is above zero, UpdateProfile calls only queue
    /// events and do not send.
    /// </summary>
    private int m_updateSectionCounter = 0;

    private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(UserProfileManager));

    /// <summary>
    /// Every sub-manager has to exist before Reset or SetProfile touch them. TimeSpan.Parse throws
    /// FormatException if the day-start constant is malformed.
    /// </summary>
    protected override void InitSingletonInstance()
    {
        LOG.Info("InitSingletonInstance:1");
        Lakes = new UserProfileLakesManager(this);
        LOG.Info("InitSingletonInstance:2");
        Buildings = new UserProfileBuildingsManager(this);
        LOG.Info("InitSingletonInstance:3");
        Inventory = new UserProfileInventoryManager(this);
        LOG.Info("InitSingletonInstance:4");
        Resource = new UserProfileResourcesManager(this);
        LOG.Info("InitSingletonInstance:5");
        Quests = new UserProfileQuestsManager(this);
        LOG.Info("InitSingletonInstance:6");
        Tournaments = new UserProfileTournamentManager(this);
        LOG.Info("InitSingletonInstance:7");
        Sponsors = new UserProfileSponsorsManager(this);
        LOG.Info("InitSingletonInstance:8");
        Clients = new UserProfileClientsManager(this);
        LOG.Info("InitSingletonInstance:9");
        Friends = new UserProfileFriendsManager(this);
        LOG.Info("InitSingletonInstance:10");
        IAP = new UserProfileIAPManager(this);
        LOG.Info("InitSingletonInstance:11");
        Records = new UserProfileRecordsManager(this);
        LOG.Info("InitSingletonInstance:12");
        m_dayStartSpan = TimeSpan.Parse(CatalogManager.Shared.ConstantsManager.GetStringConstant("const.game_day_start"));
        LOG.Info("InitSingletonInstance:13");

    }

    public UPUser GetProfile()
    {
        return m_profile;
    }

    public bool IsInitialized()
    {
        return m_isProfileActual;
    }

    /// <summary>
    /// Detaches the profile from all sub-managers and clears both update events, so external
    /// subscribers must subscribe again after the next SetProfile. Resource and Buildings need
    /// their own Reset call; the others only drop their Profile reference.
    /// </summary>
    public void Reset()
    {
        LOG.Info("Reset");
        m_isProfileActual = false;
        LOG.Info("Reset:1");
        ProfileUpdateSucceded = null;
        LOG.Info("Reset:2");
        ProfileUpdateFailed = null;
        LOG.Info("Reset:3");
        Resource.Reset();
        LOG.Info("Reset:4");
        Buildings.Reset();
        LOG.Info("Reset:5");

        LOG.Info("Reset:6");
        Lakes.Profile = null;
        LOG.Info("Reset:7");
        Inventory.Profile = null;
        LOG.Info("Reset:8");
        Quests.Profile = null;
        LOG.Info("Reset:9");
        Tournaments.Profile = null;
        LOG.Info("Reset:10");
        Sponsors.Profile = null;
        LOG.Info("Reset:11");
        LOG.Info("Reset:11, Clients == null:"+ (Clients == null));
        LOG.Info("Reset:11, Friends == null:" + (Friends == null));
        LOG.Info("Reset:11, Records == null:" + (Records == null));
        LOG.Info("Reset:11, IAP == null:" + (IAP == null));
        Clients.Profile = null;
        LOG.Info("Reset:12");
        Friends.Profile = null;
        LOG.Info("Reset:13");
        Records.Profile = null;
        LOG.Info("Reset:14");
        IAP.Profile = null;
        LOG.Info("Reset:15");
    }

    /// <summary>
    /// Installs a user profile, preferring the locally saved backup when it is at least as new as
    /// the server copy. Passing the current profile again does nothing. Otherwise everything is
    /// reset first, so earlier event subscribers are lost.
    /// </summary>
    public void SetProfile(UPUser profileToManage)
    {
        if (profileToManage == m_profile)
        {
            LOG.Info("SetProfile, profile is the same");
            return;
        }

        LOG.Info("SetProfile, profile not null: " + (profileToManage != null ));

        Reset();

        bool usedBackup = false;
        string[] eventsToClose = null;

        // The backup is looked up by user id. If its JSON fails to parse, the backup is deleted so
        // the next start does not hit it again, and the server profile is used.
        var profileBackup = ProfileBackuper.GetSharedInstance().LoadProfileBackup(profileToManage.UserId);
        UPProfile profile = null;

        if (profileBackup != null)
        {
            try
            {
                profile = ProfileDeserializer.GetInstance().DeserializeProfileFromJSON(profileBackup.profile);
            }
            catch (Newtonsoft.Json.JsonReaderException e)
            {
                LOG.WarnFormat("Exception during parsing the profile from the backup, exception: {0}, profile: {1}", e, profileBackup.profile);
                LOG.ErrorFormat("Not parsable profile backup will be deleted for user id: {0}", profileToManage.UserId);
                ProfileBackuper.GetSharedInstance().RemoveBackup(profileToManage.UserId);
                profile = null;
            }
        }

        if (profile != null)
        {
        
            // The events stored with the backup are copied now, because they are cleared from
            // storage further down once the backup has been applied.
            eventsToClose = (string[])profileBackup.eventsToClose.ToArray().Clone();

            DateTime backupTimeStamp = StringConverter.GetInstance().String2DateTime(profileBackup.timeStamp);

            // On a device, throws UserNameCollisionException when the backup has a different name,
            // which ends SetProfile before the new profile is installed. In the editor it only
            // logs a warning.
            CheckProfile(profileToManage, profile, backupTimeStamp);

            // When backup profile is broken and shouldn't be show as error
            bool exceptionalCase = (profile.Experience > 0 || profile.Level > 1) && 
                profileToManage.Profile.Experience == 0 && profileToManage.Profile.Level == 1;

            // The backup wins when the server timestamp is not newer, or in the exceptional case
            // of a server profile at level 1 with zero experience while the backup shows progress.
            // Example: the server is at level 1 with 0 experience, the backup is at level 3, and
            // the server timestamp is newer; the backup is still used. The Error log is chosen
            // only when such a case also has more money on the server or a backup above level 5.
            if (profileToManage.Profile.TimeStampt.Ticks <= backupTimeStamp.Ticks 
                || exceptionalCase)
            {
                if(exceptionalCase && (profileToManage.Profile.Money > profile.Money || profile.Level > 5))
                {
                    LOG.Error("Backup profile has been restored because profile from the server has zero exp and first level.");
                }
                else
                {
                    LOG.Info("User profile has been restored from the backup.");
                }
                // Copies the backup data into the user wrapper and keeps the backup's timestamp,
                // so the restored profile carries the time it was saved rather than the server's
                // time.
                profileToManage.UpdateProfile(profile);

                profileToManage.Profile.TimeStampt = backupTimeStamp;

                usedBackup = true;
            }
        }
            
        // From here on the sub-managers see the profile. Resource and Buildings are initialized
        // from it; the others just hold the reference.
        m_profile = profileToManage;

        Resource.Init(m_profile.Profile);
        Buildings.Init(m_profile.Profile);
        
        Lakes.Profile = m_profile.Profile;
        Inventory.Profile = m_profile.Profile;
        Quests.Profile = m_profile.Profile;
        Tournaments.Profile = m_profile.Profile;
        Sponsors.Profile = m_profile.Profile;
        Clients.Profile = m_profile.Profile;
        Friends.Profile = m_profile.Profile;
        Records.Profile = m_profile.Profile;
        IAP.Profile = m_profile.Profile;

        // Marked actual before the UpdateProfile call below, whose assert requires it.
        m_isProfileActual = true;
        SetDeviceIdToProfile();

        // After a restore, the stored events are cleared and the restored profile is sent with
        // them, so the server catches up to the local state.
        if (usedBackup)
        {
            ProfileBackuper.GetSharedInstance().ClearEventsToCloseArray(m_profile.UserId);

            UpdateProfile(eventsToClose);
        }
    }

    /// <summary>
    /// Opens an update section. Each call must be paired with an EndUpdate, and nested pairs are
    /// allowed.
    /// </summary>
    public void BeginUpdate()
    {
        ++m_updateSectionCounter;

        LOG.DebugFormat("Begin updating profile group: {0}", m_updateSectionCounter);
    }

    /// <summary>
    /// Closing the outermost section sends the profile once, with all edits made inside it.
    /// Example: Begin, Begin, UpdateProfile, End, End sends exactly once, at the second End.
    /// </summary>
    public void EndUpdate()
    {
        LOG.DebugFormat("End updating profile group: {0}", m_updateSectionCounter);

        --m_updateSectionCounter;

        Debug.Assert(m_updateSectionCounter >= 0, "UserProfileManager BeginUpdate/EndUpdate are not balanced");

        if (m_updateSectionCounter == 0)
        {
            UpdateProfile();
        }
    }

    /// <summary>
    /// Sends now if no section is open; otherwise the send is left to the closing EndUpdate.
    /// </summary>
    public void UpdateProfile()
    {
        Debug.Assert(IsInitialized(), "Trying to update profile when UserProfileManager is not initialized");
        UpdateProfileInternal();
    }

    /// <summary>
    /// The events are queued even inside an update section and go out with whichever send happens
    /// next.
    /// </summary>
    public void UpdateProfile(string[] eventsToClose)
    {
        Debug.Assert(IsInitialized(), "Trying to update profile (with event) when UserProfileManager is not initialized");
        m_eventsToClose.AddRange(eventsToClose);
        UpdateProfileInternal();
    }

    /// <summary>
    /// The counter is raised around the profile-updated game event so that listeners which edit the
    /// profile and call UpdateProfile do not trigger sends of their own. Their changes go out in
    /// the single send that follows. An empty queue is passed as null.
    /// </summary>
    private void UpdateProfileInternal()
    {
        if (m_updateSectionCounter == 0)
        {
            ++m_updateSectionCounter;

            GameEventsManager.SharedInstance.OnUserProfileWasUpdated(m_profile.Profile);

            --m_updateSectionCounter;

            string[] eventsToCloseFinal = m_eventsToClose.ToArray();
            m_eventsToClose.Clear();

            if (eventsToCloseFinal.Length == 0)
            {
                eventsToCloseFinal = null;
            }

            // Results come back through the two handlers below, which forward them to the public
            // events.
            GameObjectGameSingleton<UserSessionManager>.GetInstance().UpdateProfile(m_profile, eventsToCloseFinal,HandleUpdateProfileSucceded, HandleUpdateProfileFailed);
        }
    }

    /// <summary>
    /// The null check is needed because the event may have no subscribers, for example right after
    /// Reset.
    /// </summary>
    private void HandleUpdateProfileSucceded(USUpdateProfileResult result)
    {
        if (ProfileUpdateSucceded != null)
        {
            ProfileUpdateSucceded(result);
        }
    }

    private void HandleUpdateProfileFailed(USUpdateProfileError error)
    {
        if (ProfileUpdateFailed != null)
        {
            ProfileUpdateFailed(error);
        }
    }

    void Start()
    {
    }

	// Update is called once per frame
    void Update()
    {
        // if profile is initialized and user session manager is authorized
        if (IsInitialized() == false || 
            GameObjectGameSingleton<UserSessionManager>.GetInstance().IsAuthorized() == false)
            return;

        // Mosquito drain and chum expiry depend on the current location; day rollover and the
        // sub-manager updates do not.
        CheckDecreaseMosquitosStamina();
        CheckRemoveChumWorking();
        CheckNewGameDayBecame();
        Resource.Update();
        Lakes.Update();

    }

    public string GetUserID()
    {
        return m_profile.UserId;
    }

    /// <summary>
    /// Returns false only in a cold location where no owned item supports its cold feature. Outside
    /// any location, or in a location that is not cold, the result is true.
    /// </summary>
    public bool CanIncreaseStaminaInLocation()
    {
        if (m_location!=null)
        {
            FishingLocationWrapper location = new FishingLocationWrapper(m_location);

            if (location.IsCold)
            {
                float supportEfficiency = GetSupportValueForFeature(location.ColdIdentifier);
                if (supportEfficiency == 0.0f)
                {
                    return false;
                }
            }
        }
        return true;
    }
        
    /// <summary>
    /// The base period is 300. In a cold location it is divided by the best support efficiency, so
    /// 0.5 gives 600 and 1.0 gives 300. A cold location with no support returns -1, matching the
    /// false case of CanIncreaseStaminaInLocation.
    /// </summary>
    public int GetStaminaIncreasePeriodInLocation()
    {
        if (m_location!=null)
        {
            FishingLocationWrapper location = new FishingLocationWrapper(m_location);

            if (location.IsCold)
            {
                float efficienty = GetSupportValueForFeature(location.ColdIdentifier);

                if (efficienty > 0.0f)
                {
                    return (int)(5f * 60f / efficienty);
                }
                else
                {
                    return -1;
                }
            }
        }
        return 5 * 60;
    }

    /// <summary>
    /// Returns the first catalog feature whose support list contains the item, or null when none
    /// does.
    /// </summary>
    public FishingLocationFeature GetSupportItemFeature(Support item){

        return CatalogManager.Shared.FishingLocationFeaturesManager.GetFishingLocationFeatures()
        .Where(feat => feat.Supports.Contains(item)).FirstOrDefault();

    }

    /// <summary>
    /// True when any owned support item for the given feature has an efficiency above zero.
    /// </summary>
    public bool HasAdBlocker(string featureID)
    {
        return GetSupportValueForFeature(featureID) > 0.0f;      
    }

    /// <summary>
    /// Takes the highest efficiency among the owned support items that the feature lists, or 0 when
    /// none is owned. Example: the feature lists A at 0.3 and B at 0.7; owning only A gives 0.3,
    /// and owning both gives 0.7. Every support item in the profile is cast to UPSupport during the
    /// search.
    /// </summary>
    private float GetSupportValueForFeature(string featureID)
    {
        float efficient = 0.0f;

        FishingLocationFeature feature = CatalogManager.Shared.FishingLocationFeaturesManager.GetFishingLocationFeature(featureID);

        UPBaseItem[] supportItems = m_profile.Profile.SupportItems;

        Support[] whatRemoves = feature.Supports;

        foreach(Support itemWhatRemoves in whatRemoves){

            UPSupport ownedSupport = (UPSupport)Array.Find(supportItems, item => ((UPSupport)item).BaseItemType.ID.Equals(itemWhatRemoves.ID));

            if(ownedSupport != null){

                float itemEfficient = ((Support)ownedSupport.BaseItemType).XmlModel.Efficienty;

                if(itemEfficient > efficient)
                    efficient = itemEfficient;
            }
        }

        return efficient;
    }

    /// <summary>
    /// A cast costs 1 stamina, plus a hot-location surcharge of (int)(1 - efficiency). Because the
    /// cast truncates, a hot location with efficiency 0 costs 2, while 0.5 adds (int)0.5 = 0 and
    /// costs 1.
    /// </summary>
    public int GetStaminaDecreaseValueForCast(bool hot)
    {
        int staminaCost = 1;

        if (hot)
        {
            float efficienty = GetSupportValueForFeature(FishingLocationWrapper.HotIdentifier);

            staminaCost += (int)(1f * (1f - efficienty));
        }

        return staminaCost;
    }

    private bool LocationHasMosquitos()
    {
        if (m_location == null)
            return false;

        FishingLocationWrapper location = new FishingLocationWrapper(m_location);

        return location.IsMosquitos;
    }

    /// <summary>
    /// Mosquitos drain 1 stamina per period while the player is in a mosquito location, has stamina
    /// left and has protection below 1. The base period of 60 seconds is divided by (1 -
    /// efficiency): 0.5 gives 120 seconds and 0.75 gives 240. With full protection, no stamina or
    /// no mosquitos, the drain is skipped and the next one is kept 60 seconds away.
    /// </summary>
    private void CheckDecreaseMosquitosStamina()
    {
        float efficienty = 0.0f;

        if (m_location != null)
        {
            FishingLocationWrapper location = new FishingLocationWrapper(m_location);

            efficienty = GetSupportValueForFeature(location.MosquitosIdentifier);

        }

        if (LocationHasMosquitos() && m_profile.Profile.Stamina.Current > 0.0f && efficienty < 1.0f)
        {
            if (MainTimer.Now.CompareTo(m_nextStaminaDecreaseForMosquitos) > 0)
            {
                m_profile.Profile.Stamina.Current -= 1.0f;

                int period = 60;

                if (efficienty > 0)
                {
                    period = (int)(period / (1f - efficienty));
                }

                m_nextStaminaDecreaseForMosquitos = MainTimer.Now + TimeSpan.FromSeconds(period);

                UpdateProfile();
            }
        }
        else
        {
            m_nextStaminaDecreaseForMosquitos = MainTimer.Now + TimeSpan.FromSeconds(60);
        }
    }

    /// <summary>
    /// A working chum expires DurationTime minutes after its activation time. Expired entries are
    /// removed from the location record, and the profile is sent once if any were removed.
    /// </summary>
    private void CheckRemoveChumWorking()
    {
        if (m_location == null)
            return;

        UPWorkingFishFood[] workingFishFood = null;
        
        UPFishingLocation fishingLocation = m_profile.Profile.FishingLocations.GetObjectByIdentifier(m_location.XmlModel.id);

        if (fishingLocation == null)
            return;

        workingFishFood = fishingLocation.WorkingFishFood.Objects;
        
        bool needUpdate = false;
        
        foreach (UPWorkingFishFood wff in workingFishFood)
        {
            DateTime endTime = wff.ActivationTime + TimeSpan.FromMinutes(wff.FishFood.XmlModel.DurationTime);
            if (MainTimer.Now.CompareTo(endTime) > 0)
            {
                fishingLocation.WorkingFishFood.RemoveObjectByIdentifier(wff.FishFood.ID);
                needUpdate = true;
            }
        }
        
        if (needUpdate)
        {
            UpdateProfile();
        }
    }

    /// <summary>
    /// Adds the fish and sends the profile. Returns false without any change when
    /// CanAddFishToInventory refuses.
    /// </summary>
    public bool AddFishToInventory(UPFish newFish)
    {
        if (CanAddFishToInventory(newFish) == false)
        {
            return false;
        }

        m_profile.Profile.Fishes.AddObject(newFish);
        UpdateProfile();

        return true;
    }

    public bool CanAddFishToInventory(UPFish newFish)
    {
        return true;
    }

    /// <summary>
    /// Loot is accepted only if some owned building has the LootCollectionUnlock ability. A first
    /// find is stored with count 1; a repeat increments the stored count. The section around the
    /// add and the collection check makes the whole change go out in one send. Returns the
    /// completed collection, or null both when the loot is refused and when nothing was completed.
    /// </summary>
    public LootsCollection AddLootToInventory(UPLoot loot)
    {
        if (CanAddLootToInventory() == false)
        {
            return null;
        }
        UPLoot currentLootProfile = m_profile.Profile.Loots.GetObjectByIdentifier(loot.LootItem.XmlModel.id);

        BeginUpdate();

        if (currentLootProfile == null)
        {
            loot.Count = 1;
            m_profile.Profile.Loots.AddObject(loot);
        }
        else
        {
            currentLootProfile.Count++;
        }

        LootsCollection completedCollection = CheckLootCollectionsCompleted();

        EndUpdate();

        return completedCollection;
    }

    /*
        this function checks the loots collections.If all loot in collection are found,
        they are saved, otherwise the function checks next colection in list
    */
    public LootsCollection CheckLootCollectionsCompleted()
    {
        // Checks the catalog collections in order and completes at most one per call. For the
        // first collection whose loots are all owned with a positive count, each count is reduced
        // by one, the reward is granted and the completion event is raised.
        LootsCollection[] lootsCollections = CatalogManager.Shared.LootsCollectionsManager.GetAllLootsCollections();

        foreach (LootsCollection collection in lootsCollections)
        {
            Loot[] loots = collection.Loots;
            if (ProfileContainsAllLoots(loots))
            {
                DecreaseCountOfLootsInProfile(loots);
                Inventory.ReceiveReward(collection.Reward);
                GameEventsManager.SharedInstance.OnLootsCollectionWasCompleted(collection);
                UpdateProfile();
                return collection;
            }
        }
        return null;
    }

    /*
        this function checks the profiles exists at the profile amd count > 0
    */
    private bool ProfileContainsAllLoots(Loot[] loots)
    {
        // Returns false as soon as any loot is missing from the profile or has a count of 0 or
        // less. An empty list yields true.
        foreach (Loot catalogLoot in loots)
        {
            bool lootExists = m_profile.Profile.Loots.IsObjectExists(catalogLoot.XmlModel.id) ;

            if (lootExists == false)
            {
                return false;
            }

            UPLoot profileLoot = m_profile.Profile.Loots.GetObjectByIdentifier(catalogLoot.XmlModel.id);

            if (profileLoot.Count <= 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Expects ProfileContainsAllLoots to have returned true for the same list, since each lookup
    /// result is used without a null check.
    /// </summary>
    private void DecreaseCountOfLootsInProfile(Loot[] loots)
    {
        foreach (Loot catalogLoot in loots)
        {

            UPLoot profileLoot = m_profile.Profile.Loots.GetObjectByIdentifier(catalogLoot.XmlModel.id);
            profileLoot.Count--;
        }
    }

    /// <summary>
    /// True when at least one building in the field has a LootCollectionUnlock among its abilities;
    /// false when there are no buildings.
    /// </summary>
    public bool CanAddLootToInventory()
    {
        foreach (UPBuilding buildingProfile in m_profile.Profile.Field.Buildings.Objects)
        {
            Building building = buildingProfile.Type;
            object ability = Array.Find(building.Abilities, 
                (object candidate) =>
                {
                    return candidate is LootCollectionUnlock;
                }
                );
            if (ability != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Bait is consumed before lure when both are equipped. One unit is taken, and an emptied stack
    /// is removed from the items and unequipped. When neither bait nor lure remains equipped, the
    /// first lure item is equipped, or else the first bait item. Each path sends the profile once.
    /// </summary>
    public void LoseCurrentBaitOrLureAndCheckSwitchNext()
    {
        UPEquippedItems equippedItems = m_profile.Profile.EquippedItems;

        if (equippedItems.Baits != null)
        {
            if (equippedItems.Baits.Amount > 0)
            {
                equippedItems.Baits.Amount--;
            }

            if (equippedItems.Baits.Amount <= 0)
            {
                m_profile.Profile.Items.RemoveObject(equippedItems.Baits);
                equippedItems.Baits = null;
            }
        }
        else if (equippedItems.Lure != null)
        {
            if (equippedItems.Lure.Amount > 0)
            {
                equippedItems.Lure.Amount--;
            }
            
            if (equippedItems.Lure.Amount <= 0)
            {
                m_profile.Profile.Items.RemoveObject(equippedItems.Lure);        
                equippedItems.Lure = null;
            }
        }
        else
        {
            Debug.Assert(false, "No lures or baits at profile");
        }

        if (equippedItems.Lure == null && equippedItems.Baits == null)
        {
            UPBaseItem[] lureItems = m_profile.Profile.LureItems;

            foreach(UPBaseItem tackle in lureItems)
            {
                equippedItems.Lure = (UPLure)tackle;
                UpdateProfile();
                return;
            }

            UPBaseItem[] baitsItems = m_profile.Profile.BaitsItems;

            foreach(UPBaseItem tackle in baitsItems)
            {
                equippedItems.Baits = (UPBaits)tackle;
                UpdateProfile();
                return;
            }
        }
            
        UpdateProfile();
    }

    /// <summary>
    /// The broken reel stays in the inventory, flagged as broken. The first unbroken reel is
    /// equipped; if there is none, no reel is equipped and CanCastWithCurrentInventory returns
    /// false.
    /// </summary>
    public void BreakCurrentReelAndSwitchToNext()
    {
        Debug.Assert(m_profile.Profile.EquippedItems.Reel != null);
        m_profile.Profile.EquippedItems.Reel.Broken = true;
        m_profile.Profile.EquippedItems.Reel = null;

        UPBaseItem[] reels = m_profile.Profile.ReelAndLineItems;

        foreach(UPBaseItem reel in reels)
        {
            if (!((UPReelAndLine)reel).Broken)
            {
                m_profile.Profile.EquippedItems.Reel = (UPReelAndLine)reel;
                break;
            }
        }

        UpdateProfile();
    }

    /// <summary>
    /// Same rule as for reels: flag the rod as broken, unequip it, and equip the first unbroken rod
    /// if there is one.
    /// </summary>
    public void BreakCurrentRodAndSwitchToNext()
    {
        Debug.Assert(m_profile.Profile.EquippedItems.Rod != null);
        m_profile.Profile.EquippedItems.Rod.Broken = true;
        m_profile.Profile.EquippedItems.Rod = null;
        
        UPBaseItem[] rods = m_profile.Profile.RodItems;
        
        foreach(UPBaseItem rod in rods)
        {
            if (!((UPRod)rod).Broken)
            {
                m_profile.Profile.EquippedItems.Rod = (UPRod)rod;
                break;
            }
        }
        
        UpdateProfile();
    }

    /// <summary>
    /// Unlike a broken rod or reel, the fish finder is removed from the items. The first fish
    /// finder item listed afterwards is equipped, if any.
    /// </summary>
    public void ThrowOutCurrentFishFinder()
    {
        Debug.Assert(m_profile.Profile.EquippedItems.FishFinder != null);
        m_profile.Profile.Items.RemoveObject(m_profile.Profile.EquippedItems.FishFinder);
        m_profile.Profile.EquippedItems.FishFinder = null;
        
        UPBaseItem[] finders = m_profile.Profile.FishFinderItems;
        
        foreach(UPBaseItem finder in finders)
        {
            m_profile.Profile.EquippedItems.FishFinder = (UPFishFinder)finder;
            break;
        }
        
        UpdateProfile();
    }

    /// <summary>
    /// The fish finder stays in the items and is only unequipped.
    /// </summary>
    public void UnequipFishFinder()
    {
        Debug.Assert(m_profile.Profile.EquippedItems.FishFinder != null);
        m_profile.Profile.EquippedItems.FishFinder = null;

        UpdateProfile();
    }

    /// <summary>
    /// Casting needs an equipped rod, an equipped reel, and at least one of bait or lure.
    /// </summary>
    public bool CanCastWithCurrentInventory()
    {
        if (m_profile.Profile.EquippedItems.Rod == null)
        {
            return false;
        }

        if (m_profile.Profile.EquippedItems.Reel == null)
        {
            return false;
        }

        if (m_profile.Profile.EquippedItems.Baits == null && m_profile.Profile.EquippedItems.Lure == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Requires being in a location. One unit is taken from each inventory stack of the same type
    /// with a positive amount, and emptied stacks are removed. If any unit was taken, the location
    /// record is created on demand and the chum's working entry is either restarted at the current
    /// time or added. The used event and the send happen even when nothing was taken.
    /// </summary>
    public void UseChumInCurrentLocation(UPFishFood chumToUse)
    {
        Debug.Assert(m_location != null);

        UPBaseItem[] chums = m_profile.Profile.FishFoodItems;

        UPFishFood inventoryModel = null;
        foreach (UPBaseItem ch in chums)
        {
            UPFishFood chum = (UPFishFood)ch;
            if (chum.Amount > 0 &&
                chumToUse.BaseItemType.ID.Equals(chum.BaseItemType.ID))
            {
                chum.Amount--;
                inventoryModel = chum;

                if (chum.Amount <= 0)
                {
                    m_profile.Profile.Items.RemoveObject(chum);
                }
            }
        }

        if (inventoryModel != null)
        {
            UPFishingLocation fishingLocation = m_profile.Profile.FishingLocations.GetObjectByIdentifier(m_location.XmlModel.id);
            if (fishingLocation == null)
            {
                fishingLocation = new UPFishingLocation(m_location);
                m_profile.Profile.FishingLocations.AddObject(fishingLocation);
            }

            UPWorkingFishFood workInLocationModel = fishingLocation.WorkingFishFood.GetObjectByIdentifier(inventoryModel.BaseItemType.ID);

            if (workInLocationModel != null)
            {
                workInLocationModel.ActivationTime = MainTimer.Now;
            }
            else
            {
                UPWorkingFishFood newWorkInLocationModel = new UPWorkingFishFood((FishFood)chumToUse.BaseItemType, MainTimer.Now);
                fishingLocation.WorkingFishFood.AddObject(newWorkInLocationModel);
            }
        }

        GameEventsManager.SharedInstance.OnFishFoodWasUsed(chumToUse.BaseItemType as FishFood);

        UpdateProfile();
    }

    /// <summary>
    /// Returns an empty array rather than null outside a location, or when no chum has been used
    /// there yet.
    /// </summary>
    public UPWorkingFishFood[] GetWorkingChumsForCurrentLocation()
    {
        if (m_location == null)
        {
            return new UPWorkingFishFood[0];
        }

        UPFishingLocation fishingLocation = m_profile.Profile.FishingLocations.GetObjectByIdentifier(m_location.XmlModel.id);

        if (fishingLocation == null)
        {
            return new UPWorkingFishFood[0];
        }

        return fishingLocation.WorkingFishFood.Objects;
    }

    /// <summary>
    /// The location set here drives the cold, hot and mosquito rules and the chum handling.
    /// </summary>
    public void MovedToLocation(FishingLocation location)
    {
        m_location = location;
    }

    public void MovedOutOfLocation()
    {
        m_location = null;
    }

    public bool IsInLocation()
    {
        return m_location != null;
    }

    /// <summary>
    /// Increments the species total and keeps the larger of the stored and new weights, creating
    /// the stats entry on the first catch. Then it raises the caught event and sends the profile.
    /// </summary>
    public void AddFishCoughtToStatistics(FishSpecies specie, float weight, bool isHardRoe, bool isTroothy, FishingLocation location, Lure lure, Baits baits, FishFood[] fishFoods, ReelAndLine reelAndLine, Rod rod)
    {
        UPStatsFishSpecies statsFishSpeciesModel = GetFishSpecieStatsBySpecieID(specie);

        statsFishSpeciesModel.Total++;
        statsFishSpeciesModel.MaxWeight = UnityEngine.Mathf.Max(statsFishSpeciesModel.MaxWeight, weight);

        GameEventsManager.SharedInstance.OnFishWasCaught(specie, isTroothy, isHardRoe, weight, location, lure, baits, fishFoods, reelAndLine, rod);

        UpdateProfile();
    }

    /// <summary>
    /// Only raises the event; the profile is neither changed nor sent here.
    /// </summary>
    public void AddLootCoughtToStatistics(FishingLocation location)
    {
        GameEventsManager.SharedInstance.OnLootWasCaught(location);
    }

    /// <summary>
    /// Reading the max weight of a species never caught adds a zero entry to the stats. That entry
    /// is not sent until the next update.
    /// </summary>
    public float GetMaxWeightCoughtForSpecie(FishSpecies specie)
    {
        return GetFishSpecieStatsBySpecieID(specie).MaxWeight;
    }

    /// <summary>
    /// Matches by catalog species id. A missing entry is created with weight 0 and added, so the
    /// result is never null.
    /// </summary>
    public UPStatsFishSpecies GetFishSpecieStatsBySpecieID(FishSpecies specie)
    {
        UPStatsFishSpecies[] species = m_profile.Profile.Stats.FishSpecies.Objects;
        UPStatsFishSpecies requestedSpecie = Array.Find(species, element => element.Species.XmlModel.id.Equals(specie.XmlModel.id));
        if (requestedSpecie == null)
        {
            requestedSpecie = new UPStatsFishSpecies(specie, 0f);
            m_profile.Profile.Stats.FishSpecies.AddObject(requestedSpecie);
        }

        return requestedSpecie;
    }

    /// <summary>
    /// Reverses the reward and shiners total of AddPurchasedProduct inside an update section. The
    /// send happens at EndUpdate; the inner UpdateProfile only queues nothing and waits for it.
    /// </summary>
    public void RemovePurchasedProduct(Reward product)
    {
        LOG.Debug("RemovePurchasedProduct: " + product);
        GameObjectGameSingleton<UserProfileManager>.GetInstance().BeginUpdate();
        Inventory.RemoveShinersReward(product);
        this.GetProfile().Profile.ShinersBought -= product.XmlModel.Money;
        GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();
        GameObjectGameSingleton<UserProfileManager>.GetInstance().EndUpdate();
    }

    /// <summary>
    /// Each of the two one-shot handlers unsubscribes both of them on whichever outcome arrives
    /// first, so the caller's callbacks run at most once. They are attached before the send. The
    /// send happens at this EndUpdate, or at an outer EndUpdate if the caller already opened a
    /// section.
    /// </summary>
    public void AddPurchasedProduct(Reward product, string productLabel, Action successCallback, Action failedCallback)
    {
        LOG.Debug("AddPurchasedProduct: " + product);

        Action<USUpdateProfileResult> successCallbackPointer = null;
        Action<USUpdateProfileError> failedCallbackPointer = null;

        Action releaseCallbacks = () =>
        {
            ProfileUpdateSucceded -= successCallbackPointer;
            ProfileUpdateFailed -= failedCallbackPointer;
        };

        successCallbackPointer = obj =>
        {
            releaseCallbacks();
            GameEventsManager.SharedInstance.OnProductWasPurchased(product, productLabel);
            successCallback();
        };

        failedCallbackPointer = obj =>
        {
            releaseCallbacks();
            failedCallback();
        };

        GameObjectGameSingleton<UserProfileManager>.GetInstance().BeginUpdate();
        Inventory.ReceiveReward(product);
        this.GetProfile().Profile.ShinersBought += product.XmlModel.Money;

        this.ProfileUpdateSucceded += successCallbackPointer;
        this.ProfileUpdateFailed += failedCallbackPointer;

        GameObjectGameSingleton<UserProfileManager>.GetInstance().UpdateProfile();

        GameObjectGameSingleton<UserProfileManager>.GetInstance().EndUpdate();
    }

    /// <summary>
    /// Grants the reward and sends at once, or at the outer EndUpdate when called inside a section.
    /// </summary>
    public void ReceivePrizeForEveryDayLottery(Reward reward)
    {
        Inventory.ReceiveReward(reward);
        UpdateProfile();
    }

    /// <summary>
    /// Days are counted from DateTime.MinValue after shifting the clock back by the day-start
    /// offset, so the day rolls over at that offset instead of at midnight. Example with a 04:00
    /// start: at 03:00 the shifted time still falls on the previous day. A visit exactly one day
    /// after the last one extends the streak; a larger gap resets it to 1; the same day or an
    /// earlier one does nothing. LastVisited stores the shifted time, so both sides of the
    /// comparison use the same shift.
    /// </summary>
    private void CheckNewGameDayBecame()
    {
        DateTime lastVisit = GetProfile().Profile.LastVisited;
        DateTime currentTime = DateTime.Now - m_dayStartSpan;

        int lastVisitDaysFromStart = (int)(lastVisit - DateTime.MinValue).TotalDays;
        int currentVisiteDayFromStart = (int)(currentTime - DateTime.MinValue).TotalDays;

        if (currentVisiteDayFromStart == lastVisitDaysFromStart + 1)
        {
            GetProfile().Profile.LastVisited = currentTime;
            GetProfile().Profile.VisitedDaysInRow++;
            GameEventsManager.SharedInstance.OnNewGameDayBecame();
            UpdateProfile();
            
        }
        else if(currentVisiteDayFromStart > lastVisitDaysFromStart + 1)
        {
            GetProfile().Profile.LastVisited = currentTime;
            GetProfile().Profile.VisitedDaysInRow = 1;
            GameEventsManager.SharedInstance.OnNewGameDayBecame();
            UpdateProfile();
        }

    }

    /// <summary>
    /// Stores the next level for the rate prompt and sends the profile.
    /// </summary>
    public void SetAndroidNextRateMeLevel(int level)
    {
        GetProfile().Profile.RateMeNextLevelAnadroid = level;
        UpdateProfile();
    }

    public void SetiOSNextRateMeLevel(int level)
    {
        GetProfile().Profile.RateMeNextLevelIOS = level;
        UpdateProfile();
    }

    private void SetDeviceIdToProfile()
    {
        GetProfile().Profile.LastDeviceId = string.Empty;
    }

    /// <summary>
    /// Compares only the names of the server profile and the backup profile; backupTimeStamp plays
    /// no part in the check.
    /// </summary>
    private static void CheckProfile(UPUser profileToManage, UPProfile backupProfile, DateTime backupTimeStamp)
    {
        if (!profileToManage.Profile.Name.Equals(backupProfile.Name))
        {
            if (!UnityEngine.Application.isEditor)
            { 
                throw new UserNameCollisionException(backupProfile.Name, profileToManage.Profile.Name);
            }
            else
            {
                LOG.Warn("UserNameCollisionException will be raised here on device. Suppressed in editor for testing.");
            }
        }
    }

}
