using System;
using ZennoNix.Catalog;
using ZennoNix.UserProfile.JSONModel;

namespace ZennoNix.Quests
{
	/// <summary>
	/// A condition without a count, met once its watch reports the event or profile state it names.
	/// </summary>
	public class FlagQuestConditionController : BaseQuestConditionController
	{
		private Action m_unsubscribe;

		public FlagQuestConditionController(
			IQuestCondition questConditionDescription,
			Action<IQuestConditionController> conditionReady,
			Action<IQuestConditionController> conditionUpdated,
			UPQuestConditionState state,
			Func<Action, Action> watch)
			: base(questConditionDescription, conditionReady, conditionUpdated, state)
		{
			m_unsubscribe = watch(Done);
		}

		private void Done()
		{
			if (IsConditionTrue())
			{
				return;
			}

			StateNumber = 1;
			ConditionReady();
		}

		public override bool IsConditionTrue()
		{
			return StateNumber > 0;
		}

		public override void Reset()
		{
			if (m_unsubscribe != null)
			{
				m_unsubscribe();
				m_unsubscribe = null;
			}
		}
	}
}
