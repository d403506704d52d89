/*
 * Records a shop purchase paid in coins, with the item ID as the label and the coin price as the
 * value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSPurchaseItemForCoins : BaseGSEvent
    {
        public GSPurchaseItemForCoins(string itemId, int coins)
            : base()
        {
			AddParameter("ec", "shop");
            AddParameter("ea", "coins_spent_for_purchase");
            AddParameter("el", itemId);
            AddParameter("ev", coins.ToString());
        }
    }
}
