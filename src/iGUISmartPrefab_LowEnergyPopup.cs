/*
 * Drives a low-energy popup whose Start registers the close button and places two item prefabs
 * inside the popup, using rectangles computed by GUIHelper.GetPositionFromGizmo from itemGizmo and
 * the first item's element.
 */
using ZennoNix;
using iGUI;
using UnityEngine;

public class iGUISmartPrefab_LowEnergyPopup : MonoBehaviour
{	
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel energyLowPopup;
	[HideInInspector]
	public iGUIContainer itemGizmo;
	[HideInInspector]
	public iGUIButton energyLowCrossButton;

    private static iGUISmartPrefab_LowEnergyPopup instance;
    void Awake()
    {
        // The static reference points to whichever instance ran Awake last, and getInstance
        // returns null before any instance has run Awake.
        instance = this;
    }
    public static iGUISmartPrefab_LowEnergyPopup getInstance()
    {
        return instance;
    }

    public void Start()
    {
        iGUIButtonActionWrapper.WrapButtonClickCallback(energyLowCrossButton, OnCrossButtonClick);
        SmartPrefab<iGUISmartPrefab_ItemObject> item1 = SmartPrefab<iGUISmartPrefab_ItemObject>.Create(energyLowPopup);
        SmartPrefab<iGUISmartPrefab_ItemObject> item2 = SmartPrefab<iGUISmartPrefab_ItemObject>.Create(energyLowPopup);
        // Requests two rectangles measured from item1's element, and positions[0] and positions[1]
        // are applied to item1 and item2 in that order.
        Rect[] positions = GUIHelper.GetPositionFromGizmo(itemGizmo, item1.GuiElement, 2, 10.0f, true);
        item1.GuiElement.setPositionAndSize(positions[0]);
        item2.GuiElement.setPositionAndSize(positions[1]);
    } 
    public void OnCrossButtonClick(iGUIElement caller)
    {
    }
}
