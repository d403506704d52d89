/*
 * Shows the game's about text filled with the bundle version. A click on the cross raises
 * Dismissed with this popup, and whoever shows it decides what closing means. OnShow and OnHide do
 * nothing.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>About the game: its name and version; the cross closes it.</summary>
public class iGUISmartPrefab_AboutPopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel aboutTextLabel;
	[HideInInspector]
	public iGUIButton aboutCloseButton;

	public event Action<IDismissableDialog> Dismissed;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		aboutTextLabel.label.text = Localization.Translate("IDS_ABOUT_TEXT", AppVersion.BundleVersionAsString);
		// The handler is added after the button's existing callbacks. With no Dismissed
		// subscriber, a click does nothing.
		iGUIButtonActionWrapper.WrapButtonClickCallback(aboutCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}
}
