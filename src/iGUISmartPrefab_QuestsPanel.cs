/*
 * Rebuilds the whole list on every SetQuests call. Each quest gets a header with its resolved
 * conditions out of its total, then one line per condition showing "done" or a count, plus a skip
 * button for each unmet condition priced above zero. AddLine stacks rows in the order they are
 * added, and skip buttons report the quest id and condition index.
 */
using System;
using iGUI;
using UnityEngine;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Quests;

/// <summary>
/// The panel of current quests: each quest with its conditions' progress, and a skip button for
/// each unmet condition that can be skipped for shiners.
/// </summary>
public class iGUISmartPrefab_QuestsPanel : SmartObjectBase
{
	// DO NOT DELETE these fields. Inspector relies on field names and doesn't 
	// see iGUI element under different names
	[HideInInspector]
	public iGUIPanel questsPanel;
	[HideInInspector]
	public iGUIButton questsVisibilityButton;
	[HideInInspector]
	public iGUIContainer questsList;

	/// <summary>
	/// Each row's top is its index times this, so the fourth element added sits at 72.
	/// </summary>
	private const float LINE_HEIGHT = 24f;

	public event Action VisibilityButtonClicked;

	/// <summary>
	/// The quest's id and the condition's index.
	/// </summary>
	public event Action<string, int> SkipConditionClicked;

	public bool Visibility
	{
		get { return questsList.enabled; }
		set { questsList.setEnabled(value); }
	}

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(questsVisibilityButton, caller => { if (VisibilityButtonClicked != null) VisibilityButtonClicked(); });
	}

	public void SetQuests(QuestController[] quests)
	{
		// Clearing first resets items.Length to zero, so rows start again from the top.
		questsList.removeAll();
		foreach (var quest in quests)
		{
			var description = quest.Quest.QuestDescription;
			AddLine<iGUILabel>("quest " + description.XmlModel.id, Text(description.XmlModel.Name)
				+ " (" + quest.ResolvedQuestConditionsCount + "/" + quest.QuestConditions.Length + ")");
			for (int i = 0; i < quest.QuestConditions.Length; i++)
			{
				// Conditions and QuestConditions are read with the same index, and the loop's
				// bound comes from the controller array.
				var condition = description.Conditions[i];
				var controller = quest.QuestConditions[i];
				string progress = controller.IsConditionTrue() ? "done" : "";
				// The count form needs both sides countable: a controller count of 3 against a
				// condition count of 10 shows "3/10".
				if (!controller.IsConditionTrue() && controller is ICountableQuestConditionController && condition is ICountableQuestCondition)
				{
					progress = ((ICountableQuestConditionController)controller).GetCount() + "/" + ((ICountableQuestCondition)condition).GetCount();
				}
				AddLine<iGUILabel>("condition " + description.XmlModel.id + " " + i, "  " + Text(condition.GetDescription()) + " " + progress);
				int? price = condition.GetCompleteForMoney();
				// A null or zero price adds no skip button.
				if (!controller.IsConditionTrue() && price != null && price > 0)
				{
					// Copies to locals so each closure keeps its own values; a captured for-loop
					// variable would give every button the final index.
					int index = i;
					string questID = description.XmlModel.id;
					var skip = AddLine<iGUIButton>("skip " + questID + " " + i, Localization.Translate("IDS_QUEST_SKIP_CONDITION", price.Value));
					iGUIButtonActionWrapper.WrapButtonClickCallback(skip, caller => { if (SkipConditionClicked != null) SkipConditionClicked(questID, index); });
				}
			}
		}
	}

	private static string Text(string id)
	{
		// A missing id shows as empty text instead of being translated.
		return string.IsNullOrEmpty(id) ? string.Empty : Localization.Translate(id);
	}

	private T AddLine<T>(string name, string text) where T : iGUIElement
	{
		// The new row's y is the number of existing items times LINE_HEIGHT, placing it below the
		// rows already in the list.
		var element = questsList.addElement<T>(new Rect(0, questsList.items.Length * LINE_HEIGHT, 1, LINE_HEIGHT));
		element.name = name;
		element.label.text = text;
		return element;
	}
}
