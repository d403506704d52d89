/*
 * Places a building's model on a map slot and runs the features its abilities grant. The static
 * buy, instantiate, move, swap and sell methods first update the two-way link between building and
 * slot in the scene, and then (except instantiate) record the same change in the user profile's
 * building store. Orientation picks one of up to four model variants to match the slot, wires that
 * variant's ColliderButton to the Clicked event, and caches the bounds center used to place the
 * ready icon and the timer label. Start waits for the site view before it creates features, and
 * Update then ticks the active features and shows the ready icon whenever one of them is ready.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.Resources;
using ZennoNix.UserProfile;
using UnityEngine;
using IxleNor;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZennoNix.Management;
using Debug = IxleNor.Debug;


public class MOBuilding : MonoBehaviour
{
    /****************************
     *  Events
     ***************************/
    
    public event Action<MOBuilding> Clicked;
    /// <summary>
    /// Raised only from ProcessFeatures, and only when GatherResources reports success.
    /// </summary>
    public event Action<MOBuilding> ResourcesGathered;

    /****************************
     *  PROPERTIES
     ***************************/
    
    public MOBuildingSlot SlotObject { get; private set; }
    /// <summary>
    /// Taken from BuildingState.Type in InstantiateBuilding, so the catalog type and the profile
    /// record always describe the same building.
    /// </summary>
    public Building BuildingInfo { get; private set; }
    public UPBuilding BuildingState { get; private set; }
    
    /// <summary>
    /// When true, the slot ownership check is skipped and the coin income and bait generation
    /// features are created inactive.
    /// </summary>
    public bool VisitorMode { get; private set; }
   
    /****************************
     *  PUBLIC METHODS
     ***************************/
    
    public static MOBuilding BuyBuilding(MOBuildingSlot slotObject, Building buildingInfo)
    {
        // The profile is updated first and the scene object is then created outside visitor mode,
        // so the slot must be owned.
        UPBuilding buildingState =
                GameObjectGameSingleton<UserProfileManager>.GetInstance().Buildings.BuyBuilding(buildingInfo, slotObject.GetSlotInfo());
        
        return InstantiateBuilding(slotObject, buildingState, false);
    }
    
    public static MOBuilding InstantiateBuilding(MOBuildingSlot slotObject, UPBuilding buildingState, bool visitorMode)
    {
        Building buildingInfo = buildingState.Type;
        
        // The slot's catalog type must appear among the building's allowed slot types.
        Debug.Assert(slotObject.IsSuitableForBuilding(buildingInfo),
                "Not suitable slot for building",
                "slotObject:{0} buildingInfo:{1}", slotObject, buildingInfo);
       
        // HandleBuildingObjectLoaded runs UpdateOrientation again when the proxy reports the asset
        // as loaded, so the variant is chosen against the loaded children.
        GameObjectProxy buildingObjectProxy = GameObjectProxy.CreateGameObjectFromAsset(
                buildingInfo.XmlModel.MapImage, HandleBuildingObjectLoaded);
        
        // The component sits on the proxy's game object, and the load callback later finds this
        // same component through GetOrCreateMOBuilding.
        MOBuilding buildingObject = GetOrCreateMOBuilding(buildingObjectProxy);
        buildingObject.BuildingInfo = buildingInfo;
        buildingObject.BuildingState = buildingState;
        buildingObject.VisitorMode = visitorMode;
        // The visitor flag is passed through so that a visited player's slot does not fail the
        // ownership check.
        SetSlotForBuilding(buildingObject, slotObject, visitorMode);
        
        return buildingObject;
    }
    
    /// <summary>
    /// Used by MoveBuilding and SwapBuildings, so both require the target slot to be owned.
    /// </summary>
    private static void SetSlotForBuilding(MOBuilding buildingObject, MOBuildingSlot slotObject)
    {
        SetSlotForBuilding(buildingObject, slotObject, false);
    }
    
    private static void SetSlotForBuilding(MOBuilding buildingObject, MOBuildingSlot slotObject, bool visitorMode)
    {
        // Callers must clear the slot first; MoveBuilding and SwapBuildings set BuildingObject to
        // null before they call this.
        Debug.Assert(!slotObject.IsOccupied, "Slot is not empty");
        
        if (!visitorMode)
            Debug.Assert(slotObject.IsOwned, "Slot is not owned");

        // changing parent in Unity seems to change world position when parent's world position is not zero
        buildingObject.transform.parent = slotObject.transform;
        buildingObject.transform.localPosition = Vector3.zero;
        // Both sides of the link are set. Assigning the slot's BuildingObject subscribes the slot
        // to Clicked and hides its background.
        buildingObject.SlotObject = slotObject;
        slotObject.BuildingObject = buildingObject;
        
        // This runs after SlotObject is set, because UpdateOrientation returns early while it is
        // null.
        buildingObject.UpdateOrientation();
    }
    
    public static void MoveBuilding(MOBuildingSlot source, MOBuildingSlot destination)
    {
        Debug.Assert(source.IsOccupied, "Source is empty");
        Debug.Assert(!destination.IsOccupied, "Destination is not empty");
        
        MOBuilding buildingObject = source.BuildingObject;
        // Clearing the source unsubscribes it from the building's clicks and shows its background
        // again.
        source.BuildingObject = null;
        SetSlotForBuilding(buildingObject, destination);
        
        GameObjectGameSingleton<UserProfileManager>.GetInstance().Buildings.MoveBuilding(buildingObject.BuildingState,
                destination.GetSlotInfo());
    }
    
    public static void SwapBuildings(MOBuildingSlot source, MOBuildingSlot destination)
    {
        Debug.Assert(source.IsOccupied, "Source is empty");
        Debug.Assert(destination.IsOccupied, "Destination is empty");
        
        MOBuilding sourceBuilding = source.BuildingObject;
        MOBuilding destinationBuilding = destination.BuildingObject;
        
        // Both slots are emptied before either one is refilled, because SetSlotForBuilding asserts
        // the target is free. Example: A holds X and B holds Y; both are cleared, then Y goes into
        // A and X into B.
        source.BuildingObject = null;
        destination.BuildingObject = null;
        SetSlotForBuilding(destinationBuilding, source);
        SetSlotForBuilding(sourceBuilding, destination);
        
        GameObjectGameSingleton<UserProfileManager>.GetInstance().Buildings.SwapBuildings(sourceBuilding.BuildingState,
                destinationBuilding.BuildingState);
    }
    
    public static void SellBuilding(MOBuilding building)
    {
        Debug.Assert(building != null);

        // Clearing the slot's reference shows the slot background again and drops its click
        // subscription.
        building.SlotObject.BuildingObject = null;
        // Called directly so features, icon and timer are torn down at once. Unity calls OnDestroy
        // again once the deferred Destroy completes; the null checks skip the icon and timer the
        // second time, but each feature's Reset runs again.
        building.OnDestroy();
        
        Destroy(building.gameObject);
        
        // BuildingState can still be read here because the C# object outlives the destroyed game
        // object.
        GameObjectGameSingleton<UserProfileManager>.GetInstance().Buildings.SellBuilding(building.BuildingState);
    }
    
    /****************************
     *  PRIVATE METHODS
     ***************************/
    
    private static MOBuilding GetOrCreateMOBuilding(GameObjectProxy proxy)
    {
        MOBuilding buildingComponent = proxy.gameObject.GetComponent<MOBuilding>();
        
        // The same component is returned on later calls, so the instantiate and load callback
        // paths share one instance.
        if (buildingComponent == null) // if not set in prefab, add script component on the fly
        {
            buildingComponent = proxy.gameObject.AddComponent<MOBuilding>();
        }
        
        return buildingComponent;
    }
    
    private static void HandleBuildingObjectLoaded(GameObjectProxy proxy)
    {
        MOBuilding buildingComponent = GetOrCreateMOBuilding(proxy);
        buildingComponent.UpdateOrientation();
    }
    
    private void HandleBuildingButtonClicked(ColliderButton button)
    {
        // Clicks are ignored until the site view exists and while it does not accept
        // collider-button clicks.
        if (GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView != null
                && GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView
                        .HandlesClicksOnColliderButtons)
        {
            OnClicked();
        }
    }
    
    private void OnClicked()
    {
        if (Clicked != null)
        {
            Clicked(this);
        }
    }
    
    private void OnResourcesGathered()
    {
        if (ResourcesGathered != null)
        {
            ResourcesGathered(this);
        }
    }
    
    private void OnRecordsActivated(RecordsBuildingFeature sender)
    {
        GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().ShowRecordsScreen(this, sender);
    }
    
    /// <summary>
    /// Moves the click subscription from the old variant to the new one. Passing the same object
    /// does nothing, so the repeated UpdateOrientation calls never subscribe twice.
    /// </summary>
    private void SetInnerBuildingObject(GameObject innerBuildingObject)
    {
        if (m_innerBuildingObject != innerBuildingObject)
        {
            if (m_innerBuildingObject != null)
            {
                // The old variant always has a ColliderButton here, because one was found or added
                // when it was assigned.
                m_innerBuildingObject.GetComponent<ColliderButton>().Clicked -= HandleBuildingButtonClicked;
            }
            
            m_innerBuildingObject = innerBuildingObject;
            
            if (m_innerBuildingObject != null)
            {
                ColliderButton buildingButton = m_innerBuildingObject.GetComponent<ColliderButton>();
                
                if (buildingButton == null)
                {
                    buildingButton = m_innerBuildingObject.AddComponent<ColliderButton>();
                }
                
                buildingButton.Clicked += HandleBuildingButtonClicked;
            }
        }
    }
    
    /****************************
     *  ORIENTATION
     ***************************/
    
    public enum Orientation
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
    
    /// <summary>
    /// A copy of the slot's orientation; it keeps its previous value (TopLeft by default) if the
    /// slot value matches no case.
    /// </summary>
    private Orientation m_orientation;
    
    private GameObject m_innerBuildingObject;
    
    private void UpdateOrientation()
    {
        if (SlotObject == null)
        {
            // in building library
            return;
        }
        
        switch (SlotObject.orientation)
        {
            case MOBuildingSlot.SlotOrientation.TopLeft:
                m_orientation = Orientation.TopLeft;
                break;
            case MOBuildingSlot.SlotOrientation.TopRight:
                m_orientation = Orientation.TopRight;
                break;
            case MOBuildingSlot.SlotOrientation.BottomLeft:
                m_orientation = Orientation.BottomLeft;
                break;
            case MOBuildingSlot.SlotOrientation.BottomRight:
                m_orientation = Orientation.BottomRight;
                break;
        }
        
        // Without a BuildingOrientation component, the first child is taken as the clickable
        // model. With one, only the variant that matches the slot is left active.
        BuildingOrientation buildingOrientation = GetComponentInChildren<BuildingOrientation>();
        GameObject innerBuildingObject = null;
        
        if (buildingOrientation == null)
        {
            if (transform.childCount > 0)
            {
                innerBuildingObject = transform.GetChild(0).gameObject;
            }
        }
        else
        {
            // All variants are turned off first so that exactly one ends up active. Example: a
            // BottomRight slot leaves only BottomRight shown.
            if (buildingOrientation.topLeft != null)
                buildingOrientation.topLeft.gameObject.SetActive(false);
            if (buildingOrientation.topRight != null)
                buildingOrientation.topRight.gameObject.SetActive(false);
            if (buildingOrientation.BottomLeft != null)
                buildingOrientation.BottomLeft.gameObject.SetActive(false);
            if (buildingOrientation.BottomRight != null)
                buildingOrientation.BottomRight.gameObject.SetActive(false);
            
            switch (m_orientation)
            {
                case Orientation.TopLeft:
                    innerBuildingObject = buildingOrientation.topLeft.gameObject;
                    break;
                case Orientation.TopRight:
                    innerBuildingObject = buildingOrientation.topRight.gameObject;
                    break;
                case Orientation.BottomLeft:
                    innerBuildingObject = buildingOrientation.BottomLeft.gameObject;
                    break;
                case Orientation.BottomRight:
                    innerBuildingObject = buildingOrientation.BottomRight.gameObject;
                    break;
            }
            
            if (innerBuildingObject != null)
                innerBuildingObject.SetActive(true);
        }
        
        // Passing null, when there are no children, removes the click wiring.
        SetInnerBuildingObject(innerBuildingObject);
        
        // The bounds are recomputed after the variant changes because the icon and timer positions
        // depend on them.
        OnOrientationUpdated();
    }
    
    /****************************
     *  Features
     ***************************/
    
    private GuiImage3d m_readyIcon;
    /// <summary>
    /// Created on demand by ShowFeatureTimer and dropped as soon as any feature becomes ready.
    /// </summary>
    private TimerLabel3d m_featureTimer;
    /// <summary>
    /// World-space center cached by OnOrientationUpdated; it stays at zero until that first runs.
    /// </summary>
    private Vector3 m_boundsCenter;
    
    /// <summary>
    /// Stays null until Start has finished waiting; UpdateFeatures does nothing while it is null.
    /// </summary>
    private BaseBuildingFeature[] m_features;
        
    /// <summary>
    /// A coroutine that polls once per frame until the site view is set, then builds the features a
    /// single time.
    /// </summary>
    private IEnumerator Start()
    {
        // waiting for scene singleton to be initialized
        while (GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView == null)
        {
            yield return null;
        }
        
        InitFeatures();
    }
    
    private void Update()
    {
        UpdateFeatures();
    }
    
    private void OnDestroy()
    {
        FinalizeFeatures();
    }
    
    public void SetIconEnabled(bool enabled)
    {
        // m_readyIcon is created by InitIcon before m_features is set, so calls made from
        // UpdateFeatures always find it.
        m_readyIcon.Visible = enabled;
    }
    
    private Vector3 GetIconPosition()
    {
        // Example: a bounds center at (10, 0, 5) puts the icon at (10, 50, 5).
        return GetBoundsCenter() + Vector3.up * 50f;
    }
    
    private void InitIcon()
    {
        Texture iconTexture = (Texture) Resources.Load("building_done");
        
        Vector3 position = GetIconPosition();
        m_readyIcon = GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView.CreateIcon(
                position, iconTexture);
        m_readyIcon.Clicked += HandleReadyIconClicked;
    }
    
    private void OnOrientationUpdated()
    {
        if (m_innerBuildingObject != null)
        {
            // Uses the chosen variant's collider bounds so the icon sits above the visible model
            // rather than at the slot origin.
            m_boundsCenter = m_innerBuildingObject.collider.bounds.center;
        }
        else
        {
            m_boundsCenter = transform.position;
        }
        
        // Existing labels are moved; labels created later take GetIconPosition at creation.
        if (m_readyIcon != null)
        {
            m_readyIcon.Position = GetIconPosition();
        }
        
        if (m_featureTimer != null)
        {
            m_featureTimer.Position = GetIconPosition();
        }
    }
    
    private void InitFeatures()
    {
        // The icon is created before m_features is assigned, so the per-frame icon toggling never
        // meets a null icon.
        InitIcon();
        
        List<BaseBuildingFeature> features = new List<BaseBuildingFeature>();

        SiteViewController siteView = GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView;

        // Each ability maps to at most one feature, and ability types not listed here add nothing.
        // In visitor mode only the records feature stays active.
        foreach (var ability in BuildingInfo.Abilities)
        {
            BaseBuildingFeature feature = null;
            
            if (ability is CoinsIncome)
            {
                feature = new CoinsIncomeBuildingFeature(this, siteView);
                if (VisitorMode)
                    feature.Active = false;
            }
            else if (ability is BaitGeneration)
            {
                feature = new BaitGenerationBuildingFeature(this, siteView);
                if (VisitorMode)
                    feature.Active = false;
            }
            else if (ability is RecordsUnlock)
            {
                feature = new RecordsBuildingFeature(this, siteView);
            }
            
            if (feature != null)
            {
                features.Add(feature);
            }
        }
        
        // The fish stock feature does not depend on any ability; it is added whenever the profile
        // links this building to a lake, visitor mode included.
        if (GameObjectGameSingleton<UserProfileManager>.GetInstance().Buildings.GetLakeOfBuilding(BuildingState) != null)
        {
            FishStockGenerationBuildingFeature fishStockGenerationFeature = new FishStockGenerationBuildingFeature(
                    this, siteView, GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().GUIDirector);
            features.Add(fishStockGenerationFeature);
        }
        

        m_features = features.ToArray();
    }
    
    private void UpdateFeatures()
    {
        if (m_features == null)
            return;
        
        // Only active resource-generating features count. Example: with one ready timer and one
        // running, the icon shows and any timer label is hidden.
        bool someFeatureIsReady = false;
        
        foreach (var feature in m_features)
        {
            if (feature.Active)
            {
                feature.Update();
                IResourceGenerationFeature resourceGeneration = feature as IResourceGenerationFeature;
                
                if (resourceGeneration != null && resourceGeneration.Timer.IsReady)
                {
                    someFeatureIsReady = true;
                }
            }
        }

        UpdateFeatureIcon(someFeatureIsReady);
    }
    
    /// <summary>
    /// Only active features that implement IResourceGenerationFeature are handled. A ready timer
    /// gathers resources. Otherwise a records feature opens the records screen, and any other
    /// feature shows a timer label. The records branch is reached only when that feature also
    /// implements IResourceGenerationFeature and its timer is not ready.
    /// </summary>
    public void ProcessFeatures()
    {
        foreach (var feature in m_features)
        {
            if (feature.Active)
            {
                IResourceGenerationFeature resourceGeneration = feature as IResourceGenerationFeature;
                
                if (resourceGeneration != null)
                {
                    if (resourceGeneration.Timer.IsReady)
                    {
                        bool success = resourceGeneration.GatherResources();
                        if (success) OnResourcesGathered();
                    }
                    else if (feature is RecordsBuildingFeature)
                    {
                        OnRecordsActivated(feature as RecordsBuildingFeature);
                    }
                    else
                    {
                        // Only one label exists at a time. If several features are running, the
                        // first one creates it and the rest leave it alone.
                        ShowFeatureTimer(resourceGeneration);
                    }
                }
            }
        }
    }
    
    private void UpdateFeatureIcon(bool someFeatureIsReady)
    {
        SetIconEnabled(someFeatureIsReady);
        
        if (someFeatureIsReady && m_featureTimer != null)
        {
            // Dropping the reference makes the next ShowFeatureTimer build a fresh label with
            // current times.
            m_featureTimer.ForceHide(true);
            m_featureTimer = null;
        }
    }
    
    private void ShowFeatureTimer(IResourceGenerationFeature resourceGeneration)
    {
        if (m_featureTimer == null) // create timer if needed
        {
            // The label receives elapsed and total time once, at the moment it is created.
            m_featureTimer = GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView.
                    CreateTimerLabel(GetIconPosition(), resourceGeneration.Timer.TimeElapsed,
                            resourceGeneration.Timer.TimeTotal, false);
        }
    }
    
    public Vector3 GetBoundsCenter()
    {
        return m_boundsCenter;
    }
    
    private void FinalizeFeatures()
    {
        foreach (var feature in m_features)
            feature.Reset();

        if (m_readyIcon != null)
        {
            m_readyIcon.Destroy();
            m_readyIcon = null;
        }
        
        if (m_featureTimer != null)
        {
            m_featureTimer.ForceHide(true);
            m_featureTimer = null;
        }
    }
    
    private void HandleReadyIconClicked(GuiImage3d sender)
    {
        // A click on the ready icon counts as a building click only while the site view accepts
        // clicks on GUI elements.
        if (GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView.HandlesClicksOnGUIElements)
        {
            OnClicked();
        }
    }
}
