/*
 * Shows one sponsor's name and a comma-separated list of the items it unlocks, built up across
 * AddItems calls. The action button defaults to continue, and SetShareStyle relabels it; either
 * way it raises ShareOrContinue, and the close button raises Dismissed, leaving the popup's fate
 * to the listener.
 */
using System;
using System.Linq;
using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.Catalog.XMLModel;

/// <summary>A sponsor and the items it unlocks; for a newly joined sponsor the button shares, otherwise it continues.</summary>
public class iGUISmartPrefab_SponsorInfoPopup : SmartObjectBase, IDialog
{
	public class SponsoredItem
	{
		public SponsoredItem(string title, Asset image)
		{
			this.title = title;
			this.image = image;
		}

		public string title;
		public Asset image;
	}

	[HideInInspector]
	public iGUILabel sponsorNameLabel;
	[HideInInspector]
	public iGUILabel sponsorItemsLabel;
	[HideInInspector]
	public iGUIButton sponsorShareOrContinueButton;
	[HideInInspector]
	public iGUILabel sponsorShareOrContinueLabel;
	[HideInInspector]
	public iGUIButton sponsorInfoCloseButton;

	public event Action<IDialog> Dismissed;
	public event Action<IDialog> ShareOrContinue;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		// Continue is the default label until SetShareStyle replaces it.
		sponsorShareOrContinueLabel.label.text = Localization.Translate("IDS_CONTINUE");
		iGUIButtonActionWrapper.WrapButtonClickCallback(sponsorShareOrContinueButton, delegate(iGUIElement c) { if (ShareOrContinue != null) ShareOrContinue(this); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(sponsorInfoCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}

	public void SetShareStyle() { sponsorShareOrContinueLabel.label.text = Localization.Translate("IDS_SHARE"); }

	public void SetInfo(string name, Asset picture) { sponsorNameLabel.label.text = Localization.TryTranslate(name); }

	public void AddItems(SponsoredItem[] items)
	{
		string added = string.Join(", ", items.Select(item => item.title).ToArray());
		string text = sponsorItemsLabel.label.text;
		// Appends instead of replacing: with "Rod" shown, adding "Lure" and "Bait" gives "Rod,
		// Lure, Bait"; an empty array leaves the text unchanged, and no separator is added to an
		// empty label.
		sponsorItemsLabel.label.text = string.IsNullOrEmpty(text) ? added : (added.Length == 0 ? text : text + ", " + added);
	}
}
