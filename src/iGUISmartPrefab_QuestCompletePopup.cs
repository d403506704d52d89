using System;
using System.Collections.Generic;
using iGUI;
using UnityEngine;
using ZennoNix;
using ZennoNix.Catalog;

/// <summary>
/// A quest (or served client) prize window: title, text, the reward and a button; also shows a new
/// quest with what it asks and pays.
/// </summary>
public class iGUISmartPrefab_QuestCompletePopup : SmartObjectBase, IDismissableDialog
{
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel questCompletePopup;
	[HideInInspector]
	public iGUILabel questCompleteTitleLabel;
	[HideInInspector]
	public iGUILabel questCompleteDescriptionLabel;
	[HideInInspector]
	public iGUILabel questCompleteRewardLabel;
	[HideInInspector]
	public iGUIButton questCompleteButton;
	[HideInInspector]
	public iGUIButton questCompleteShareButton;

	public event Action<IDismissableDialog> Dismissed;

	public event Action<IDismissableDialog> ShareButtonClicked;

	public iGUIElement GetRootElement()
	{
		return GetComponent<iGUIElement>();
	}

	public void OnShow()
	{
	}

	public void OnHide()
	{
	}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(questCompleteButton, caller => { if (Dismissed != null) Dismissed(this); });
		iGUIButtonActionWrapper.WrapButtonClickCallback(questCompleteShareButton, caller => { if (ShareButtonClicked != null) ShareButtonClicked(this); });
	}

	public void SetStyle(string title, string buttonTitle, bool shareVisible)
	{
		questCompleteTitleLabel.label.text = title;
		questCompleteButton.label.text = buttonTitle;
		questCompleteShareButton.setEnabled(shareVisible);
	}

	public void SetQuestInfo(string description, Reward reward)
	{
		questCompleteDescriptionLabel.label.text = description;
		var parts = new List<string>();
		if (reward != null && reward.XmlModel != null)
		{
			if (reward.XmlModel.Coins > 0) parts.Add(reward.XmlModel.Coins + " " + Currency.Coins);
			if (reward.XmlModel.Money > 0) parts.Add(reward.XmlModel.Money + " " + Currency.Money);
			if (reward.XmlModel.Expirience > 0) parts.Add(Localization.Translate("IDS_REWARD_EXPERIENCE", reward.XmlModel.Expirience));
			if (reward.XmlModel.Reputation > 0) parts.Add(Localization.Translate("IDS_REWARD_REPUTATION", reward.XmlModel.Reputation));
		}
		questCompleteRewardLabel.label.text = string.Join(", ", parts.ToArray());
	}
}
