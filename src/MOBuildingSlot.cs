/*
 * A map slot that a building can occupy; each subclass supplies the catalog slot through
 * GetSlotInfo. Assigning BuildingObject moves the building's Clicked subscription and hides the
 * background while the slot is occupied, and slot clicks come from a tk2dButton added to the
 * selection frame at Start. The sprite code maps the slot type id to sprite names in the tk2d
 * collections and tints missing ones red. It also mirrors the frame scale to match the orientation
 * and stores the ids and orientation it applied, so IsSpriteUptodate can tell whether
 * UpdateSprites needs to run again.
 */
using System;
using UnityEngine;
using System.Linq;

using ZennoNix.Catalog;
using ZennoNix.UserProfile;

public abstract class MOBuildingSlot : MonoBehaviour
{
    /// <summary>
    /// Marks a lookup that failed or a sprite not yet computed.
    /// </summary>
    private const int INVALID_SPRITE_ID = -2;
    /// <summary>
    /// The value checked against FindSpriteId's result as "not found"; it is also stored on purpose
    /// for slot types that have no background.
    /// </summary>
    private const int NO_SPRITE = -1;

    /// <summary>
    /// Valid slot indices start above this value.
    /// </summary>
    public const int INVALID_INDEX = 0;
    public int index;
    public tk2dSprite background;
    public tk2dSprite selectionFrame;
    public SlotOrientation orientation;
    
    [HideInInspector]
    [SerializeField]
    private int m_selectionFrameSpriteId = INVALID_SPRITE_ID;

    [HideInInspector]
    [SerializeField]
    private int m_backgroundSpriteId = INVALID_SPRITE_ID;

    /// <summary>
    /// The orientation applied by the last UpdateSprites, compared against orientation.
    /// </summary>
    [HideInInspector] [SerializeField] private SlotOrientation m_currentOrientation;
    
    public abstract BuildingSlot GetSlotInfo();
    
    #region Events and properties

    public event Action<MOBuildingSlot> Clicked;
    public event Action<MOBuildingSlot> BuildingClicked;

    private MOBuilding m_building;
    
    public MOBuilding BuildingObject
    {
        get
        {
            return m_building;
        }
        set
        {
            // Reassigning the same building does nothing. Otherwise the click subscription moves
            // to the new building and the background is shown only while the slot is empty.
            if (m_building != value)
            {
                if (m_building != null)
                {
                    m_building.Clicked -= HandleBuildingClicked;
                }
            
                m_building = value;
            
                if (m_building != null)
                {
                    m_building.Clicked += HandleBuildingClicked;
                }
                
                SetBackgroundVisible(m_building == null);
            }
        }
    }
    
    public bool IsOccupied
    {
        get
        {
            return BuildingObject != null;
        }
    }
    
    public bool SelectionFrameVisible
    {
        get
        {
            // activeSelf reads the frame's own flag and ignores whether its parents are active.
            return selectionFrame != null && selectionFrame.gameObject.activeSelf;
        }
        set
        {
            if (selectionFrame != null)
            {
                selectionFrame.gameObject.SetActive(value);
            }
        }
    }

    public bool IsOwned
    {
        get
        {
            return GetIsOwnedInternal();
        }
    }

    /// <summary>
    /// Base slots always count as owned; subclasses may override this.
    /// </summary>
    protected virtual bool GetIsOwnedInternal()
    {
        return true;
    }
    
    private void SetBackgroundVisible(bool visible)
    {
        if (background != null)
        {
            background.gameObject.SetActive(visible);
        }
    }
    #endregion

    public bool IsSuitableForBuilding(Building buildingInfo)
    {
        BuildingSlotType buildingSlotType = GetSlotInfo().SlotType;
        return buildingInfo.BuildingSlotTypes.Contains(buildingSlotType);
    }

    /// <summary>
    /// The blocked state comes from the user profile, not from the scene.
    /// </summary>
    public bool IsBlocked()
    {
        return GameObjectGameSingleton<UserProfileManager>.GetInstance().Buildings.IsSlotBlocked(GetSlotInfo());
    }
    
    public void Start()
    {
        // Matches the background to occupancy, since a building may have been linked before Start
        // runs.
        SetBackgroundVisible(BuildingObject == null);
        SelectionFrameVisible = false;
        InitButton();
    }
    
    private void InitButton()
    {
        tk2dButton button = selectionFrame.gameObject.AddComponent<tk2dButton>();
        button.ButtonPressedEvent += HandleFrameClicked;

        button.buttonUpSprite = string.Empty;
        button.buttonDownSprite = string.Empty;
        button.buttonPressedSprite = string.Empty;
    }
    
    private void HandleFrameClicked(tk2dButton sender)
    {
        // Ignored while the site view is missing, while it does not handle collider-button clicks,
        // or when no handler is subscribed.
        if (GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView != null
                && GameObjectSceneSingleton<ManagementLogicDirector>.GetInstance().SiteView
                        .HandlesClicksOnColliderButtons && Clicked != null)
        {
            Clicked(this);
        }
    }
    
    /// <summary>
    /// Re-raises a building click as this slot's event, with the slot as sender.
    /// </summary>
    private void HandleBuildingClicked(MOBuilding building)
    {
        if (BuildingClicked != null)
        {
            BuildingClicked(this);
        }
    }

    #region Sprites updating
    
    public bool IsSpriteUptodate()
    {
        int selectionFrameSpriteId;
        int backgroundSpriteId;
        // Recomputes the ids from the current slot type, so a changed type or collection also
        // makes this return false.
        GetSpriteIdsForSlot(out selectionFrameSpriteId, out backgroundSpriteId);
        return m_currentOrientation == orientation
               && m_selectionFrameSpriteId == selectionFrameSpriteId
               && m_backgroundSpriteId == backgroundSpriteId;
    }
    
    public enum SlotOrientation
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
    
    /// <summary>
    /// Keeps each magnitude and forces the sign. Example: (-2, 3, 1) with true, false, true gives
    /// (2, -3, 1).
    /// </summary>
    private Vector3 GetVectorSigned(Vector3 source, bool positiveX, bool positiveY, bool positiveZ)
    {
        return new Vector3(positiveX ? 
            Mathf.Abs(source.x) : -Mathf.Abs(source.x),
            positiveY ? 
            Mathf.Abs(source.y) : -Mathf.Abs(source.y),
            positiveZ ? 
            Mathf.Abs(source.z) : -Mathf.Abs(source.z)
        );
    }

    private void GetSpriteIdsForSlot(out int selectionSpriteId, out int backgroundSpriteId)
    {
        BuildingSlot buildingSlot = GetSlotInfo();

        // Both outputs start invalid. A null slot info leaves both names null, so an error is
        // logged and the background becomes NO_SPRITE.
        selectionSpriteId = INVALID_SPRITE_ID;
        backgroundSpriteId = INVALID_SPRITE_ID;
        
        string selectionFrameName = null;
        string backgroundName = null;
        
        if (buildingSlot != null)
        {
            // Several types have a frame but no background. Road and unknown ids have neither, so
            // they log the missing selection sprite.
            switch (buildingSlot.SlotType.XmlModel.id)
            {
                case "buildingSlotType.income":
                    selectionFrameName = "01 Income buildings";
                    backgroundName = "01 Income buildings";
                    break;
                case "buildingSlotType.baits":
                    selectionFrameName = "02 Bait generators";
                    backgroundName = "02 Bait generators";
                    break;
                case "buildingSlotType.clients":
                    selectionFrameName = "03 Client buildings";
                    backgroundName = null;
                    break;
                case "buildingSlotType.energy":
                    selectionFrameName = "04 Energy buildings";
                    backgroundName = "04 Energy buildings";
                    break;
                case "buildingSlotType.smallLake":
                    selectionFrameName = "05 Small lake income buildings";
                    backgroundName = null;
                    break;
                case "buildingSlotType.largeLake":
                    selectionFrameName = "06 Large lake income buildings";
                    backgroundName = null;
                    break;
                case "buildingSlotType.competition":
                    selectionFrameName = "07 Competition";
                    backgroundName = "07 Competition 01";
                    break;
                case "buildingSlotType.miscLostnFound":
                    selectionFrameName = "11 Lost and found office";
                    backgroundName = null;
                    break;
                case "buildingSlotType.miscBreedingPond":
                    selectionFrameName = "09 Fish tank";
                    backgroundName = null;
                    break;
                case "buildingSlotType.miscFishFarm":
                    selectionFrameName = "08 Fish farm";
                    backgroundName = null;
                    break;   
                case "buildingSlotType.miscFishLab":
                    selectionFrameName = "10 Ichthyologist";
                    backgroundName = null;
                    break;
                case "buildingSlotType.road":
                    selectionFrameName = null;
                    backgroundName = null;
                    break;
                default:
                    selectionFrameName = null;
                    backgroundName = null;
                    break;
            }
        }

        if (selectionFrameName == null)
        {
            selectionSpriteId = INVALID_SPRITE_ID;
            Debug.LogError(string.Format("Selection sprite not set for slot type: {0}",
                    buildingSlot != null ? buildingSlot.SlotType.XmlModel.id : null));
        }
        else
        {
            selectionSpriteId = tk2dHelper.FindSpriteId(selectionFrame.Collection, selectionFrameName);
            if (selectionSpriteId == NO_SPRITE)
            {
                selectionSpriteId = INVALID_SPRITE_ID;
                Debug.LogError(string.Format("Selection sprite not found.\nslot type: {0}\ntried sprite name: {1}",
                        buildingSlot.SlotType.XmlModel.id, selectionFrameName));
            }
        }
        
        // A null name means the type wants no background, not that a lookup failed.
        if (backgroundName == null)
        {
            backgroundSpriteId = NO_SPRITE;
        }
        else
        {
            backgroundSpriteId = tk2dHelper.FindSpriteId(background.Collection, backgroundName);
            if (backgroundSpriteId == NO_SPRITE)
            {
                backgroundSpriteId = INVALID_SPRITE_ID;
                Debug.LogError(string.Format("Background sprite not found.\nslot type: {0}\ntried sprite name: {1}",
                        buildingSlot.SlotType.XmlModel.id, backgroundName));
            }
        }
    }

    
    public void UpdateSprites()
    {
        GetSpriteIdsForSlot(out m_selectionFrameSpriteId, out m_backgroundSpriteId);
        // The first valid sprite in each collection stands in for a failed lookup, and the red
        // tint marks it.
        int invalidSpriteId = selectionFrame.Collection.FirstValidDefinitionIndex;
        int backgroundInvalidSpriteId = background.Collection.FirstValidDefinitionIndex;

        if (m_selectionFrameSpriteId == INVALID_SPRITE_ID)
        {
            selectionFrame.spriteId = invalidSpriteId;
            selectionFrame.color = Color.red;
        }
        else
        {
            selectionFrame.spriteId = m_selectionFrameSpriteId;
            selectionFrame.color = Color.white;
        }
        
        // Three cases: a failed lookup shows the placeholder in red, no background hides the
        // renderer, and a found sprite shows normally.
        if (m_backgroundSpriteId == INVALID_SPRITE_ID)
        {
            background.renderer.enabled = true;
            background.spriteId = backgroundInvalidSpriteId;
            background.color = Color.red;
        }
        else if (m_backgroundSpriteId == NO_SPRITE)
        {
            background.renderer.enabled = false;
            background.spriteId = backgroundInvalidSpriteId;
            background.color = Color.white;
        }
        else
        {
            background.renderer.enabled = true;
            background.spriteId = m_backgroundSpriteId;
            background.color = Color.white;
        }

        m_currentOrientation = orientation;
        
        
        // TopLeft keeps x and y positive, TopRight flips x, BottomLeft flips y, and BottomRight
        // flips both. Because absolute values are used, repeated calls give the same result.
        switch (m_currentOrientation)
        {
            case SlotOrientation.TopLeft:
                selectionFrame.scale = GetVectorSigned(selectionFrame.scale, true, true, true);
                break;
            case SlotOrientation.TopRight:
                selectionFrame.scale = GetVectorSigned(selectionFrame.scale, false, true, true);
                break;
            case SlotOrientation.BottomLeft:
                selectionFrame.scale = GetVectorSigned(selectionFrame.scale, true, false, true);
                break;
            case SlotOrientation.BottomRight:
                selectionFrame.scale = GetVectorSigned(selectionFrame.scale, false, false, true);
                break;
        }
        
        // Build applies the new id, color and scale to each sprite.
        selectionFrame.Build();
        background.Build();
    }
    #endregion
}
