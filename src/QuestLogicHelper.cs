using System;
using IxleNor;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.Quests;

/// <summary>
/// A scene's quest logic: shows the current quests, offers the new ones, pays the completed ones
/// through their prize popup and skips conditions for shiners.
/// </summary>
public class QuestLogicHelper
{
	private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(QuestLogicHelper));

	private readonly string m_id;
	private QuestGUIDirector m_guiDirector;

	public QuestLogicHelper(string id)
	{
		m_id = id;
		LOG.Debug("QuestLogicHelper started: " + m_id);
	}

	public event Action QuestsPanelChanged;

	public void SetGUIDirector(QuestGUIDirector guiDirector)
	{
		Debug.Assert(guiDirector != null && m_guiDirector == null);
		m_guiDirector = guiDirector;
		m_guiDirector.SkipConditionClicked += SkipCondition;
		QuestsManager.GetInstance().QuestUpdatedEvent += QuestUpdated;
	}

	public void Reset()
	{
		QuestsManager.GetInstance().QuestUpdatedEvent -= QuestUpdated;
	}

	public void ShowUserCurrentQuestsOnPanel()
	{
		m_guiDirector.SetQuests(QuestsManager.GetInstance().QuestControllers);
	}

	public bool IsNewQuestsAvailable()
	{
		return QuestsManager.GetInstance().IsNewQuestsAvailable();
	}

	public bool IsNewCompletedQuestsAvailable()
	{
		return QuestsManager.GetInstance().IsNewCompletedQuestsAvailable();
	}

	/// <summary>
	/// Starts the next offered quest (it is saved in the profile) and shows it.
	/// </summary>
	public void BeginNewQuest()
	{
		var quest = QuestsManager.GetInstance().FetchNewQuest();
		LOG.Info("New quest: " + quest.XmlModel.id);
		QuestsManager.GetInstance().StartNewQuest(quest);
		PanelChanged();
		m_guiDirector.ShowNewQuest(quest, null);
	}

	/// <summary>
	/// Shows the prize of the next completed quest; closing the popup pays the reward.
	/// </summary>
	public void ShowCompletedQuestPrize()
	{
		var questController = QuestsManager.GetInstance().FetchNewCompletedQuest();
		var quest = questController.Quest.QuestDescription;
		m_guiDirector.ShowCompletedQuest(quest, () =>
		{
			QuestsManager.GetInstance().CompleteQuest(questController);
			GameEventsManager.SharedInstance.OnQuestCompleted(quest);
			PanelChanged();
		});
	}

	private void SkipCondition(string questID, int conditionIndex)
	{
		var questController = QuestsManager.GetInstance().GetQuestController(questID);
		if (questController == null || questController.QuestConditions[conditionIndex].IsConditionTrue())
		{
			return;
		}
		int price = questController.Quest.QuestDescription.Conditions[conditionIndex].GetCompleteForMoney().Value;
		if (!QuestsManager.GetInstance().TryToSkipQuestConditionForMoney(questController, conditionIndex))
		{
			LOG.Info("Not enough money to skip quest condition: " + questID + "/" + conditionIndex);
			m_guiDirector.ShowNotEnoughMoneyToSkip();
			return;
		}
		GameEventsManager.SharedInstance.OnQuestConditionCompletedForMoney(questController.Quest.QuestDescription, conditionIndex, price);
		PanelChanged();
	}

	private void QuestUpdated(string questID, int resolvedConditionsCount)
	{
		PanelChanged();
	}

	private void PanelChanged()
	{
		ShowUserCurrentQuestsOnPanel();
		if (QuestsPanelChanged != null)
		{
			QuestsPanelChanged();
		}
	}
}
