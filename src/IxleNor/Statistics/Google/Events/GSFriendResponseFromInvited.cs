/*
 * Records the shiners bonus from an invited friend's response, sent as the event value under
 * category "friend", without a label.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFriendResponseFromInvited : BaseGSEvent
    {
        public GSFriendResponseFromInvited(int shinersBonus)
            : base()
        {
			AddParameter("ec", "friend");
            AddParameter("ea", "shiners_received_for_response_from_invited");
            AddParameter("ev", shinersBonus.ToString());
        }
    }
}
