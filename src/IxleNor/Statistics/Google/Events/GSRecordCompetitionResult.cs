/*
 * Records a competition result under category "records", sending the place as the numeric value
 * and no label.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSRecordCompetitionResult : BaseGSEvent
    {
        public GSRecordCompetitionResult(int place)
            : base()
        {
            AddParameter("ec", "records");
            AddParameter("ea", "competition_result");
            AddParameter("ev", place.ToString());
        }
    }
}
