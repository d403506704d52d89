/*
 * Records an "ad" event, sending the shiners granted for a viewed video as the event value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSAdVideoViewed : BaseGSEvent
    {
        public GSAdVideoViewed(int shiners)
            : base()
        {
			AddParameter("ec", "ad");
			AddParameter("ea", "shiners_received_for_video");
            AddParameter("ev", shiners.ToString());
        }
    }
}
