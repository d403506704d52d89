/*
 * Records joining a global tournament, with the tournament name as the label and no value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSGlobalTournamentJoin : BaseGSEvent
    {
        public GSGlobalTournamentJoin(string name)
            : base()
        {
			AddParameter("ec", "global_tournament");
            AddParameter("ea", "join");
            AddParameter("el", name);
        }
    }
}
