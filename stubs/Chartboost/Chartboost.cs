// Stands in for the Chartboost ad SDK: no ad ever loads, so asking for an interstitial reports the failure at once.
using System;

namespace ChartboostSDK
{
	public enum CBLocation { Default, Startup, LevelComplete }

	public enum CBImpressionError { Internal, NoAdFound, InternetUnavailable }

	public static class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;

		public static void showInterstitial(CBLocation location)
		{
			Console.WriteLine("[chartboost] interstitial at " + location + ": no ad found");
			if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
		}
	}
}
