/*
 * Checks that the settings panel's sound and music toggles work and carry over to a second launch.
 * It also checks that level 3's drift zones change time scale and colour, that crossing a trap in
 * yellow scores a near miss, and that Trap3's lights cycle. Frames are stepped with 0.02 s waits
 * and state is sampled after each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsDriftZonesAndTrapTests : Harness {
	[Fact]
	public void SettingsSlideMuteEffectsPauseMusicAndComeBackOnTheNextLaunch () {
		Assert.Contains ("Audio Play: Bg1", Run ("wait 4", "click Settings"));
		GameObject panel = UiManager.instance.settingsPanel;
		Assert.True (panel.activeSelf && panel.GetComponent<iTween> () != null);
		Run ("wait 1", "click Sound");
		Assert.True (SoundManager.instance.soundFx.mute);
		string music = Run ("click Music");
		// Music pauses the background track, and with effects already muted the click plays no
		// sound effect.
		Assert.Contains ("Audio Pause: Bg1", music);
		Assert.DoesNotContain ("PlayOneShot", music);
		Run ("click Settings", "wait 0.6");
		Assert.False (panel.activeSelf);
		// The relaunch reads the same prefs, so both stay off: no music starts, no effect plays
		// and both On buttons stay hidden.
		using (Relaunch next = new Relaunch ()) {
			string second = next.Run (prefsFile, "wait 4", "click Settings", "wait 1");
			Assert.DoesNotContain ("Audio Play: Bg1", second);
			Assert.DoesNotContain ("PlayOneShot", second);
			Assert.True (SoundManager.IsSoundOff () && SoundManager.IsMusicOff ());
			Assert.False (UiManager.instance.soundOnButton.activeSelf || UiManager.instance.musicOnButton.activeSelf);
		}
	}

	[Fact]
	public void DriftZonesShowTextRecolourAndTimeSpeedsUpThenSlowsOnce () {
		PlayerPrefs.SetInt ("DisplayLevel", 3);
		Play ("wait 4", "click Start", "wait 4", "touch down");
		CarPositionStatus car = TweenController.instance.playerCar.carPos;
		List<float> enter = new List<float> (), exit = new List<float> (), between = new List<float> ();
		bool text = false;
		int slowDowns = 0;
		float last = 1f, least = 1f;
		// The drift events record the time scale on entering and leaving; both exits must see 1.
		car.OnEnteringDriftZone += zone => enter.Add (Time.timeScale);
		car.OnExitingDriftZone += () => exit.Add (Time.timeScale);
		for (int i = 0; i < 2000; i++) {
			Play ("wait 0.02");
			text |= car.IsInDriftZone && UiManager.instance.driftText.activeSelf;
			// Between the first and second exit the time scale must peak at 1.4–1.5.
			if (exit.Count == 1)
				between.Add (Time.timeScale);
			// After the second exit, a slow-down is counted on each frame the scale drops below 1
			// right after being 1. Exactly one is expected, bottoming at 0.35–0.45 and back to 1
			// by the end.
			if (exit.Count == 2 && Time.timeScale < 1f && last == 1f)
				slowDowns++;
			last = Time.timeScale;
			least = Math.Min (least, last);
		}
		Assert.Equal (2, enter.Count);
		Assert.Equal (new[] { 1f, 1f }, exit);
		Assert.True (text);
		Assert.InRange (between.Max (), 1.4f, 1.5f);
		Assert.Equal (1, slowDowns);
		Assert.InRange (least, 0.35f, 0.45f);
		Assert.Equal (1f, last);
		// Each zone passed must have taken its post-drift colour.
		foreach (DriftAreaTrigger zone in UnityEngine.Object.FindObjectsOfType<DriftAreaTrigger> ())
			Assert.Equal (zone.post_DriftMat.color, zone.GetComponent<MeshRenderer> ().material.color);
	}

	[Fact]
	public void CrossingATrapInYellowIsANearMissNotPerfect () {
		Assert.Contains ("NearMiss!", Play ("wait 4", "click Start", "wait 5.75", "touch down", "wait 3"));
		Assert.True (UiManager.instance.nearMissText.activeSelf);
		Assert.False (UiManager.instance.perfectText.activeSelf);
	}

	[Fact]
	public void Trap3LightsGoRedYellowGreenInTurn () {
		Play ("wait 2");
		Trap3_Script trap = UnityEngine.Object.FindObjectOfType<Trap3_Script> ();
		string seen = "";
		for (int i = 0; i < 700; i++) {
			Play ("wait 0.02");
			Color c = trap.warningLightMeshes[0].material.color;
			// Colours are compared with the status materials, and anything not red or green counts
			// as yellow. Only changes are appended, so 700 frames must read red, yellow, green,
			// yellow, red.
			string light = c == trap.statusRef.redMat.color ? "R" : c == trap.statusRef.greenMat.color ? "G" : "Y";
			if (!seen.EndsWith (light))
				seen += light;
		}
		Assert.Equal ("RYGYR", seen);
	}
}
