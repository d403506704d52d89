using System;
using System.Linq;
using ZennoNix.Catalog;
using ZennoNix.UserProfile;

namespace ZennoNix.Quests
{
	/// <summary>
	/// Watches the triggers of a quest not yet offered; reports it ready once, when all triggers hold.
	/// </summary>
	public class PotentialQuestController
	{
		private readonly Action<PotentialQuestController> m_questReady;
		private IQuestTriggerController[] m_triggers = new IQuestTriggerController[0];
		private bool m_initializing;
		private bool m_reported;

		public PotentialQuestController(Action<PotentialQuestController> questReady, Quest quest)
		{
			m_questReady = questReady;
			Quest = quest;
		}

		public Quest Quest { get; private set; }

		/// <summary>
		/// A quest without triggers is ready at once.
		/// </summary>
		public bool IsQuestReady
		{
			get { return m_triggers.All(trigger => trigger.IsConditionTrue()); }
		}

		public void Init(UPProfile profile)
		{
			m_initializing = true;
			m_triggers = Quest.Triggers
				.Select(trigger => QuestTriggerControllerFactory.CreateQuestTriggerController(TriggerReady, trigger, profile))
				.Where(trigger => trigger != null).ToArray();
			m_initializing = false;
			CheckReady();
		}

		public void Reset()
		{
			foreach (var trigger in m_triggers)
			{
				trigger.Reset();
			}
		}

		private void TriggerReady(IQuestTriggerController trigger)
		{
			if (!m_initializing)
			{
				CheckReady();
			}
		}

		private void CheckReady()
		{
			if (m_reported || !IsQuestReady)
			{
				return;
			}
			m_reported = true;
			if (m_questReady != null)
			{
				m_questReady(this);
			}
		}
	}
}
