/*
 * Sets its text once in Init and routes each of the three buttons through Choose. Choose raises
 * that button's own event and then Dismissed.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>Asks the player to rate the game: rate now, later or never; each choice also closes it.</summary>
public class iGUISmartPrefab_RatePopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel rateTextLabel;
	[HideInInspector]
	public iGUIButton rateButton;
	[HideInInspector]
	public iGUIButton rateLaterButton;
	[HideInInspector]
	public iGUIButton rateNeverButton;

	public event Action<IDismissableDialog> Dismissed;
	public event Action<IDismissableDialog> RateClicked;
	public event Action<IDismissableDialog> LaterClicked;
	public event Action<IDismissableDialog> NeverClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		// The text is fixed here; nothing else in the class changes it.
		rateTextLabel.label.text = Localization.Translate("IDS_RATE_ME_TEXT");
		// Each button passes its own event to Choose.
		iGUIButtonActionWrapper.WrapButtonClickCallback(rateButton, delegate(iGUIElement c) { Choose(RateClicked); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(rateLaterButton, delegate(iGUIElement c) { Choose(LaterClicked); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(rateNeverButton, delegate(iGUIElement c) { Choose(NeverClicked); });
	}

	private void Choose(Action<IDismissableDialog> choice)
	{
		// The choice event is raised first, so listeners see it before the dismissal; either event
		// may have no subscribers.
		if (choice != null) choice(this);
		if (Dismissed != null) Dismissed(this);
	}
}
