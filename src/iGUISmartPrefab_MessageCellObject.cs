using ZennoNix;
using iGUI;
using UnityEngine;

/// <summary>
/// Message list cell; it only exposes its iGUI elements and has no behaviour of its own.
/// </summary>
public class iGUISmartPrefab_MessageCellObject : MonoBehaviour
{	
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel messageCell;
	[HideInInspector]
	public iGUIButton AcceptButton;
	[HideInInspector]
	public iGUIButton crossButton;
	[HideInInspector]
	public iGUIImage itemIconImage;
	[HideInInspector]
	public iGUIImage senderPortraitImage;
	[HideInInspector]
	public iGUILabel requestLabel;

    /// <summary>
    /// Awake overwrites this, so with several cells getInstance returns only the most recently
    /// awoken one.
    /// </summary>
    private static iGUISmartPrefab_MessageCellObject instance;
    void Awake()
    {
        instance = this;
    }
    public static iGUISmartPrefab_MessageCellObject getInstance()
    {
        return instance;
    }
    public void Start()
    {
    }
}
