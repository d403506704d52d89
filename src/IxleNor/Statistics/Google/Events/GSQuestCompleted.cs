/*
 * Records a completed quest, sending the quest name as the label and no value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSQuestCompleted : BaseGSEvent
    {
        public GSQuestCompleted(string name)
            : base()
        {
			AddParameter("ec", "quest");
            AddParameter("ea", "completed");
            AddParameter("el", name);
        }
    }
}
