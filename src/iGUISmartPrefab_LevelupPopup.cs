/*
 * Fills a level-up dialog and forwards its share and close buttons as ShareButtonClicked and
 * Dismissed. SetNewLevelValue and SetUnlockedItems each write one label, so they can be called in
 * either order.
 */
using System;
using System.Linq;
using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.UserProfile;

/// <summary>A new level: its number and the items it unlocks; share or close.</summary>
public class iGUISmartPrefab_LevelupPopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel levelupLevelLabel;
	[HideInInspector]
	public iGUILabel levelupUnlockedLabel;
	[HideInInspector]
	public iGUIButton levelupShareButton;
	[HideInInspector]
	public iGUIButton levelupCloseButton;

	public event Action<IDismissableDialog> Dismissed;
	public event Action<IDismissableDialog> ShareButtonClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(levelupShareButton, delegate(iGUIElement c) { if (ShareButtonClicked != null) ShareButtonClicked(this); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(levelupCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}

	public void SetNewLevelValue(int level) { levelupLevelLabel.label.text = Localization.Translate("IDS_LEVELUP_LEVEL", level); }

	/// <summary>The items the profile's latest level unlocks.</summary>
	public void SetUnlockedItems(UPProfile profile)
	{
		// The searcher decides which items the profile unlocks; only their titles are used here.
		string[] titles = UnlockedItemsSearcher.SearchUnlockedItems(profile).Select(item => item.Title).ToArray();
		// With nothing unlocked the label is emptied instead of showing the template with an empty
		// list; two items give "A, B" as its argument.
		levelupUnlockedLabel.label.text = titles.Length == 0 ? string.Empty : Localization.Translate("IDS_LEVELUP_UNLOCKED", string.Join(", ", titles));
	}
}
