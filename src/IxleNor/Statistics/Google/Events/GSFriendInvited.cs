/*
 * Records a friend invitation as a "friend"/"invited" event, with no label or value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFriendInvited : BaseGSEvent
    {
        public GSFriendInvited()
            : base()
        {
			AddParameter("ec", "friend");
            AddParameter("ea", "invited");
        }
    }
}
