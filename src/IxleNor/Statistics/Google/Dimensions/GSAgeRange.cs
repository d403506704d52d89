/*
 * Computes the "cd9" age-bracket dimension. Guests get "Undefined". For other users the code
 * prefers an age computed from a set birthday, and otherwise falls back to the lower bound of the
 * profile's age-range choice. The resulting age is then mapped to a bracket label.
 */
using ZennoNix.UserProfile;
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSAgeRange : BaseGSDimension
    {
        public GSAgeRange() : base()
        {
            string dimensionValue = "Undefined";
            if (!UserSessionManager.GetInstance().IsUserAGuest())
            {
                UPProfile profile = UserProfileManager.GetInstance().GetProfile().Profile;
                // -1 means no usable age has been found yet.
                int userAge = -1;
                if (profile.IsBirthdaySet)
                {
                    int calculatedUserAge = DateTimeHelper.GetAge(profile.Birthday);
                    // Both bounds are exclusive, so a birthday giving age 13 or 100 is ignored and
                    // the age-range fallback is used instead.
                    if ((calculatedUserAge > 13) && (calculatedUserAge < 100))
                    {
                        userAge = calculatedUserAge;
                    }
                }
                if (userAge == -1)
                {
                    // An AgeRange value that matches none of these cases leaves userAge at -1, so
                    // the label stays "Undefined".
                    switch (profile.AgeRange)
                    {
                        case UPProfile.AgeRangeType.From_13_to_17:
                        {
                            userAge = 13;
                            break;
                        }
                        case UPProfile.AgeRangeType.From_18_to_20:
                        {
                            userAge = 18;
                            break;
                        }
                        case UPProfile.AgeRangeType.From_21:
                        {
                            userAge = 21;
                            break;
                        }
                    }
                }
                if (userAge != -1)
                {
                    // The tests run from the highest bound down, so each label includes its lower
                    // bound. Age 45 gives "45-55" and 44 gives "35-45". The fallbacks 13, 18 and
                    // 21 give "13-18", "18-21" and "21-25".
                    if (userAge >= 65)
                    {
                        dimensionValue = "65-100";
                    }
                    else if (userAge >= 55)
                    {
                        dimensionValue = "55-65";
                    }
                    else if (userAge >= 45)
                    {
                        dimensionValue = "45-55";
                    }
                    else if (userAge >= 35)
                    {
                        dimensionValue = "35-45";
                    }
                    else if (userAge >= 25)
                    {
                        dimensionValue = "25-35";
                    }
                    else if (userAge >= 21)
                    {
                        dimensionValue = "21-25";
                    }
                    else if (userAge >= 18)
                    {
                        dimensionValue = "18-21";
                    }
                    else if (userAge >= 13)
                    {
                       dimensionValue = "13-18";
                    }
                }
            }
            AddParameter("cd9", dimensionValue);
        }
    }
}
