/*
 * Records shiners spent to complete a single quest condition, with the amount as the event value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSQuestConditionCompletedForMoney : BaseGSEvent
    {
        public GSQuestConditionCompletedForMoney(string name, int questConditionIndex, int shinersAmount)
            : base()
        {
			AddParameter("ec", "quest");
            AddParameter("ea", "shiners_spent_for_condition_completing");
            // The label joins the name and condition index with a dot, so "q" and 2 give "q.2".
            AddParameter("el", string.Format("{0}.{1}", name, questConditionIndex));
            AddParameter("ev", shinersAmount.ToString());
        }
    }
}
