/*
 * Records shiners obtained through an in-app purchase, under category "iap", with the item ID as
 * the label and money as the value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSPurchaseShiners : BaseGSEvent
    {
        public GSPurchaseShiners(string itemId, int money)
            : base()
        {
			AddParameter("ec", "iap");
            AddParameter("ea", "shiners_received");
            AddParameter("el", itemId);
            AddParameter("ev", money.ToString());
        }
    }
}
