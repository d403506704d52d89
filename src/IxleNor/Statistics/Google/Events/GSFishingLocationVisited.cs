/*
 * Records a visit to a fishing location, sending its name as the label under category
 * "fishing_location".
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFishingLocationVisited : BaseGSEvent
    {
        public GSFishingLocationVisited(string name)
            : base()
        {
			AddParameter("ec", "fishing_location");
            AddParameter("ea", "visited");
            AddParameter("el", name);
        }
    }
}
