/*
 * Puts the coin balance into a "cd10" bucket label. The public constructor reads the coin count
 * from the current profile, and the protected one takes it directly.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSCoinsRange : BaseGSDimension
    {
        protected GSCoinsRange(int coinsCount)
            : base()
        {
            string dimensionValue;
            // All comparisons are strict, so a boundary value falls into the lower bucket. 1000000
            // gives "300000 - 1000000" and 30 gives "0 - 30". Zero and negative counts also land
            // in "0 - 30".
            if (coinsCount > 1000000)
            {
                dimensionValue = "+1000000";
            }
            else if (coinsCount > 300000)
            {
                dimensionValue = "300000 - 1000000";
            }
            else if (coinsCount > 100000)
            {
                dimensionValue = "100000 - 300000";
            }
            else if (coinsCount > 30000)
            {
                dimensionValue = "30000 - 100000";
            }
            else if (coinsCount > 10000)
            {
                dimensionValue = "10000 - 30000";
            }
            else if (coinsCount > 3000)
            {
                dimensionValue = "3000 - 10000";
            }
            else if (coinsCount > 1000)
            {
                dimensionValue = "1000 - 3000";
            }
            else if (coinsCount > 300)
            {
                dimensionValue = "300 - 1000";
            }
            else if (coinsCount > 100)
            {
                dimensionValue = "100 - 300";
            }
            else if (coinsCount > 30)
            {
                dimensionValue = "30 - 100";
            }
            else
            {
                dimensionValue = "0 - 30";
            }
            AddParameter("cd10", dimensionValue);
        }

        public GSCoinsRange()
        : this(UserProfileManager.GetInstance().GetProfile().Profile.Coins)
        {
        }
    }
}
