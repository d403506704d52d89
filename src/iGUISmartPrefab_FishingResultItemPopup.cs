/*
 * Fills a result dialog for one caught loot item and reports its single button through OkClicked.
 * SetItem writes the name, then picks one of two text ids by canKeep and gives it the translated
 * collection name and the experience as arguments.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>Caught loot: its name, its collection and the experience; with no loot container it cannot be kept.</summary>
public class iGUISmartPrefab_FishingResultItemPopup : SmartObjectBase, IDialog
{
	[HideInInspector]
	public iGUILabel itemResultNameLabel;
	[HideInInspector]
	public iGUILabel itemResultInfoLabel;
	[HideInInspector]
	public iGUIButton itemResultOkButton;

	public event Action<IDialog> OkClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(itemResultOkButton, delegate(iGUIElement c) { if (OkClicked != null) OkClicked(this); });
	}

	public void SetItem(string name, string collectionName, int experience, bool canKeep)
	{
		itemResultNameLabel.label.text = Localization.TryTranslate(name);
		// canKeep false only swaps the template for the no-container one; both templates get the
		// same two arguments.
		itemResultInfoLabel.label.text = Localization.Translate(canKeep ? "IDS_FISHING_RESULT_ITEM" : "IDS_FISHING_RESULT_ITEM_NO_CONTAINER", Localization.TryTranslate(collectionName), experience);
	}
}
