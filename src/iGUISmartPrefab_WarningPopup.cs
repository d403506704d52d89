/*
 * Keeps one action slot per button: SetButton stores the title and the action, SetButtonsCount
 * enables the first count buttons, and a click runs the action stored for that button at click
 * time.
 */
using System;
using UnityEngine;
using iGUI;

/// <summary>An alert: a message and one to four buttons, each with its own action.</summary>
public class iGUISmartPrefab_WarningPopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel warningTextLabel;
	[HideInInspector]
	public iGUIButton warningButton1;
	[HideInInspector]
	public iGUIButton warningButton2;
	[HideInInspector]
	public iGUIButton warningButton3;
	[HideInInspector]
	public iGUIButton warningButton4;
	[HideInInspector]
	public iGUILabel warningButton1Label;
	[HideInInspector]
	public iGUILabel warningButton2Label;
	[HideInInspector]
	public iGUILabel warningButton3Label;
	[HideInInspector]
	public iGUILabel warningButton4Label;

	/// <summary>
	/// Slots are indexed 0 to 3 like the buttons; an empty slot makes its button do nothing.
	/// </summary>
	private readonly Action[] m_actions = new Action[4];

	public event Action<IDismissableDialog> Dismissed;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButton[] buttons = { warningButton1, warningButton2, warningButton3, warningButton4 };
		for (int i = 0; i < buttons.Length; i++) {
			int index = i;
			iGUIButtonActionWrapper.WrapButtonClickCallback(buttons[i], delegate(iGUIElement c) {
				if (m_actions[index] != null) m_actions[index]();
			});
		}
	}

	public void SetTextMessage(string text) { warningTextLabel.label.text = text; }

	public void SetButtonsCount(int count)
	{
		// A count of 2 enables buttons 1 and 2; 0 or less hides all, and 4 or more shows all.
		warningButton1.enabled = count > 0;
		warningButton2.enabled = count > 1;
		warningButton3.enabled = count > 2;
		warningButton4.enabled = count > 3;
	}

	public void SetButton(int index, string title, Action action)
	{
		// index is zero-based; a value outside 0 to 3 throws IndexOutOfRangeException.
		iGUILabel[] labels = { warningButton1Label, warningButton2Label, warningButton3Label, warningButton4Label };
		labels[index].label.text = title;
		m_actions[index] = action;
	}
}
