/*
 * Records coins received for selling an item in the shop, with the item ID as the label and the
 * coins as the value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSSellItemForCoins : BaseGSEvent
    {
        public GSSellItemForCoins(string itemId, int coins)
            : base()
        {
			AddParameter("ec", "shop");
            AddParameter("ea", "coins_received_from_selling");
            AddParameter("el", itemId);
            AddParameter("ev", coins.ToString());
        }
    }
}
