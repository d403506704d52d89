/*
 * Fills the labels of the resources panel from the values it is given, translating each through a
 * localization key with the numbers as arguments, and relays clicks on the sponsor portrait
 * through sponsorClicked.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.Catalog.XMLModel;

/// <summary>Reputation, attraction with its level and range, and the top sponsor's portrait, which opens the sponsors.</summary>
public class iGUISmartPrefab_SpecResourcesPanel : SmartObjectBase
{
	[HideInInspector]
	public iGUILabel specReputationLabel;
	[HideInInspector]
	public iGUILabel specAttractionLabel;
	[HideInInspector]
	public iGUILabel specAttractionLevelLabel;
	[HideInInspector]
	public iGUIButton sponsorPortraitButton;

	public event Action sponsorClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	protected override void Init()
	{
		// The portrait starts disabled and becomes clickable only after SetSponsorPortrait;
		// HideSponsorPortrait disables it again.
		sponsorPortraitButton.enabled = false;
		iGUIButtonActionWrapper.WrapButtonClickCallback(sponsorPortraitButton, delegate(iGUIElement c) { if (sponsorClicked != null) sponsorClicked(); });
	}

	public void SetReputation(int reputation) { specReputationLabel.label.text = Localization.Translate("IDS_RESOURCES_REPUTATION", reputation); }

	public void SetAttraction(int attraction) { specAttractionLabel.label.text = Localization.Translate("IDS_RESOURCES_ATTRACTION", attraction); }

	public void SetAttractionLevel(int level, int minValue, int maxValue, object picture)
	{
		// The level and both ends of its range go into one translated string.
		specAttractionLevelLabel.label.text = Localization.Translate("IDS_RESOURCES_ATTRACTION_LEVEL", level, minValue, maxValue);
	}

	public void SetSponsorPortrait(Asset picture) { sponsorPortraitButton.enabled = true; }

	public void HideSponsorPortrait() { sponsorPortraitButton.enabled = false; }
}
