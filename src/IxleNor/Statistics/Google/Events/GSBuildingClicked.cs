/*
 * Records coins collected from a building, with the building name as the label and the coin count
 * as the event value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSBuildingClicked : BaseGSEvent
    {
        public GSBuildingClicked(string name, int coinsCollected)
            : base()
        {
            AddParameter("ec", "building");
            AddParameter("ea", "coins_received_by_collecting");
            AddParameter("el", name);
            AddParameter("ev", coinsCollected.ToString());
        }
    }
}
