using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZennoNix;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using ZennoNix.Quests;
using IxleNor;

using iGUI;

/// <summary>
/// Quests manager.
/// </summary>
public class QuestsManager : GameObjectGameSingleton<QuestsManager>
{
	private const bool _questsDisabled = false;
	
	private static log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(QuestsManager));
	
	/// <summary>
	/// The quest updated event.
	/// </summary>
	public event Action<string, int> QuestUpdatedEvent;
	
	private List<QuestController> m_questControllers;
	
	private List<PotentialQuestController> m_potentialQuestControllers;
	private List<Quest> m_newQuests;
	private Queue<QuestController> m_newCompletedQuests;
	
	/// <summary>
	/// Setup waits for user login rather than singleton creation, because Init reads the profile
	/// and the quest catalog. Each later login runs Init again, and Init starts from Reset.
	/// </summary>
	protected override void InitSingletonInstance()
	{
		GameEventsManager.SharedInstance.UserLogin += Init;
	}
	
	/// <summary>
	/// Gets the quest controllers.
	/// </summary>
	/// <value>
	/// The quest controllers.
	/// </value>
	public QuestController[] QuestControllers
	{
		get
		{
			// Returns a copy, so callers can iterate while CompleteQuest removes controllers from
			// the list.
			return m_questControllers.ToArray();
		}
	}
	
	/// <summary>
	/// Determines whether new Quests are available.
	/// </summary>
	/// <returns>
	/// <c>true</c> if new Quests are available; otherwise, <c>false</c>.
	/// </returns>
	public bool IsNewQuestsAvailable()
	{
		// The collections stay null until the first login runs Init, so this reports false rather
		// than throwing.
		return m_newQuests != null && m_newQuests.Count > 0;
	}
	
	/// <summary>
	/// Determines whether new completed Quests are available.
	/// </summary>
	/// <returns>
	/// <c>true</c> if new completed Quests are available; otherwise, <c>false</c>.
	/// </returns>
	public bool IsNewCompletedQuestsAvailable()
	{
		return m_newCompletedQuests != null && m_newCompletedQuests.Count > 0;
	}
	
	/// <summary>
	/// Gets the new Quest description.
	/// </summary>
	/// <returns>
	/// The new Quest description.
	/// </returns>
	public Quest GetNewQuestDescription()
	{
		// Precondition: IsNewQuestsAvailable() is true. An empty list throws. This peeks at the
		// same element that FetchNewQuest removes.
		return m_newQuests[0];
	}
	
	/// <summary>
	/// Gets the new complted Quest description.
	/// </summary>
	/// <returns>
	/// The new comleted Quest description.
	/// </returns>
	public Quest GetNewComletedQuestDescription()
	{
		// Precondition: IsNewCompletedQuestsAvailable() is true. An empty queue throws. This peeks
		// at the controller that FetchNewCompletedQuest dequeues next.
		return m_newCompletedQuests.Peek().Quest.QuestDescription;
	}
	
	/// <summary>
	/// Fetchs the new Quest.
	/// </summary>
	/// <returns>
	/// The new Quest.
	/// </returns>
	public Quest FetchNewQuest()
	{
		// Index 0 is the quest with the lowest catalog index, because PotentialQuestBecameReady
		// re-sorts the list on each add.
		var result = m_newQuests[0];
		m_newQuests.RemoveAt(0);
		LOG.Debug("New quest fetched: " + result.XmlModel.id);
		return result;
	}
	
	/// <summary>
	/// Starts a new quest.
	/// </summary>
	/// <param name='quest'>
	/// Quest.
	/// </param>
	public QuestController StartNewQuest(Quest quest)
	{
		// The profile records the quest first, so the controller wraps the stored quest and not
		// the catalog description.
		var userProfileQuest = UserProfileManager.GetInstance().Quests.PutNewQuest(quest);

		LOG.Debug("New quest started: " + userProfileQuest.QuestDescription.XmlModel.id);
		
		var questController = new QuestController(QuestReadyToComplete, QuestUpdated, userProfileQuest);
		// The controller is registered before Init, so a callback raised during Init already finds
		// it in the list.
		m_questControllers.Add(questController);
		questController.Init(UserProfileManager.GetInstance().GetProfile().Profile);
		
		return questController;
	}
	
	/// <summary>
	/// Fetchs the new complted quest.
	/// </summary>
	/// <returns>
	/// The new comleted quest.
	/// </returns>
	public QuestController FetchNewCompletedQuest()
	{
		return m_newCompletedQuests.Dequeue();
	}
	
	/// <summary>
	/// Completes the quest.
	/// </summary>
	/// <param name='questController'>
	/// Quest controller.
	/// </param>
	public void CompleteQuest(QuestController questController)
	{
		LOG.Debug("Quest completed: " + questController.Quest.QuestDescription.XmlModel.id);
		
		// Reset is called before the controller is dropped, the same way Reset() releases every
		// controller.
		questController.Reset();
		m_questControllers.Remove(questController);
		// The completed-quest queue is not touched here. A controller leaves that queue only
		// through FetchNewCompletedQuest.
		UserProfileManager.GetInstance().Quests.CompleteQuest(questController.Quest);
	}
	
	/// <summary>
	/// Gets a quest controller by quest id
	/// </summary>
	/// <returns>
	/// The quest controller.
	/// </returns>
	public QuestController GetQuestController(string questID)
	{
		// Returns null when no active controller has this id.
		return m_questControllers.Find(obj => obj.Quest.QuestDescription.XmlModel.id.Equals(questID));
	}
	
	/// <summary>
	/// Tries to skip quest condition for money.
	/// </summary>
	/// <returns>
	/// True in case money has been subtracted and quest condition has been marked as completed.
	/// </returns>
	/// <param name='questController'>
	/// Quest controller.
	/// </param>
	/// <param name='conditionIndex'>
	/// Condition index.
	/// </param>
	public bool TryToSkipQuestConditionForMoney(QuestController questController, int conditionIndex)
	{
		// These are assertions only. The .Value below throws when no skip price is set.
		Debug.Assert(questController.Quest.QuestDescription.Conditions.Length > conditionIndex, "Trying to skip unexpected Quest condition (by index): " + questController.Quest.QuestDescription.XmlModel.id + "/" + conditionIndex);
		Debug.Assert(questController.Quest.QuestDescription.Conditions[conditionIndex].GetCompleteForMoney() != null && questController.Quest.QuestDescription.Conditions[conditionIndex].GetCompleteForMoney() > 0, "Trying to skip unexpected Quest condition: " + questController.Quest.QuestDescription.XmlModel.id + "/" + conditionIndex);
		
		// The price is checked in Money only. Returns false without changing the profile when the
		// player cannot pay.
		if (!UserProfileManager.GetInstance().Resource.HaveEnoughMoneyOrCoins(questController.Quest.QuestDescription.Conditions[conditionIndex].GetCompleteForMoney().Value, Currency.Money))
		{
			return false;
		}
		
		// The skip and the charge are applied inside one Begin/EndUpdate bracket, so the profile
		// is updated once for both.
		UserProfileManager.GetInstance().BeginUpdate();
		
		questController.QuestConditions[conditionIndex].SkipForMoney();
		UserProfileManager.GetInstance().Quests.ReduceMoneyForSkippingQuestCondition(questController.Quest.QuestDescription.Conditions[conditionIndex]);
		
		UserProfileManager.GetInstance().EndUpdate();
		
		return true;
	}
	
	private void Init()
	{
		LOG.Debug("QuestsManager Init");
		
		// Login can happen more than once, so the previous controllers are released before new
		// ones are built.
		Reset();
		
		var popupNotCompletedQuest = new List<UPQuest>();
		
		foreach (var upQuest in UserProfileManager.GetInstance().Quests.GetCurrentQuests())
		{
			// Popup and control-point quests get no controller. They are only collected here and
			// are completed silently after the catalog pass.
			if (upQuest.QuestDescription.XmlModel.IsControlPoint || upQuest.QuestDescription.XmlModel.IsPopup)
			{
				popupNotCompletedQuest.Add(upQuest);
				continue;
			}
			var questController = new QuestController(QuestReadyToComplete, QuestUpdated, upQuest);
			m_questControllers.Add(questController);
			questController.Init(UserProfileManager.GetInstance().GetProfile().Profile);
		}

		var completedQuests = UserProfileManager.GetInstance().Quests.GetCompletedQuests();
		foreach (var quest in CatalogManager.Shared.QuestsCatalogManager.GetAllQuests())
		{
			// A catalog quest becomes potential only if it is enabled and is not active, completed
			// or a pending popup. As a result, each quest is tracked by at most one controller.
			if (!quest.Enabled || m_questControllers.Exists(obj => obj.Quest.QuestDescription.XmlModel.id.Equals(quest.XmlModel.id)) ||
				Array.Exists(completedQuests, obj => obj.QuestDescription.XmlModel.id.Equals(quest.XmlModel.id)) ||
				popupNotCompletedQuest.Exists(obj => obj.QuestDescription.XmlModel.id.Equals(quest.XmlModel.id)))
			{
				continue;
			}
			var potentialQuestController = new PotentialQuestController(PotentialQuestBecameReady, quest);
			m_potentialQuestControllers.Add(potentialQuestController);
			potentialQuestController.Init(UserProfileManager.GetInstance().GetProfile().Profile);
		}
		
		// This runs after the catalog pass, which needs the popup list to exclude these ids. The
		// condition below always holds for entries in this list.
		foreach (var upQuest in popupNotCompletedQuest)
		{
			if(upQuest.QuestDescription.XmlModel.IsControlPoint || upQuest.QuestDescription.XmlModel.IsPopup)
			{
				LOG.Info("Not completed quest popup/control point will be completed silently: "+upQuest.QuestDescription.XmlModel.id);
				UserProfileManager.GetInstance().Quests.CompleteQuest(upQuest);
			}
		}
	}
	
	private void Reset()
	{
		if (m_questControllers != null)
		{
			foreach (var questController in m_questControllers)
			{
				questController.Reset();
			}
		}
		m_questControllers = new List<QuestController>();
		
		if (m_potentialQuestControllers != null)
		{
			foreach (var potentialQuestController in m_potentialQuestControllers)
			{
				potentialQuestController.Reset();
			}
		}
		m_potentialQuestControllers = new List<PotentialQuestController>();
		
		m_newQuests = new List<Quest>();
		m_newCompletedQuests = new Queue<QuestController>();
	}
	
	private void PotentialQuestBecameReady(PotentialQuestController potentialQuestController)
	{
		// A potential quest reports ready once. Its controller is reset and dropped below, so it
		// cannot fire again.
		Debug.Assert(potentialQuestController.IsQuestReady, "Potential Quest can not be set as ready when it is false: " + potentialQuestController.Quest.XmlModel.id);
		Debug.Assert(!m_newQuests.Contains(potentialQuestController.Quest), "Potential Quest can not be mark as ready twice: " + potentialQuestController.Quest.XmlModel.id);
		
		LOG.Debug("PotentialQuestBecameReady: " + potentialQuestController.Quest.XmlModel.id);
		
		potentialQuestController.Reset();
		m_potentialQuestControllers.Remove(potentialQuestController);
		m_newQuests.Add(potentialQuestController.Quest);
		// The list is re-sorted on each add, so FetchNewQuest returns quests in catalog order no
		// matter which trigger fired first.
		m_newQuests.Sort((x, y) => CatalogManager.Shared.QuestsCatalogManager.GetQuestIndex(x.XmlModel.id).CompareTo(CatalogManager.Shared.QuestsCatalogManager.GetQuestIndex(y.XmlModel.id)));
	}
	
	private void QuestReadyToComplete(QuestController questController)
	{
		Debug.Assert(questController.IsQuestCompleted, "Quest can not be set as ready when it is false: " + questController.Quest.QuestDescription.XmlModel.id);
		// A controller is queued as completed at most once.
		Debug.Assert(Array.IndexOf(m_newCompletedQuests.ToArray(), questController) == -1);
		
		LOG.Debug("QuestReadyToComplete: " + questController.Quest.QuestDescription.XmlModel.id);
		
		m_newCompletedQuests.Enqueue(questController);
	}
	
	private void QuestUpdated(QuestController questController)
	{
		Debug.Assert(Array.IndexOf(m_newCompletedQuests.ToArray(), questController) == -1, "Completed Quest has been updated: " + questController.Quest.QuestDescription.XmlModel.id);

		LOG.Debug("QuestUpdated: " + questController.Quest.QuestDescription.XmlModel.id);
		
		if (QuestUpdatedEvent != null)
		{
			// Subscribers receive the quest id and how many of its conditions are now resolved.
			QuestUpdatedEvent(questController.Quest.QuestDescription.XmlModel.id, questController.ResolvedQuestConditionsCount);
		}
	}
}
