using System;
using System.Linq;
using iGUI;
using UnityEngine;
using ZennoNix;
using Asset = ZennoNix.Catalog.XMLModel.Asset;

/// <summary>
/// One cell of the shop or inventory lists: image, name, parameters, an icon, a back colour and an
/// action button. Its buttons are named after the item, so each cell can be clicked on its own.
/// </summary>
public class iGUISmartPrefab_ItemObject : SmartObjectBase
{
	public enum BackColor { Green, Red, Violet, Yellow }

	public enum ButtonColor { Blue, Green, Red }

	public enum ItemIcon { None, Broken, Roe }

	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIButton itemButton;
	[HideInInspector]
	public iGUIImage itemImage;
	[HideInInspector]
	public iGUILabel itemNameLabel;
	[HideInInspector]
	public iGUILabel itemParamsLabel;
	[HideInInspector]
	public iGUIImage itemIcon;
	[HideInInspector]
	public iGUIButton actionButton;

	private Action m_itemClickAction;
	private Action m_buttonAction;

	public BackColor CurrentBackColor { get; private set; }
	public ButtonColor CurrentButtonColor { get; private set; }
	public ItemIcon CurrentIcon { get; private set; }
	public string ImagePath { get; private set; }

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(itemButton, caller => { if (m_itemClickAction != null) m_itemClickAction(); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(actionButton, caller => { if (m_buttonAction != null) m_buttonAction(); });
		SetIcon(ItemIcon.None);
	}

	/// <summary>
	/// A catalog title that is a localization id is shown translated.
	/// </summary>
	public void SetItemName(string name)
	{
		if (name != null && name.StartsWith("IDS_"))
		{
			name = Localization.Translate(name);
		}
		itemNameLabel.label.text = name;
		itemButton.name = "item " + name;
		actionButton.name = "action " + name;
	}

	public void SetItemParams(ItemParameterGUI[] itemParams)
	{
		itemParamsLabel.label.text = string.Join("\n", (itemParams ?? new ItemParameterGUI[0]).Select(p => p.Text).ToArray());
	}

	public void SetItemImage(Asset image)
	{
		ImagePath = image == null ? null : image.Path;
	}

	public void SetItemImage(Texture2D image)
	{
		itemImage.image = image;
	}

	public void SetIcon(ItemIcon icon)
	{
		CurrentIcon = icon;
		itemIcon.setEnabled(icon != ItemIcon.None);
		itemIcon.label.text = icon == ItemIcon.None ? string.Empty : icon.ToString();
	}

	public void SetBackColor(BackColor color)
	{
		CurrentBackColor = color;
	}

	public void SetButton(ButtonColor color, string text, Action action)
	{
		CurrentButtonColor = color;
		actionButton.setEnabled(true);
		actionButton.label.text = text;
		m_buttonAction = action;
	}

	/// <summary>
	/// A price button: the amount and its currency.
	/// </summary>
	public void SetButton(ButtonColor color, int amount, Currency currency, Action action)
	{
		SetButton(color, amount + " " + currency, action);
	}

	public void SetNoButton()
	{
		actionButton.setEnabled(false);
		m_buttonAction = null;
	}

	public void SetItemClickAction(Action action)
	{
		m_itemClickAction = action;
	}

	public Rect GetItemButtonAbsoluteRect()
	{
		return itemButton.getAbsoluteRect();
	}

	public Rect GetActionButtonAbsoluteRect()
	{
		return actionButton.getAbsoluteRect();
	}
}
