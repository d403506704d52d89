/*
 * Adds one button to the list container per AddSponsor or AddSponsorWithNewHint call, labelled
 * with the translated name and the reputation needed. A click raises SponsorClicked with that
 * sponsor's id, and the close button raises Dismissed. Nothing removes buttons here, so repeated
 * calls keep adding to the list.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.Catalog.XMLModel;

/// <summary>The player's sponsors, a button each (newly joined ones marked); a click opens that sponsor.</summary>
public class iGUISmartPrefab_SponsorsListPopup : SmartObjectBase, IDialog
{
	public class SponsorDescription
	{
		public SponsorDescription(string name, Asset picture, string sponsorID, int reputationNeeded)
		{
			this.name = name;
			this.picture = picture;
			this.sponsorID = sponsorID;
			this.reputationNeeded = reputationNeeded;
		}

		public string name;
		public Asset picture;
		public string sponsorID;
		public int reputationNeeded;
	}

	[HideInInspector]
	public iGUIContainer sponsorsList;
	[HideInInspector]
	public iGUIButton sponsorsCloseButton;

	public event Action<IDialog> Dismissed;
	public event Action<IDialog, string> SponsorClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(sponsorsCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}

	public void AddSponsor(SponsorDescription sponsor) { Add(sponsor, false); }

	public void AddSponsorWithNewHint(SponsorDescription sponsor) { Add(sponsor, true); }

	/// <summary>The button is named "sponsor_" and the sponsor's id.</summary>
	private void Add(SponsorDescription sponsor, bool isNew)
	{
		// Added without a rectangle, so placement is left to the container.
		iGUIButton button = sponsorsList.addElement<iGUIButton>();
		button.name = "sponsor_" + sponsor.sponsorID;
		// The hint picks the localization key; both keys take the translated name and the needed
		// reputation as arguments.
		button.label.text = Localization.Translate(isNew ? "IDS_SPONSOR_NEW" : "IDS_SPONSOR", Localization.TryTranslate(sponsor.name), sponsor.reputationNeeded);
		// The id is copied now, so a later change to the description object does not change what
		// the click reports.
		string id = sponsor.sponsorID;
		iGUIButtonActionWrapper.WrapButtonClickCallback(button, delegate(iGUIElement c) { if (SponsorClicked != null) SponsorClicked(this, id); });
	}
}
