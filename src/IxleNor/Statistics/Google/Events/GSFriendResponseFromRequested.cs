/*
 * Records the shiners bonus from a requested friend's response. Only the action differs from the
 * invited-friend version.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFriendResponseFromRequested : BaseGSEvent
    {
        public GSFriendResponseFromRequested(int shinersBonus)
            : base()
        {
			AddParameter("ec", "friend");
            AddParameter("ea", "shiners_received_for_response_from_requested");
            AddParameter("ev", shinersBonus.ToString());
        }
    }
}
