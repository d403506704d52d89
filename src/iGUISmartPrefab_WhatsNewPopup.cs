/*
 * Shows a title and a description set by the caller; the close button raises Dismissed and leaves
 * closing to the listener.
 */
using System;
using UnityEngine;
using iGUI;

/// <summary>What changed in this version; the cross closes it.</summary>
public class iGUISmartPrefab_WhatsNewPopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel whatsNewTitleLabel;
	[HideInInspector]
	public iGUILabel whatsNewDescriptionLabel;
	[HideInInspector]
	public iGUIButton whatsNewCloseButton;

	public event Action<IDismissableDialog> Dismissed;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		// With no subscriber the click does nothing.
		iGUIButtonActionWrapper.WrapButtonClickCallback(whatsNewCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}

	public void SetTitle(string title) { whatsNewTitleLabel.label.text = title; }

	public void SetDescription(string description) { whatsNewDescriptionLabel.label.text = description; }
}
