/*
 * Plays level 1 through the harness and crashes on purpose to check when the skip offer and
 * interstitials appear. It also checks how the no-ads purchase, restore and ads-removed state
 * change the buttons. Each test starts from a fresh launch, so counted losses and purchases begin
 * at zero.
 */
using UnityEngine;
using Xunit;

public class AdsTests : Harness {
	/// <summary>
	/// This input starts the level, waits 7 s and then holds the pedal. The assertions below rely
	/// on it ending in "Level_1 Crashed" on every run.
	/// </summary>
	static readonly string[] Crash = { "wait 4", "click Start", "wait 7", "touch down", "wait 8" };

	[Fact]
	public void SkipShowsFromTheFourthLossAndPlaysTheVideoOrAlerts () {
		for (int loss = 1; loss <= 3; loss++) {
			Assert.Contains ("Level_1 Crashed", Run (Crash));
			Assert.False (UiManager.instance.go_skipImage.activeSelf);
			Run ("click Retry");
		}
		// The crash commands are passed one by one with "show" at the end, so the game-over UI is
		// listed; on this fourth loss it includes Skip.
		Assert.Contains ("ui GameOverUI: CrashedImg CrashMsg CrashTip2 Retry Skip\n", Run (Crash[0], Crash[1], Crash[2], Crash[3], Crash[4], "show"));
		GoogleMobileAdsHandler.instance.rewardBasedVideo.loaded = false;
		// With no video loaded, Skip only raises an alert and currentLevel stays 0.
		Assert.Equal ("Alert: Video Unavailable. Please Check your Internet Connection \n", Run ("click Skip", "wait 1"));
		Assert.Equal (0, PlayerPrefs.GetInt ("currentLevel"));
		GoogleMobileAdsHandler.instance.rewardBasedVideo.loaded = true;
		string skip = Run ("click Skip", "wait 1");
		Assert.Contains ("Ads: reward video played and closed\n", skip);
		Assert.Contains ("Scene loaded: LevelProgression", skip);
		// A watched video skips level 1, so currentLevel and DisplayLevel both become 2 and the
		// map scene loads with levelChanged set.
		Assert.Equal (2, PlayerPrefs.GetInt ("currentLevel"));
		Assert.Equal (2, PlayerPrefs.GetInt ("DisplayLevel"));
		Assert.True (LevelProgressionHandler.instance.levelChanged);
	}

	[Fact]
	public void NoAdsStaysUnpaidRestoreFindsNothingAndRemovedAdsHideTheButton () {
		string start = Run ("wait 4", "click NoAds", "click Settings", "wait 1", "click Restore", "show");
		Assert.Contains ("Purchase: item 1 not bought (unpaid)\n", start);
		Assert.Contains ("Purchase: nothing to restore\n", start);
		Assert.Contains (" NoAds ", start);
		Assert.Contains ("Ads: interstitial shown", Run ("click Settings", Crash[1], Crash[2], Crash[3], Crash[4]));
		JCBridge.isAdsRemovedVal = 1;
		string removed = Run ("click Retry", "wait 1", "show");
		Assert.Contains ("Removed ADS  buttons deactived", removed);
		Assert.DoesNotContain ("NoAds", removed);
	}
}
