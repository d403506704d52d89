using ZennoNix;
using iGUI;
using UnityEngine;

/// <summary>
/// Messages popup holding the message scroll view; the cross button is wired to a handler that does
/// nothing.
/// </summary>
public class iGUISmartPrefab_MessagesPopup : MonoBehaviour
{	
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIButton messagesCrossButton;
	[HideInInspector]
	public iGUIContainer messagesPopup;
	[HideInInspector]
	public iGUIScrollView messagesSV;

    /// <summary>
    /// Awake overwrites this, so getInstance returns the latest awoken popup, or null before any
    /// has awoken.
    /// </summary>
    private static iGUISmartPrefab_MessagesPopup instance;
    void Awake()
    {
        instance = this;
    }
    public static iGUISmartPrefab_MessagesPopup getInstance()
    {
        return instance;
    }

    public void Start()
    {
        iGUIButtonActionWrapper.WrapButtonClickCallback(messagesCrossButton, OnCrossButtonClick);
    }
    public void OnCrossButtonClick(iGUIElement caller)
    {
    }
}
