using System;
using UnityEngine;
using iGUI;
using ZennoNix.Catalog.XMLModel;

/// <summary>A message with a title, a picture, a description and one button; the cross closes it.</summary>
public class iGUISmartPrefab_InformationPopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUILabel infoTitleLabel;
	[HideInInspector]
	public iGUILabel infoDescriptionLabel;
	[HideInInspector]
	public iGUIImage infoIcon;
	[HideInInspector]
	public iGUIButton infoContinueButton;
	[HideInInspector]
	public iGUILabel infoContinueLabel;
	[HideInInspector]
	public iGUIButton infoCloseButton;

	public event Action<IDismissableDialog> Dismissed;
	public event Action<IDismissableDialog> ContinueButtonClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(infoContinueButton, delegate(iGUIElement c) { if (ContinueButtonClicked != null) ContinueButtonClicked(this); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(infoCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}

	public void SetTitle(string title) { infoTitleLabel.label.text = Text(title); }

	public void SetDescription(string description) { infoDescriptionLabel.label.text = Text(description); }

	/// <summary>Catalog texts (the tutorial's quests) come as string ids; the other callers pass translated text.</summary>
	private static string Text(string text)
	{
		return text != null && text.StartsWith("IDS_") ? ZennoNix.Localization.TryTranslate(text) : text;
	}

	public void SetButtonLable(string text) { infoContinueLabel.label.text = text; }

	/// <summary>A picture from Resources by its path.</summary>
	public void SetIcon(string resourcePath)
	{
		infoIcon.image = Resources.Load(resourcePath, typeof(Texture2D)) as Texture2D;
		infoIcon.enabled = true;
	}

	public void SetIcon(Asset asset) { infoIcon.enabled = asset != null; }

	/// <summary>A picture from the web; shown blank until loaded, as here nothing is fetched.</summary>
	public void SetIconUrl(string url) { infoIcon.enabled = !string.IsNullOrEmpty(url); }

	/// <summary>Whether the cross shows, and how far down the description starts.</summary>
	public void SetStyle(bool closeButtonShown, int descriptionOffset)
	{
		infoCloseButton.enabled = closeButtonShown;
		infoDescriptionLabel.setMargin(new RectOffset(0, 0, descriptionOffset, 0));
	}
}
