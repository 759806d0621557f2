// Stand-in for the Google Mobile Ads handler: holds a reward video that is loaded until a test unloads it.
using System;

public class GoogleMobileAdsHandler {
	public static GoogleMobileAdsHandler instance = new GoogleMobileAdsHandler ();
	public static event Action OnRewardVideoClosed = delegate { };

	public RewardBasedVideoAd rewardBasedVideo = new RewardBasedVideoAd ();

	public class RewardBasedVideoAd {
		public bool loaded = true;

		public bool IsLoaded () {
			return loaded;
		}
	}

	// Plays the loaded reward video and closes it at once, as a player watching it to the end.
	internal static void ShowRewardVideo () {
		Console.WriteLine ("Ads: reward video played and closed");
		OnRewardVideoClosed ();
	}
}
