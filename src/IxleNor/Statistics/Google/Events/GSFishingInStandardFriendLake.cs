/*
 * Records fishing in a standard friend's lake with action "fishing_in_standard_friend", the given
 * name as the label and no value.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSFishingInStandardFriendLake : BaseGSEvent
    {
        public GSFishingInStandardFriendLake(string name)
            : base()
        {
			AddParameter("ec", "friend");
            AddParameter("ea", "fishing_in_standard_friend");
            AddParameter("el", name);
        }
    }
}
