/*
 * Records a completed tournament, with the tournament name as the label and the finishing place as
 * the numeric value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSTournamentCompleted : BaseGSEvent
    {
        public GSTournamentCompleted(string name, int place)
            : base()
        {
            AddParameter("ec", "tournament");
            AddParameter("ea", "completed");
            AddParameter("el", name);
            AddParameter("ev", place.ToString());
        }
    }
}
