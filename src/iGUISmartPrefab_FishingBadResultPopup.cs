using System;
using UnityEngine;
using iGUI;

/// <summary>A cast that brought nothing home: why (escaped, broken line or rod, junk) and an OK button.</summary>
public class iGUISmartPrefab_FishingBadResultPopup : SmartObjectBase, IDialog
{
	[HideInInspector]
	public iGUILabel badResultLabel;
	[HideInInspector]
	public iGUIButton badResultOkButton;

	public event Action<IDialog> OkClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(badResultOkButton, delegate(iGUIElement c) { if (OkClicked != null) OkClicked(this); });
	}

	public void SetMessage(string text)
	{
		badResultLabel.label.text = text;
	}
}
