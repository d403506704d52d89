/*
 * Records shiners spent to join a global tournament, with the tournament name as the label and the
 * shiners amount as the event value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSGlobalTournamentJoinForMoney : BaseGSEvent
    {
        public GSGlobalTournamentJoinForMoney(string name, int shinersAmount)
            : base()
        {
			AddParameter("ec", "global_tournament");
            AddParameter("ea", "shiners_spent_for_join");
            AddParameter("el", name);
            AddParameter("ev", shinersAmount.ToString());
        }
    }
}
