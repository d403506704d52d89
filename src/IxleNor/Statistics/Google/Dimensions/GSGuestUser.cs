/*
 * Sends "cd12" as "1" for a guest session and "0" otherwise, reading the flag from the session
 * manager.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSGuestUser : BaseGSDimension
    {
        protected GSGuestUser(bool isGuestUser)
            : base()
        {
            AddParameter("cd12", isGuestUser ? "1" : "0");
        }
        public GSGuestUser()
            : this(UserSessionManager.GetInstance().IsUserAGuest())
        {
        }
    }
}
