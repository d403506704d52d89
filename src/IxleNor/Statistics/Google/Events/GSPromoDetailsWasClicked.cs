/*
 * Records a click on promo details, sending the promo name as the label and no value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSPromoDetailsWasClicked : BaseGSEvent
    {
        public GSPromoDetailsWasClicked(string name)
            : base()
        {
            AddParameter("ec", "promo");
            AddParameter("ea", "details_clicked");
            AddParameter("el", name);
        }
    }
}
