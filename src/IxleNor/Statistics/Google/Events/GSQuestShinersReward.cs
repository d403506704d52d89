/*
 * Records shiners granted as a quest reward, with the quest name as the label and the reward
 * amount as the value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSQuestShinersReward : BaseGSEvent
    {
        public GSQuestShinersReward(string name, int reward)
            : base()
        {
            AddParameter("ec", "quest");
            AddParameter("ea", "shiners_received_from_reward");
            AddParameter("el", name);
            AddParameter("ev", reward.ToString());
        }
    }
}
