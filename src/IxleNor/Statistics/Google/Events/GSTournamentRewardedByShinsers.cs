/*
 * Records shiners awarded by a tournament, with the tournament name as the label and the reward
 * amount as the event value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSTournamentRewardedByShinsers : BaseGSEvent
    {
        public GSTournamentRewardedByShinsers(string name, int reward)
            : base()
        {
            AddParameter("ec", "tournament");
            AddParameter("ea", "shiners_received_from_reward");
            AddParameter("el", name);
            AddParameter("ev", reward.ToString());
        }
    }
}
