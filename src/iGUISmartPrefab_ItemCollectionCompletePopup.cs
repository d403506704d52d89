/*
 * Shows one dialog announcing a finished collection and raises OkClicked when its button is
 * pressed.
 */
using System;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>Announces a completed loot collection.</summary>
public class iGUISmartPrefab_ItemCollectionCompletePopup : SmartObjectBase, IDialog
{
	[HideInInspector]
	public iGUILabel collectionCompleteLabel;
	[HideInInspector]
	public iGUIButton collectionCompleteOkButton;

	public event Action<IDialog> OkClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		// The handler checks for listeners, so a click with none subscribed does nothing.
		iGUIButtonActionWrapper.WrapButtonClickCallback(collectionCompleteOkButton, delegate(iGUIElement c) { if (OkClicked != null) OkClicked(this); });
	}

	public void SetCollectionName(string title)
	{
		// The title is translated first and then passed as the argument of the completion
		// template.
		collectionCompleteLabel.label.text = Localization.Translate("IDS_COLLECTION_COMPLETE", Localization.TryTranslate(title));
	}
}
