/*
 * Records fishing in a friend's lake under category "friend", with the given name as the label and
 * no value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFishingInFriendLake : BaseGSEvent
    {
        public GSFishingInFriendLake(string name)
            : base()
        {
			AddParameter("ec", "friend");
            AddParameter("ea", "fishing");
            AddParameter("el", name);
        }
    }
}
