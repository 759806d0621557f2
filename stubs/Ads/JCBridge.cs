// Stand-in for the native ads bridge: prints each ad it would show. Ads are removed only by a purchase,
// which the billing stand-in never makes; tests may set isAdsRemovedVal themselves.
using System;

public static class JCBridge {
	public static int isAdsRemovedVal;
	public static event Action OnRemoveAds = delegate { };

	public static void LaunchRewardVideoAd () {
		GoogleMobileAdsHandler.ShowRewardVideo ();
	}

	public static void LaunchAdInterstitial () {
		if (isAdsRemovedVal == 0)
			Console.WriteLine ("Ads: interstitial shown");
	}
}
