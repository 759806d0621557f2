/*
 * Plays the level 1 race through the harness commands and checks each gameplay feature frame by
 * frame. The features covered are launch, countdown, pedal, rivals and rank cards, traps, crash
 * and retry, win and lose screens, coins, rage mode, sound, cameras and moving props. RaceHarness
 * gives shorthand access to the game's singletons and a Watch loop that steps 0.02 s waits and
 * inspects state after each one. WinRace plays the winning race once as a class fixture, keeping
 * its score changes, end positions, log and saved prefs so several tests read one finished race.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Car = TweenController.TweenCar;

// Races played through the example's commands, watched frame by frame.
public abstract class RaceHarness : Harness {
	// The README's winning input up to the pedal held from 8 s (finish at ~45 s).
	protected static readonly string[] Drive = { "wait 4", "click Start", "wait 4", "touch down" };
	/// <summary>
	/// These are expression-bodied, so each use reads the singleton again rather than holding an
	/// earlier instance.
	/// </summary>
	protected static UiManager Ui => UiManager.instance;
	protected static TweenController Race => TweenController.instance;
	protected static Car Player => Race.playerCar;
	/// <summary>
	/// Yields the rivals first, then the player. J4 expects the four rank cards together to sort to
	/// "1234".
	/// </summary>
	protected static IEnumerable<Car> Cars => Race.oppCars.Append<Car> (Player);
	/// <summary>
	/// A mark is the output length so far; Since(mark) then returns only what was printed after it.
	/// </summary>
	protected int Mark => output.ToString ().Length;

	// Runs frames for the given seconds (or until done holds), calling look after each.
	protected void Watch (float seconds, Action look = null, Func<bool> done = null) {
		// The frame count is seconds divided by FrameTime, rounded; if FrameTime is 0.02, 16 s
		// gives 800 frames. done is checked before each frame, so once it holds no further frame
		// is stepped.
		for (int i = (int)Math.Round (seconds / Engine.FrameTime); i > 0 && !(done?.Invoke () ?? false); i--) {
			Play ("wait 0.02");
			look?.Invoke ();
		}
	}
}

// The winning race, played once for the tests that read its end.
public class WinRace : RaceHarness {
	/// <summary>
	/// These are snapshots taken once the winning race is over, read by J7, J10 and J16.
	/// </summary>
	public readonly string Log, Prefs, Camera;
	/// <summary>
	/// Holds each distinct score text in the order seen, starting from "0"; J10 expects "0" through
	/// "15", one step per coin.
	/// </summary>
	public readonly List<string> Scores = new List<string> { "0" };
	public readonly bool AtEndPoints, Particles;

	public WinRace () {
		Play (Drive);
		// Appends the score text only when it differs from the last one recorded, over 60 s with
		// the pedal held.
		Watch (60, () => { if (Ui.score.text != Scores.Last ()) Scores.Add (Ui.score.text); });
		Play ("touch up", "wait 10");
		Transform[] ends = Object.FindObjectOfType<FinishPointScript> ().endPoints;
		// A car's rank card names its place, so place n must finish within 1.5 units of end point
		// n-1.
		AtEndPoints = Cars.All (c => Vector3.Distance (c.car.transform.position, ends[int.Parse (c.rankCard.text) - 1].position) < 1.5f);
		Camera = CamPathScript.instance.mainCamTransform.parent.name;
		Particles = Ui.winParticles.gameObject.activeSelf;
		Log = Play ("show");
		// The prefs are kept as raw file text so tests can look for key=value lines and write them
		// back.
		Prefs = File.ReadAllText (prefsFile);
	}
}

/// <summary>
/// The fixture is built once for the class, while each test still runs its own fresh launch through
/// the harness constructor.
/// </summary>
public class RaceTests : RaceHarness, IClassFixture<WinRace> {
	readonly WinRace win;

	public RaceTests (WinRace win) {
		this.win = win;
	}

	/// <summary>
	/// Each line must appear somewhere in the log, in any order.
	/// </summary>
	static void Has (string log, params string[] lines) {
		foreach (string line in lines)
			Assert.Contains (line, log);
	}

	[Fact]
	public void J1_LaunchLoadsLevel1WithUiMusicAndStartEvent () {
		Play ("wait 0.5");
		// Half a second in, the splash is up and the pedal is still hidden.
		Assert.True (Ui.splashScreen.activeSelf && !Ui.pedal.activeSelf);
		Has (Play ("wait 3.5"), "Scene loaded: Level1", "Scene loaded: GameplayEssentials", "Scene loaded: GameUI", "Audio Play: Bg1", "GameAnalytics: Start Level_1 Start");
		Assert.False (Ui.splashScreen.activeSelf);
		Assert.True (Ui.pedal.activeSelf && Ui.touchPad.gameObject.activeSelf);
	}

	[Fact]
	public void J2_StartButtonBurnsOutCountsDownAndStartsTheRace () {
		Play ("wait 4");
		int mark = Mark;
		Play ("click Start", "wait 0.02");
		Assert.True (Ui.gameplayUI.activeSelf && Ui.countDownGo.activeInHierarchy);
		// One frame after Start the countdown is showing but the race flag is still false, and
		// every car is within 1 unit of its start point with burnout particles and a wheel tween.
		Assert.False (Ui.startUI.activeSelf || Race.race);
		foreach (Car c in Cars) {
			Assert.True (Vector3.Distance (c.car.transform.position, c.startPoint) < 1);
			Assert.True (c.carBody.rearLeft_driftParticles.gameObject.activeSelf && c.carBody.wheel_RearLeft.GetComponent<iTween> ());
		}
		Play ("wait 3");
		Assert.True (Race.race && !Ui.countDownGo.activeSelf);
		Assert.Contains ("Audio Play: DriveBG", Since (mark));
	}

	[Fact]
	public void J3_PedalDrivesTheCarAndReleaseStopsIt () {
		Play ("wait 4", "click Start", "wait 4");
		float cam = CamPathScript.instance.transform.position.z;
		int mark = Mark;
		Play ("touch down", "wait 1");
		// One second of pedal moves the player 3–5 % along its path and moves the camera forward
		// by more than 20.
		Assert.InRange (Player.pathPercentage, 0.03f, 0.05f);
		Assert.True (Ui.fillBar.fillAmount > 0.03f && CamPathScript.instance.transform.position.z > cam + 20);
		Play ("touch up", "wait 1");
		float stopped = Player.pathPercentage;
		Play ("wait 1");
		// After release the car stops within a second, then holds its path position to 5 decimals.
		Assert.Equal (stopped, Player.pathPercentage, 5);
		Assert.Matches ("Fx_Accelerate(.|\n)*Fx_Brake", Since (mark));
	}

	[Fact]
	public void J4_RivalsDriveStopAtTrapsAndRankCardsFollowThePasses () {
		Play (Drive);
		string ranks = "";
		var stopped = new HashSet<Car> ();
		bool resumed = false, paced = false;
		Watch (16, () => {
			// The rank cards must always be a permutation of 1–4. The player's card is appended
			// only when it changes, so "4321" means the player passed one rival at a time from
			// last to first.
			Assert.Equal ("1234", string.Concat (Cars.Select (c => c.rankCard.text).OrderBy (t => t)));
			if (!ranks.EndsWith (Player.rankCard.text))
				ranks += Player.rankCard.text;
			foreach (TweenController.OppCar o in Race.oppCars) {
				// A rival counts as stopped at a trap when it halts within 15 units of any trap;
				// resumed needs that same rival to move again later.
				if (!o.carPos.isRunning && Object.FindObjectsOfType<TrapStatus> ().Any (t => Vector3.Distance (t.transform.position, o.car.transform.position) < 15))
					stopped.Add (o);
				resumed |= o.carPos.isRunning && stopped.Contains (o);
				// paced becomes true once any rival's speed differs from its initial speed by more
				// than 0.1.
				paced |= Math.Abs (o.carSpeed - o.carInitialSpeed) > 0.1f;
			}
		});
		Assert.Equal ("4321", ranks);
		Assert.True (resumed && paced);
		Assert.All (Race.oppCars, o => Assert.True (o.pathPercentage > 0.2f));
	}

	[Fact]
	public void J5_TrapLightsAndPartsCycleAndCrossingsPopPerfectOrNearMiss () {
		Play (Drive);
		TrapStatus[] status = Object.FindObjectsOfType<TrapStatus> ();
		TrapTweenScript[] parts = Object.FindObjectsOfType<TrapTweenScript> ();
		var start = parts.ToDictionary (p => p, p => Pose (p.transform));
		var far = parts.ToDictionary (p => p, p => 0f);
		var lights = new Dictionary<string, string> ();
		bool perfect = false, near = false;
		int mark = Mark;
		// popped starts at -9 so the check on the perfect text passes before any pop has happened.
		float t = 0, popped = -9;
		Watch (17, () => {
			t += Engine.FrameTime;
			string said = Since (mark);
			mark = Mark;
			// Only a perfect sound without a near miss in the same frame restarts the 1.75 s
			// window.
			if (said.Contains ("Fx_Perfect") && !said.Contains ("NearMiss!"))
				popped = t;
			// "Perfect" stays up for 1.75 s after its latest pop, also when two pops come close.
			Assert.True (Ui.perfectText.activeSelf || t - popped > 1.7f);
			foreach (MeshRenderer m in Object.FindObjectsOfType<MeshRenderer> ().Where (m => m.name == "WarningLight")) {
				Color c = m.sharedMaterial.color;
				// Light colour is classed by channel: green below 0.1 is red, red below 0.1 is
				// green, anything else is yellow. Each trap's string gains one letter per frame.
				lights[m.transform.parent.name] = lights.GetValueOrDefault (m.transform.parent.name) + (c.g < 0.1f ? "R" : c.r < 0.1f ? "G" : "Y");
			}
			foreach (TrapTweenScript p in parts) {
				float d = Vector3.Distance (Pose (p.transform), start[p]);
				if (far[p] >= 0)
					far[p] = far[p] > 1 && d < 0.3f ? -1 : Math.Max (far[p], d);
			}
			perfect |= Ui.perfectText.activeSelf;
			near |= Ui.nearMissText.activeSelf;
		});
		foreach (string trap in new[] { "Trap1", "Trap3", "Trap23", "Trap26", "TrapPipe" })
			Assert.Equal ("GRY", string.Concat (lights[trap].Distinct ().OrderBy (t => t)));
		Assert.All (far.Values, f => Assert.Equal (-1, f));
		// Trap1 must be crossed cleanly for a perfect, while Trap23 must have given a near miss.
		Assert.Contains (status, t => t.GetComponent<Trap1_Script> () && t.trapCrossFlag && !t.nearMiss);
		Assert.Contains (status, t => t.GetComponent<Trap23_Script> () && t.nearMiss);
		Assert.True (perfect && near);
	}

	// Where a moving part stands: position, scale and facing in one vector.
	static Vector3 Pose (Transform t) => t.localPosition + 2 * t.localScale + 3 * (t.localRotation * Vector3.forward);

	[Fact]
	public void J6_CrashShowsDebrisAndGameOverRetryReloadsAndTheFourthLossOffersSkip () {
		for (int loss = 1; loss <= 4; loss++) {
			int mark = Mark;
			// Driving off at 3 s meets Trap1 shut.
			Play ("wait 0.5", "click Start", "wait 2.5", "touch down");
			// Watch stops on the first crashed frame, so the waits below are timed from the crash.
			Watch (5, done: () => Player.carBody.crashed);
			if (loss == 1) {
				Has (Since (mark), "Audio PlayOneShot: Fx_Crash", "Audio PlayOneShot: Fx_CrashThud", "GameAnalytics: Fail Level_1 Crashed");
				Assert.Contains (Object.FindObjectsOfType<Rigidbody> (), r => r.name == "CrashBoxes(Clone)");
				Assert.True (Ui.gameOverUI.gameObject.activeSelf);
				Assert.False (Ui.crashedImg.activeSelf);
				// Retry cannot be clicked at the moment of the crash. The crash image appears
				// after 0.8 s, and the message and tip appear after 1.5 s more.
				Assert.Contains ("(not clickable: Retry)", Play ("click Retry"));
				Play ("wait 0.8");
				Assert.True (Ui.crashedImg.activeSelf && !Ui.crashMsg.activeSelf);
				Play ("wait 1.5");
				Assert.True (Ui.crashMsg.activeSelf && Ui.crashTip2.activeSelf);
			}
			Play ("wait 5");
			// Every loss shows an interstitial, but only the fourth shows the skip image.
			Assert.Contains ("Ads: interstitial shown", Since (mark));
			Assert.Equal (loss == 4, Ui.go_skipImage.activeSelf);
			mark = Mark;
			Play ("click Retry", "wait 0.1");
			Assert.Contains ("Scene loaded: Level1", Since (mark));
			Assert.True (Ui.startUI.activeSelf);
		}
	}

	[Fact]
	public void J7_WinningRaceEndsAtTheEndPointsWithThreeStarsTheBoardAndSavedResult () {
		Assert.Equal ("FinishCam", win.Camera);
		Assert.True (win.AtEndPoints && win.Particles);
		Has (win.Log, "Animation Play: Win_", "Stars : 3", "ui LevelCompleteUI: WinImage FirstRank RankPallete", "text Coins/CoinsEarned: 15", "GameAnalytics: Complete Level_1 Completed");
		Has (win.Prefs, "starsOfLevel1=3", "totalCoins=15");
		AssertBoard (win.Log, 1);
	}

	// The finish board: "You" in the player's place, distinct rival names in the others.
	static void AssertBoard (string log, int place) {
		// Takes the first printed name of each of rows 1 to 4; a row that is never printed gives
		// an empty string.
		string[] names = Enumerable.Range (1, 4).Select (i => Regex.Match (log, "text Row" + i + "/Name: (.*)").Groups[1].Value).ToArray ();
		Assert.Equal ("You", names[place - 1]);
		// Excluding "--" and empty names, four distinct values must remain, so every row is filled
		// and no rival repeats.
		Assert.Equal (4, names.Distinct ().Count (n => n != "--" && n != ""));
	}

	[Fact]
	public void J7_FourthPlaceShowsTheLoseScreen () {
		Play (Drive);
		// A 20 s stop at 42 s lets all three rivals pass (seeded run).
		string log = Play ("wait 34", "touch up", "wait 20", "touch down", "wait 25", "show");
		Assert.Contains ("GameAnalytics: Fail Level_1 Failed", log);
		Assert.Matches ("ui LevelCompleteUI: LoseImage LoseText RankPallete.* Retry\r?\n", log);
		AssertBoard (log, 4);
		// A lost race saves no stars for level 1.
		Assert.Equal (0, PlayerPrefs.GetInt ("starsOfLevel1"));
	}

	[Fact]
	public void J10_CoinsRaiseTheScoreAndTheTotalIsKeptForTheNextLaunch () {
		Assert.Equal (15, Regex.Matches (win.Log, "PlayOneShot: Fx_CoinCollect").Count);
		// The score must have gone 0, 1, …, 15 with no skipped or repeated step.
		Assert.Equal (Enumerable.Range (0, 16).Select (i => i.ToString ()), win.Scores);
		Assert.Contains ("totalCoins=15", win.Prefs);
		// Writing the win's prefs into this test's own file makes the next launch read
		// totalCoins=15.
		File.WriteAllText (prefsFile, win.Prefs);
		Play ("wait 1");
		Assert.Equal ("15", Ui.score.text);
	}

	[Fact]
	public void J11_StayingFirstFillsTheRageMeterThatBlastsTrapsThenDrainsAndEnds () {
		Play (Drive);
		int mark = Mark;
		UnityEngine.UI.Image meter = Object.FindObjectOfType<FeverMode> ().fillBar;
		Trap23_Script trap = Object.FindObjectOfType<Trap23_Script> ();
		float before = 0;
		bool raged = false, ended = false;
		Watch (22, () => {
			// before follows the meter until rage starts, then freezes, so it holds the fill just
			// before rage, which must be nearly full.
			before = raged ? before : meter.fillAmount;
			raged |= Player.carPos.inRageMode;
			// ended needs rage to have started and then stopped with the meter drained to 0.01 or
			// less.
			ended |= raged && !Player.carPos.inRageMode && meter.fillAmount <= 0.01f;
			Assert.False (Player.carBody.crashed);
		});
		Assert.InRange (before, 0.99f, 1);
		Assert.True (ended && !trap.gameObject.activeSelf);
		Assert.Contains ("Blast Trap", Since (mark));
	}

	[Fact]
	public void J15_OneSoundManagerPlaysEffectsByNameAndFadesMusicAcrossScenes () {
		Play ("wait 2");
		SoundManager sound = SoundManager.instance;
		float early = SoundManager.MusicVolume;
		Play ("wait 2");
		// Music fades in, so its volume at 4 s is higher than at 2 s.
		Assert.True (SoundManager.MusicVolume > early);
		int mark = Mark;
		SoundManager.PlaySfx ("Fx_Perfect");
		// An unknown clip name prints a message instead of playing anything.
		SoundManager.PlaySfx ("NoSuchClip");
		Has (Since (mark), "Audio PlayOneShot: Fx_Perfect", "No audio found, check the name correctly");
		Play ("click LevelSelection", "wait 4");
		Assert.Contains ("Scene loaded: LevelProgression", Since (mark));
		// After the scene change there is still exactly one SoundManager, the same object as
		// before, and music volume is 0.
		Assert.Same (sound, Object.FindObjectsOfType<SoundManager> ().Single ());
		Assert.Equal (0, SoundManager.MusicVolume);
	}

	[Fact]
	public void J16_CamerasOrbitFollowWidenOnThePedalAndTrackCrashAndFinish () {
		Play ("wait 26");
		Transform cam = CamPathScript.instance.mainCamTransform, rig = cam.parent;
		// Before the race the camera is offset from its rig and carries a single tween.
		Assert.True (cam.localPosition.magnitude > 0.3f);
		Assert.Single (cam.GetComponents<iTween> ());
		Play ("click Start", "wait 6", "touch down", "wait 1");
		Transform car = Player.car.transform;
		Camera view = cam.GetComponent<Camera> ();
		// With the pedal held the camera sits at the rig's origin 5 units behind the car, and the
		// view widens past 90 degrees.
		Assert.Equal (Vector3.zero, cam.localPosition);
		Assert.Equal (5, car.position.z - rig.position.z, 1);
		Assert.True (view.fieldOfView > 90);
		Play ("wait 0.5", "touch up", "wait 0.5");
		// After release the view narrows below 65, and the follow object trails the car by 8
		// units.
		Assert.True (view.fieldOfView < 65);
		Assert.Equal (8, car.position.z - Object.FindObjectOfType<CustomFollow> ().transform.position.z, 1);
		Play ("wait 2.5", "touch down", "wait 3");
		Assert.True (Player.carBody.crashed && rig.position.y < 6.8f);
		// After the crash the rig is lower than 6.8 and points at the car within a dot product of
		// 0.99.
		Assert.True (Vector3.Dot (rig.forward, (car.position - rig.position).normalized) > 0.99f);
		Assert.Equal ("FinishCam", win.Camera);
	}

	[Fact]
	public void J18_PropsFlyOffSnapTurnBobMoveAndTheTimeBarDrains () {
		Play ("wait 0.1");
		TweenTest flag = Object.FindObjectOfType<TweenTest> ();
		ObstacleScript hit = Object.FindObjectOfType<ObstacleScript> ();
		int obstacles = Object.FindObjectsOfType<ObstacleScript> ().Length;
		Assert.Contains ("Bobbing Behind", Play ("wait 3.9", "click Start", "wait 4", "touch down", "wait 0.3"));
		// 300–355 degrees is a tilt of 5–60 degrees the other way while the pedal is held; after
		// release it reads 5–60.
		Assert.InRange (NeckScript.instance.transform.localEulerAngles.x, 300, 355);
		Assert.Equal (flag.targetPos.position, flag.transform.position);
		var sides = new HashSet<float> ();
		float bar = 1, high = 0;
		int flying = 0;
		Watch (16.7f, () => {
			// The cutter's local z must only ever take the two values ±1.5, with nothing in
			// between.
			sides.Add (Object.FindObjectOfType<LeftCutterTrigger> ().transform.localPosition.z);
			// This counts the frames in which the obstacle has a Rigidbody; the count times the
			// frame time should come to about 5 s.
			flying += hit && hit.GetComponent<Rigidbody> () ? 1 : 0;
			high = hit ? Math.Max (high, hit.transform.position.y) : high;
			// The time bar must never rise between frames.
			Assert.True (TimeBarController.instance.timeBar.fillAmount <= bar);
			bar = TimeBarController.instance.timeBar.fillAmount;
		});
		Assert.Equal (new HashSet<float> { -1.5f, 1.5f }, sides);
		Assert.InRange (bar, 0, 0.5f);
		Assert.True (high > 2);
		Assert.Equal (5, flying * Engine.FrameTime, 1);
		// Two obstacles must be gone by the end of the watch.
		Assert.Equal (obstacles - 2, Object.FindObjectsOfType<ObstacleScript> ().Length);
		Vector3 cam = CamPathScript.instance.mainCamTransform.position;
		// Each rival's rank card must line up with the flat camera-to-card direction more closely
		// than its car does, by over 0.5.
		Func<Car, Transform, float> facing = (c, t) => Vector3.Dot (Vector3.Scale (c.rankCard.transform.position - cam, new Vector3 (1, 0, 1)).normalized, t.forward);
		Assert.All (Race.oppCars, o => Assert.True (facing (o, o.rankCard.transform) > facing (o, o.car.transform) + 0.5f));
		Assert.Contains ("Bobbing Ahead", Play ("touch up", "wait 0.3"));
		Assert.InRange (NeckScript.instance.transform.localEulerAngles.x, 5, 60);
	}
}
