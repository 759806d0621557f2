/*
 * Checks the level map scene. Winning a level saves progress, animates the map and loads the next
 * level. Winning level 50 starts a loop counter, and selection scrolls, blocks locked levels and
 * opens unlocked ones. Wins use one fixed input: hold the pedal 60 s, release and wait.
 */
using UnityEngine;
using Xunit;

public class MapTests : Harness {
	/// <summary>
	/// This is the horizontal position of the map's camera holder, used both for the win animation
	/// and for selection scrolling.
	/// </summary>
	static float CamX () {
		return LevelProgressionHandler.instance.camHolder.position.x;
	}

	[Fact]
	public void NextSavesProgressAnimatesTheMapAndLoadsTheNextLevel () {
		Play ("wait 4", "click Start", "wait 4", "touch down", "wait 60", "touch up", "wait 10");
		foreach (string key in new[] { "currentLevel", "SelectedLevel", "DisplayLevel" })
			Assert.Equal (2, PlayerPrefs.GetInt (key));
		Assert.Equal (1, PlayerPrefs.GetInt ("isLevelComplete"));
		Assert.Equal (3, PlayerPrefs.GetInt ("starsOfLevel1"));
		Assert.Contains ("Scene loaded: LevelProgression", Run ("click Next", "wait 1"));
		Assert.True (LevelProgressionHandler.instance.levelChanged);
		Assert.Equal (0f, CamX ());
		string map = Run ("wait 4.65", "show");
		// Splitting on the phrase gives one more piece than there are occurrences, so 4 pieces
		// means the star sound played three times.
		Assert.Equal (3, map.Split ("Play Star Sound").Length - 1);
		Assert.Contains ("\nstamp\n", map);
		Assert.Contains ("map LP_Pointer 1: locationPic(locationLevelNumber) completeStamp star1 star2 star3\nmap LP_Pointer 2: locationPic(locationLevelNumber) unLockImg\nmap LP_Pointer 3: locationPic(locationLevelNumber) lockImg\n", map);
		Assert.Equal (3f, CamX (), 2);
		string next = Run ("wait 1", "show");
		Assert.Contains ("Scene loaded: Level2", next);
		Assert.Contains ("text StartUI/LevelNum: LEVEL : 2", next);
		// A second launch on the same prefs file must resume straight into Level2.
		using (Relaunch again = new Relaunch ())
			Assert.Contains ("Scene loaded: Level2", again.Run (prefsFile, "wait 1"));
	}

	[Fact]
	public void WinningLevel50SavesTheLoopAndNumbersGoOnAt51 () {
		// These prefs make the game start at level 50. Winning it should show 51 next and set
		// loopCount to 1.
		System.IO.File.WriteAllText (prefsFile, "home=1\nDisplayLevel=50\ncurrentLevel=50\nSelectedLevel=50\n");
		string log = Play ("wait 4", "click Start", "wait 4", "touch down", "wait 60", "touch up", "wait 10", "click Next", "wait 10", "show");
		Assert.Contains ("text StartUI/LevelNum: LEVEL : 51", log);
		Assert.Contains ("GameAnalytics: Start Level_51 Start", log);
		Assert.Equal (1, PlayerPrefs.GetInt ("loopCount"));
		// Winning level 50 again from the selection map must not count a second loop.
		Run ("click LevelSelection", "wait 2", "tap 50", "wait 4", "click Start", "wait 4", "touch down", "wait 60", "touch up", "wait 10", "click Next", "wait 3");
		Assert.Equal (1, PlayerPrefs.GetInt ("loopCount"));
		Assert.Contains ("text StartUI/LevelNum: LEVEL : 51", Run ("click Back", "wait 4", "show"));
	}

	[Fact]
	public void SelectionScrollsWithinTheEdgesOpensLevelsAndGoesBack () {
		PlayerPrefs.SetInt ("currentLevel", 3);
		PlayerPrefs.SetInt ("SelectedLevel", 3);
		string map = Run ("wait 4", "click LevelSelection", "wait 2", "show");
		Assert.Contains ("map Back\nmap TouchpadHorizontal\n", map);
		// A leftward drag moves the camera right, here at least 5 units. A huge drag stops near
		// the far edge of about 142.5, and dragging back stops near 0.
		Run ("drag -100", "wait 1");
		Assert.InRange (CamX (), 5f, 142.5f);
		Run ("drag -5000", "wait 5");
		Assert.InRange (CamX (), 140f, 142.51f);
		Run ("drag 5000", "wait 8");
		Assert.InRange (CamX (), 0f, 0.5f);
		// Level 5 lies past currentLevel 3, so tapping it opens the locked dialog instead of
		// loading.
		Run ("tap 5");
		Assert.True (LevelProgressionHandler.instance.popLockedDialog.activeSelf);
		Run ("click OK");
		Assert.False (LevelProgressionHandler.instance.popLockedDialog.activeSelf);
		Assert.Contains ("Scene loaded: Level3", Run ("click Back", "wait 4"));
		// Going Back leaves playingFromLS at 0, while picking level 2 on the map sets it to 1.
		Assert.Equal (0, PlayerPrefs.GetInt ("playingFromLS"));
		Assert.Contains ("Scene loaded: Level2", Run ("click LevelSelection", "wait 2", "tap 2", "wait 1"));
		Assert.Equal (1, PlayerPrefs.GetInt ("playingFromLS"));
	}
}
