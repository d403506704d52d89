/*
 * Records a "common"/"launch" event that carries only the base fields.
 */
using IxleNor.Statistics.Google.Base;

namespace IxleNor.Statistics.Google.Events
{
    public class GSAppLaunch : BaseGSEvent
    {
        public GSAppLaunch()
            : base()
        {
			AddParameter("ec", "common");
            AddParameter("ea", "launch");
        }
    }
}
