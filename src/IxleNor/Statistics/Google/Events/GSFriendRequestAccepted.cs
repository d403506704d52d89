/*
 * Records the shiners bonus for an accepted friend request, sent as the event value with no label.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFriendRequestAccepted : BaseGSEvent
    {
        public GSFriendRequestAccepted(int shinersBonus)
            : base()
        {
			AddParameter("ec", "friend");
            AddParameter("ea", "shiners_received_for_accepted_request");
            AddParameter("ev", shinersBonus.ToString());
        }
    }
}
