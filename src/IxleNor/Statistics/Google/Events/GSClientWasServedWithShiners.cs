/*
 * Records shiners earned by serving a client. It has the same shape as the coin event, with a
 * different action.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSClientWasServedWithShiners : BaseGSEvent
    {
        public GSClientWasServedWithShiners(string name, int reward)
            : base()
        {
            AddParameter("ec", "client");
            AddParameter("ea", "shiners_received_by_serving");
            AddParameter("el", name);
            AddParameter("ev", reward.ToString());
        }
    }
}
