/*
 * Maps the profile's gender to the "cd8" text "Unknown", "Male" or "Female".
 */
using ZennoNix.UserProfile;
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSGender : BaseGSDimension
    {
        protected GSGender(UPProfile.GenderType gender)
            : base()
        {
            // A gender value outside these three cases adds no parameter, so the set then has no
            // "cd8" entry at all.
            switch(gender)
            {
                case UPProfile.GenderType.Unknown:
                {
                    AddParameter("cd8", "Unknown");
                    break;
                }
                case UPProfile.GenderType.Male:
                {
                    AddParameter("cd8", "Male");
                    break;
                }
                case UPProfile.GenderType.Female:
                {
                    AddParameter("cd8", "Female");
                    break;
                }
            }
        }
        public GSGender()
            : this(UserProfileManager.GetInstance().GetProfile().Profile.Gender)
        {
        }
    }
}
