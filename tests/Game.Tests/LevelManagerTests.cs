/*
 * Builds a one-object scene named Level12 and checks that LevelManager reads 12 from that name as
 * its playing level after one frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelManagerTests : Harness {
	int PlayingLevel () {
		SceneManager.AddToBuildList ("Level12", () => new GameObject ("LevelManager").AddComponent<LevelManager> ());
		SceneManager.LoadScene ("Level12");
		Engine.Frame ();
		return LevelManager.instance.playingLevelNum;
	}

	[Fact]
	public void LevelNumberComesFromTheSceneName () {
		Assert.Equal (12, PlayingLevel ());
	}
}
