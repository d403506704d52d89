/*
 * Sends "cd6" as "1" when the profile's ShinersBought count is above zero, and "0" otherwise.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSPaidUser : BaseGSDimension
    {
        protected GSPaidUser(bool isPaidUser)
            : base()
        {
            AddParameter("cd6", isPaidUser ? "1" : "0");
        }

        public GSPaidUser()
            : this(UserProfileManager.GetInstance().GetProfile().Profile.ShinersBought > 0)
        {
        }
    }
}
