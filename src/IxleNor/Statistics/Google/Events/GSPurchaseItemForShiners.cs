/*
 * Records a shop purchase paid in shiners, with the item ID as the label and the money argument as
 * the value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSPurchaseItemForShiners : BaseGSEvent
    {
        public GSPurchaseItemForShiners(string itemId, int money)
            : base()
        {
			AddParameter("ec", "shop");
            AddParameter("ea", "shiners_spent_for_purchase");
            AddParameter("el", itemId);
            AddParameter("ev", money.ToString());
        }
    }
}
