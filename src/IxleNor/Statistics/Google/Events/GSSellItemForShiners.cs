/*
 * Records shiners received for selling an item in the shop, with the item ID as the label and
 * money as the value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSSellItemForShiners : BaseGSEvent
    {
        public GSSellItemForShiners(string itemId, int money)
            : base()
        {
			AddParameter("ec", "shop");
            AddParameter("ea", "shiners_received_from_selling");
            AddParameter("el", itemId);
            AddParameter("ev", money.ToString());
        }
    }
}
