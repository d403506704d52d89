/*
 * One button whose label switches between the cast, pull-out and release-fish texts. Every click
 * raises the same Clicked event whatever the label reads, so the listener must track which state
 * it set last. Show and Hide toggle the whole root element, not only the button.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>The fishing screen's big button: cast, then pull out while waiting, then release the fish.</summary>
public class iGUISmartPrefab_ButtonStrike : SmartObjectBase
{
	[HideInInspector]
	public iGUIButton strikeButton;

	public event Action Clicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(strikeButton, delegate(iGUIElement caller) {
			if (Clicked != null) Clicked();
		});
	}

	/// <summary>
	/// Enabling the root element also shows the button inside it; Hide reverses this.
	/// </summary>
	public void Show() { GetRootElement().enabled = true; }

	public void Hide() { GetRootElement().enabled = false; }

	public void SwitchToWaitForCastState() { strikeButton.label.text = Localization.Translate("IDS_FISHING_CAST"); }

	public void SwitchToWaitForBiteState() { strikeButton.label.text = Localization.Translate("IDS_FISHING_PULL_OUT"); }

	public void SwitchToFishState() { strikeButton.label.text = Localization.Translate("IDS_FISHING_RELEASE_FISH"); }
}
