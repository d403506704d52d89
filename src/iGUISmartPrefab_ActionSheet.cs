using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

/// <summary>
/// The sheet that pops up over a cell: labels (details, lock reasons) and command buttons, each
/// button named after its title.
/// </summary>
public class iGUISmartPrefab_ActionSheet : PopupBase
{
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIContainer actionSheetPopup;
	[HideInInspector]
	public iGUIPanel actionSheetPanel;
	[HideInInspector]
	public iGUIImage pointerLeft;
	[HideInInspector]
	public iGUIImage pointerRight;
	[HideInInspector]
	public iGUIImage pointerUp;
	[HideInInspector]
	public iGUIImage pointerDown;

	private const float ELEMENT_HEIGHT = 30f;
	private readonly List<iGUIElement> m_elements = new List<iGUIElement>();

	protected override void BindComponents(out iGUIContainer popup, out iGUIImage left, out iGUIImage right, out iGUIImage up, out iGUIImage down, out iGUIPanel panel, out Vector2 topBottomArrowSize, out float topBottomArrowXOffset, out Vector2 leftRightArrowSize, out float leftRightArrowYOffset)
	{
		popup = actionSheetPopup;
		left = pointerLeft;
		right = pointerRight;
		up = pointerUp;
		down = pointerDown;
		panel = actionSheetPanel;
		topBottomArrowSize = new Vector2(20, 10);
		topBottomArrowXOffset = 10;
		leftRightArrowSize = new Vector2(10, 20);
		leftRightArrowYOffset = 10;
	}

	public IEnumerable<iGUIElement> Elements { get { return m_elements; } }

	/// <summary>
	/// Keeps the first count elements and removes the rest (0 clears the sheet).
	/// </summary>
	public void SetElementsCount(int count)
	{
		while (m_elements.Count > count)
		{
			var element = m_elements[m_elements.Count - 1];
			m_elements.RemoveAt(m_elements.Count - 1);
			actionSheetPanel.removeElement(element);
		}
	}

	public void AddLabel(string text)
	{
		var label = actionSheetPanel.addElement<iGUILabel>(NextRect());
		label.name = "sheetLabel" + m_elements.Count;
		label.label.text = text;
		m_elements.Add(label);
	}

	/// <summary>
	/// A command; a not highlighted one is shown disabled (dimmed, takes no click).
	/// </summary>
	public void AddButton(string title, bool highlighted, Action action)
	{
		var button = actionSheetPanel.addElement<iGUIButton>(NextRect());
		button.name = title;
		button.label.text = title;
		button.setOpacity(highlighted ? 1f : 0.5f);
		button.passive = !highlighted;
		iGUIButtonActionWrapper.WrapButtonClickCallback(button, caller => { if (action != null) action(); });
		m_elements.Add(button);
	}

	/// <summary>
	/// A command with a price; the price shows after the title with its currency.
	/// </summary>
	public void AddButton(string title, string price, Currency currency, bool highlighted, Action action)
	{
		AddButton(title, highlighted, action);
		if (!string.IsNullOrEmpty(price))
		{
			m_elements[m_elements.Count - 1].label.text = title + " " + price + " " + currency;
		}
	}

	public void AutoSize()
	{
		actionSheetPanel.setHeight(m_elements.Count * ELEMENT_HEIGHT);
		actionSheetPopup.setHeight(m_elements.Count * ELEMENT_HEIGHT);
	}

	private Rect NextRect()
	{
		return new Rect(0, m_elements.Count * ELEMENT_HEIGHT, 1, ELEMENT_HEIGHT);
	}
}
