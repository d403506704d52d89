/*
 * Keeps a condition's progress in its saved UPQuestConditionState and reports to its quest through
 * two callbacks: updated for progress short of the goal, and ready once the goal is met.
 */
using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;
using IxleNor;

namespace ZennoNix.Quests
{
	/// <summary>
	/// Base of the conditions without a count: the saved number is 1 once the condition is met.
	/// </summary>
	public abstract class BaseQuestConditionController : IQuestConditionController
	{
		protected UPQuestConditionState m_state;

		private Action<IQuestConditionController> m_conditionReady;
		private Action<IQuestConditionController> m_conditionUpdated;
		private IQuestCondition m_questConditionDescription;

		protected BaseQuestConditionController(
			IQuestCondition questConditionDescription,
			Action<IQuestConditionController> conditionReady,
			Action<IQuestConditionController> conditionUpdated,
			UPQuestConditionState state)
		{
			m_state = state;
			m_conditionReady = conditionReady;
			m_conditionUpdated = conditionUpdated;
			m_questConditionDescription = questConditionDescription;
		}

		public abstract void Reset();

		public abstract bool IsConditionTrue();

		/// <summary>
		/// A write that changes the number reports an update only while the condition is still
		/// false; reaching the goal is left to ConditionReady. Example: with a count goal of 5,
		/// going from 2 to 3 reports an update, but going from 4 to 5 does not.
		/// </summary>
		protected int StateNumber
		{
			get
			{
				return m_state.Number;
			}
			set
			{
				if (m_state.Number != value)
				{
					m_state.Number = value;
					if (!IsConditionTrue() && m_conditionUpdated != null)
					{
						m_conditionUpdated(this);
					}
				}
			}
		}

		protected void ConditionReady()
		{
			Debug.Assert(IsConditionTrue(), "Quest condition can not be set as ready when conditon is false.");

			if (m_conditionReady != null)
			{
				m_conditionReady(this);
			}
		}

		/// <summary>
		/// Writes the state directly, so no update is reported before ready.
		/// </summary>
		public void SkipForMoney()
		{
			m_state.Number = 1;
			ConditionReady();
		}

		public override string ToString()
		{
			return m_questConditionDescription + "/" + StateNumber + "/" + IsConditionTrue();
		}
	}
}
