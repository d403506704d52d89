/*
 * Sends the current profile's level as the "cd1" dimension, as plain decimal text.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSCurrentUserLevel : BaseGSDimension
    {
        protected GSCurrentUserLevel(int level)
            : base()
        {
            AddParameter("cd1", level.ToString());
        }

        public GSCurrentUserLevel()
            : this(UserProfileManager.GetInstance().GetProfile().Profile.Level)
        {
        }
    }
}
