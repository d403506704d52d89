
/*
 * Wraps a cross-promotion reward event and reads the reward amount, app name and icon URL from the
 * raw parameters. AreEventParametersCorrect is a static check that logs an error and returns false
 * at the first missing field.
 */
namespace ZennoNix.UserProfile
{
	public class UPCrossPromotionRewardGivenEvent : UPEvent
	{
		private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger (typeof(UPCrossPromotionRewardGivenEvent));

		public UPCrossPromotionRewardGivenEvent(JSONModel.JMEvent eventRaw) : base(eventRaw)
		{
			// Casting a nullable that has no value throws, so running AreEventParametersCorrect
			// first catches that case.
			ShinersReward = (int)eventRaw.@params.shinersReward;
			AppName = eventRaw.@params.appName;
			AppIconUrl = eventRaw.@params.appIconUrl;
		}


		public static bool AreEventParametersCorrect(JSONModel.JMEvent eventRaw)
		{
			if (!eventRaw.@params.shinersReward.HasValue)
			{
				LOG.Error("shinersReward must be set");
				return false;
			}
			if (eventRaw.@params.appName == null)
			{
				LOG.Error("appName must be set");
				return false;
			}
			if (eventRaw.@params.appIconUrl == null)
			{
				LOG.Error("appIconUrl must be set");
				return false;
			}

			return true;
		}
		
		public int ShinersReward {get; private set;}
		public string AppName {get; private set;}
		public string AppIconUrl {get; private set;}
		
		public override string ToString ()
		{
			// Unlike the other events, this does not include base.ToString().
			return string.Format ("{0} : {1}", AppName, ShinersReward);
		}
	}
}
