using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.Quests
{
	/// <summary>
	/// A countable condition fed by a watch that the factory wires to the game event (or profile
	/// state) the condition names: Add counts events, Set takes a count read from the profile.
	/// </summary>
	public class CountQuestConditionController : BaseCountableQuestConditionController
	{
		private readonly ICountableQuestCondition m_description;
		private Action m_unsubscribe;

		public CountQuestConditionController(
			ICountableQuestCondition questConditionDescription,
			Action<IQuestConditionController> conditionReady,
			Action<IQuestConditionController> conditionUpdated,
			UPQuestConditionState state,
			Func<CountQuestConditionController, Action> watch)
			: base(questConditionDescription, conditionReady, conditionUpdated, state)
		{
			m_description = questConditionDescription;
			m_unsubscribe = watch(this);
		}

		public void Add(int amount)
		{
			Set(StateNumber + amount);
		}

		/// <summary>
		/// Progress never passes the target, and a met condition no longer changes.
		/// </summary>
		public void Set(int number)
		{
			if (IsConditionTrue())
			{
				return;
			}

			StateNumber = Math.Max(0, Math.Min(number, m_description.GetCount()));

			if (IsConditionTrue())
			{
				ConditionReady();
			}
		}

		public override bool IsConditionTrue()
		{
			return StateNumber >= m_description.GetCount();
		}

		public override void Reset()
		{
			if (m_unsubscribe != null)
			{
				m_unsubscribe();
				m_unsubscribe = null;
			}
		}

		public override string ToString()
		{
			return m_description + "/" + StateNumber + "/" + IsConditionTrue();
		}
	}
}
