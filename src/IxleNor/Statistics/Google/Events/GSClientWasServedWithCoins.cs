/*
 * Records coins earned by serving a client, under category "client", with the client name as the
 * label and the reward as the value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSClientWasServedWithCoins : BaseGSEvent
    {
        public GSClientWasServedWithCoins(string name, int reward)
            : base()
        {
            AddParameter("ec", "client");
            AddParameter("ea", "coins_received_by_serving");
            AddParameter("el", name);
            AddParameter("ev", reward.ToString());
        }
    }
}
