/*
 * Records a friend request as a "friend"/"requested" event, with no label or value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFriendRequested : BaseGSEvent
    {
        public GSFriendRequested()
            : base()
        {
			AddParameter("ec", "friend");
            AddParameter("ea", "requested");
        }
    }
}
