/*
 * Records coins awarded by a tournament, with the tournament name as the label and the reward
 * amount as the event value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSTournamentRewardedByCoins : BaseGSEvent
    {
        public GSTournamentRewardedByCoins(string name, int reward)
            : base()
        {
            AddParameter("ec", "tournament");
            AddParameter("ea", "coins_received_from_reward");
            AddParameter("el", name);
            AddParameter("ev", reward.ToString());
        }
    }
}
