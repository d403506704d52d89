/*
 * Sends the profile's ShinersBought count as "cd7", the same count that "cd6" tests against zero.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSShinersBought : BaseGSDimension
    {
        protected GSShinersBought(int shinersCount)
            : base()
        {
            AddParameter("cd7", shinersCount.ToString());
        }

        public GSShinersBought()
            : this(UserProfileManager.GetInstance().GetProfile().Profile.ShinersBought)
        {
        }
    }
}
