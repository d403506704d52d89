/*
 * Sends a platform name in "cd11"; the public constructor always passes "Android".
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Dimensions
{
    public class GSPlatform : BaseGSDimension
	{
        protected GSPlatform(string platformName)
            : base()
        {
            AddParameter("cd11", platformName);
        }

        public GSPlatform()
            : this("Android")
        {
        }
	}
}
