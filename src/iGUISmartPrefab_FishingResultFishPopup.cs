/*
 * A dialog for one caught fish with keep, sell and release buttons. Each button raises its own
 * event with this popup as the argument, so a single handler can tell which dialog to hide.
 * SetFish fills every label in one call and decides only whether the keep button is enabled. The
 * popup makes no choice itself and leaves acting on the fish to its listeners.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>A caught fish: its name, weight, marks, experience and price; keep, sell or release it.</summary>
public class iGUISmartPrefab_FishingResultFishPopup : SmartObjectBase, IDialog
{
	[HideInInspector]
	public iGUILabel fishResultNameLabel;
	[HideInInspector]
	public iGUILabel fishResultWeightLabel;
	[HideInInspector]
	public iGUILabel fishResultInfoLabel;
	[HideInInspector]
	public iGUILabel fishResultPriceLabel;
	[HideInInspector]
	public iGUIButton fishResultKeepButton;
	[HideInInspector]
	public iGUIButton fishResultSellButton;
	[HideInInspector]
	public iGUIButton fishResultReleaseButton;

	/// <summary>
	/// With no subscriber, the matching button's click does nothing.
	/// </summary>
	public event Action<IDialog> KeepClicked;
	public event Action<IDialog> SellClicked;
	public event Action<IDialog> ReleaseClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(fishResultKeepButton, delegate(iGUIElement c) { if (KeepClicked != null) KeepClicked(this); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(fishResultSellButton, delegate(iGUIElement c) { if (SellClicked != null) SellClicked(this); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(fishResultReleaseButton, delegate(iGUIElement c) { if (ReleaseClicked != null) ReleaseClicked(this); });
	}

	/// <summary>Marks lists the fish's distinctions (record, trophy, legend, monster, hard roe); keeping is offered only when allowed.</summary>
	public void SetFish(string name, float weight, string marks, int experience, int releaseBonus, int price, bool priceInShiners, bool canKeep)
	{
		fishResultNameLabel.label.text = Localization.TryTranslate(name);
		// Weight is shown with two decimals, for example 1.5 as 1.50, with the separator of the
		// current culture.
		fishResultWeightLabel.label.text = Localization.Translate("IDS_FISHING_RESULT_WEIGHT", weight.ToString("F2"));
		// Marks is appended right after the translated experience text with no separator added, so
		// any spacing must come from marks itself.
		fishResultInfoLabel.label.text = Localization.Translate("IDS_FISHING_RESULT_EXPERIENCE", experience, releaseBonus) + marks;
		// The same price number goes into the shiners text or the coins text, chosen by
		// priceInShiners.
		fishResultPriceLabel.label.text = Localization.Translate(priceInShiners ? "IDS_FISHING_RESULT_PRICE_SHINERS" : "IDS_FISHING_RESULT_PRICE_COINS", price);
		// SetFish leaves the sell and release buttons untouched, so only keeping can be withheld.
		fishResultKeepButton.enabled = canKeep;
	}
}
