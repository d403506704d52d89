using System;
using UnityEngine;
using iGUI;

/// <summary>
/// A window with a title, a text and a list of choices, each a button named by the caller; the cross
/// closes it. The world map and the lake screen are shown with it.
/// </summary>
public class iGUISmartPrefab_ChoicePopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel choiceTitleLabel;
	[HideInInspector]
	public iGUILabel choiceTextLabel;
	[HideInInspector]
	public iGUIContainer choiceList;
	[HideInInspector]
	public iGUIButton choiceCloseButton;

	public event Action<IDismissableDialog> Dismissed;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(choiceCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}

	/// <summary>Replaces the content: the old choices go.</summary>
	public void SetContent(string title, string text)
	{
		choiceTitleLabel.label.text = title;
		choiceTextLabel.label.text = text;
		choiceList.removeAll();
	}

	/// <summary>A disabled choice shows but takes no click.</summary>
	public void AddChoice(string name, string text, bool enabled, Action action)
	{
		iGUIButton button = choiceList.addElement<iGUIButton>();
		button.name = name;
		button.label.text = text;
		button.passive = !enabled;
		iGUIButtonActionWrapper.WrapButtonClickCallback(button, delegate(iGUIElement c) { action(); });
	}
}
