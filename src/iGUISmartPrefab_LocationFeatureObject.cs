/*
 * Writes a feature's name, description and countdown into its labels and shows the picture only
 * when an asset is given. Show and Hide switch the whole element.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix.Catalog.XMLModel;

/// <summary>A note on the fishing screen: a location feature, or a working chum with its remaining time.</summary>
public class iGUISmartPrefab_LocationFeatureObject : SmartObjectBase
{
	[HideInInspector]
	public iGUILabel featureNameLabel;
	[HideInInspector]
	public iGUILabel featureDescriptionLabel;
	[HideInInspector]
	public iGUILabel featureTimerLabel;
	[HideInInspector]
	public iGUIImage featureImage;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	public void Show() { GetRootElement().enabled = true; }

	public void Hide() { GetRootElement().enabled = false; }

	public void SetFeatureName(string name) { featureNameLabel.label.text = ZennoNix.Localization.TryTranslate(name); }

	/// <summary>
	/// A null or empty description is written as it is, without a translation attempt.
	/// </summary>
	public void SetFeatureDescription(string description) { featureDescriptionLabel.label.text = string.IsNullOrEmpty(description) ? description : ZennoNix.Localization.TryTranslate(description); }

	public void SetFeatureImage(Asset asset) { featureImage.enabled = asset != null; }

	public void SetCountdownTimer(TimeSpan left)
	{
		// Hours are the total, so 1 day 2 h 3 min 4 s shows 26:03:04.
		featureTimerLabel.label.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}
}
