/*
 * Fills a promotion dialog from a UPPromoEvent and reports its details and close buttons as
 * DetailsClicked and Dismissed. The dialog itself opens nothing; listeners of DetailsClicked act
 * on it.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix.UserProfile;

/// <summary>A promotion: its title and text; details opens its link, the cross closes it.</summary>
public class iGUISmartPrefab_PromoPopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel promoTitleLabel;
	[HideInInspector]
	public iGUILabel promoTextLabel;
	[HideInInspector]
	public iGUIButton promoDetailsButton;
	[HideInInspector]
	public iGUIButton promoCloseButton;

	public event Action<IDismissableDialog> Dismissed;
	public event Action<IDismissableDialog> DetailsClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		// Each handler checks for listeners, so clicks with none subscribed are ignored.
		iGUIButtonActionWrapper.WrapButtonClickCallback(promoDetailsButton, delegate(iGUIElement c) { if (DetailsClicked != null) DetailsClicked(this); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(promoCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}

	/// <summary>Details shows only when the promotion has a link.</summary>
	public void SetContent(UPPromoEvent promo)
	{
		// promo must not be null, and its texts are shown untranslated.
		promoTitleLabel.label.text = promo.Title;
		promoTextLabel.label.text = promo.Text;
		promoDetailsButton.enabled = !string.IsNullOrEmpty(promo.Url);
	}
}
