/*
 * Derives four dimensions from the profile creation date: whole days since then (measured against
 * MainTimer.Now), whole weeks since then, the year, and the week of that year.
 */
using System;
using ZennoNix;
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSRegistrationDate : BaseGSDimension
    {
        protected GSRegistrationDate(DateTime profileCreateDate)
            : base()
        {
            int registrationInDays = (MainTimer.Now - profileCreateDate).Days;
            AddParameter("cd2", registrationInDays.ToString());
            // Weeks use integer division of the day count, so 13 days gives 1.
            int registrationInWeeks = (MainTimer.Now - profileCreateDate).Days / 7;
            AddParameter("cd3", registrationInWeeks.ToString());
            int registrationYear = profileCreateDate.Year;
            AddParameter("cd4", registrationYear.ToString());
            // Divides the day of the year by 7, rounding up. Days 1 to 7 give week 1, day 8 gives
            // week 2, and day 365 gives 53.
            int registrationWeek = (profileCreateDate.DayOfYear / 7) + ((profileCreateDate.DayOfYear % 7 == 0) ? 0 : 1);
            AddParameter("cd5", registrationWeek.ToString());
        }

        public GSRegistrationDate()
        : this(UserProfileManager.GetInstance().GetProfile().Profile.CreationDate)
        {
        }
    }
}
