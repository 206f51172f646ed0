// Stand-in for the Chartboost SDK (ChartboostSDK.Chartboost, CBLocation): an ad network with nothing to show; an interstitial show answers at once through didFailToLoadInterstitial; more-apps is never cached.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public static CBLocation locationFromName(string name)
		{
			return name == Default.name ? Default : new CBLocation(name);
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost
	{
		/// <summary>
		/// Of these events, only didFailToLoadInterstitial is ever raised here. The SDK also raises
		/// the others, when an ad pauses the game, is shown, is clicked or is closed.
		/// </summary>
		public static event Action<bool> onPause;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static bool hasMoreApps(CBLocation location)
		{
			return false;
		}

		public static void cacheMoreApps(CBLocation location)
		{
		}

		public static void showMoreApps(CBLocation location)
		{
		}

		public static void showInterstitial(CBLocation location)
		{
			if (didFailToLoadInterstitial != null)
				didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
		}

		public static bool isImpressionVisible()
		{
			return false;
		}
	}
}
