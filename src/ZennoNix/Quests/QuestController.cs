using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;
using IxleNor;

namespace ZennoNix.Quests
{
	/// <summary>
	/// Runs one current quest: a controller per condition, progress and completion reported to
	/// QuestsManager.
	/// </summary>
	public class QuestController
	{
		private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(typeof(QuestController));

		private readonly Action<QuestController> m_questReadyToComplete;
		private readonly Action<QuestController> m_questUpdated;
		private bool m_initializing;
		private bool m_reportedReady;

		public QuestController(Action<QuestController> questReadyToComplete, Action<QuestController> questUpdated, UPQuest quest)
		{
			m_questReadyToComplete = questReadyToComplete;
			m_questUpdated = questUpdated;
			Quest = quest;
			QuestConditions = new IQuestConditionController[0];
		}

		public UPQuest Quest { get; private set; }

		public IQuestConditionController[] QuestConditions { get; private set; }

		public bool IsQuestCompleted
		{
			get { return Array.TrueForAll(QuestConditions, condition => condition.IsConditionTrue()); }
		}

		public int ResolvedQuestConditionsCount
		{
			get { return Array.FindAll(QuestConditions, condition => condition.IsConditionTrue()).Length; }
		}

		/// <summary>
		/// Conditions already met by the profile report while this runs; the quest is then reported
		/// once, after every condition controller exists.
		/// </summary>
		public void Init(UPProfile profile)
		{
			m_initializing = true;
			var conditions = Quest.QuestDescription.Conditions;
			Debug.Assert(conditions.Length == Quest.States.Length, "Quest states do not match its conditions: " + Quest.ID);
			QuestConditions = new IQuestConditionController[conditions.Length];
			for (int i = 0; i < conditions.Length; i++)
			{
				QuestConditions[i] = QuestConditionControllerFactory.CreateQuestConditionController(conditions[i],
					ConditionReady, ConditionUpdated, Quest.States[i], profile);
			}
			m_initializing = false;

			if (IsQuestCompleted)
			{
				ReportReady();
			}
		}

		public void Reset()
		{
			foreach (var condition in QuestConditions)
			{
				condition.Reset();
			}
		}

		private void ConditionReady(IQuestConditionController condition)
		{
			LOG.Debug("Quest condition ready: " + condition);
			condition.Reset();
			if (m_initializing)
			{
				return;
			}
			if (IsQuestCompleted)
			{
				ReportReady();
			}
			else
			{
				Updated();
			}
		}

		private void ConditionUpdated(IQuestConditionController condition)
		{
			if (!m_initializing)
			{
				Updated();
			}
		}

		private void Updated()
		{
			// The states are part of the profile, so progress is saved with it.
			UserProfileManager.GetInstance().UpdateProfile();
			if (m_questUpdated != null)
			{
				m_questUpdated(this);
			}
		}

		private void ReportReady()
		{
			if (m_reportedReady)
			{
				return;
			}
			m_reportedReady = true;
			// The last condition met is reported as an update too, before the quest is queued as completed.
			Updated();
			if (m_questReadyToComplete != null)
			{
				m_questReadyToComplete(this);
			}
		}

		public override string ToString()
		{
			return "QuestController: " + Quest.ID + " " + ResolvedQuestConditionsCount + "/" + QuestConditions.Length;
		}
	}
}
