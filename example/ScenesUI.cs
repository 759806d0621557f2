// Part of the example host: the Loader, GameUI and GameplayEssentials scenes as the Unity editor would have them stand.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static partial class Scenes {
	public static void Loader () {
		Kit.Add<LevelLoaderScript> ("LevelLoader");
	}

	public static void GameUI () {
		GameObject canvas = Kit.Obj ("Canvas");
		// All managers share the canvas object, whose direct children are what Runner's show
		// command prints as "ui" lines.
		UiManager ui = canvas.AddComponent<UiManager> ();
		canvas.AddComponent<ScoreManager> ();
		canvas.AddComponent<RankingManager> ();
		canvas.AddComponent<OpponentsNameScript> ();
		canvas.AddComponent<LevelManager> ();
		canvas.AddComponent<HelpHandler> ();
		// Only obj falls back to the canvas for a null parent; txt and btn pass their parent
		// straight to Kit, where null means the scene root.
		Func<string, Transform, GameObject> obj = (n, p) => Kit.Obj (n, p ?? canvas.transform);
		Func<string, Transform, string, Text> txt = (n, p, s) => { Text t = Kit.Add<Text> (n, p); t.text = s; return t; };
		Func<string, Transform, UnityAction, Button> btn = (n, p, a) => { Button b = Kit.Add<Button> (n, p); b.onClick.AddListener (a); return b; };
		Func<string, Transform, string, GameObject> label = (n, p, s) => txt (n, p, s).gameObject;

		// The assignment inside the parentheses stores the panel in the UiManager and keeps its
		// transform as the parent for the items below.
		Transform play = (ui.gameplayUI = obj ("GameplayUI", null)).transform;
		ui.score = txt ("Score", play, "0");
		Transform progress = obj ("Progress", play).transform;
		ui.fillBar = Kit.Add<Image> ("Fill", progress);
		ui.currentLevelNum = txt ("CurrentLevel", progress, "");
		ui.nextLevelNum = txt ("NextLevel", progress, "");
		RawImage timeBg = Kit.Add<RawImage> ("TimeBar", play);
		// The timer's fill image and text are children of the RawImage background, which is also
		// handed to the controller.
		TimeBarController time = Kit.Add<TimeBarController> ("TimeFill", timeBg.transform);
		time.timeBarBG = timeBg;
		time.timeBar = time.gameObject.AddComponent<Image> ();
		time.timerText = txt ("Timer", timeBg.transform, "");
		BoostController boost = Kit.Add<BoostController> ("Boost", play);
		boost.boostBG = boost.gameObject.AddComponent<RawImage> ();
		boost.bar = Kit.Add<Image> ("BoostBar", boost.transform);
		boost.nitroImg = Kit.Add<Image> ("Nitro", boost.transform);
		FeverMode rage = Kit.Add<FeverMode> ("RageMeter", play);
		rage.fillBar = rage.gameObject.AddComponent<Image> ();
		// These labels are Text objects, but the UiManager holds their GameObjects.
		ui.countDownReady = label ("Ready", play, "READY");
		ui.countDownGo = label ("Go", play, "GO!");
		ui.perfectText = label ("Perfect", play, "PERFECT");
		ui.nearMissText = label ("NearMiss", play, "NEAR MISS");
		ui.driftText = label ("Drift", play, "DRIFT");
		ui.flipText = label ("Flip", play, "FLIP");

		Transform start = (ui.startUI = obj ("StartUI", null)).transform;
		// Button names are what Runner's click command matches, e.g. "click Start".
		btn ("Start", start, ui.startButtonPressed);
		btn ("LevelSelection", start, ui.levelSelectionButtonPressed);
		ui.settingsButton = btn ("Settings", start, ui.settingsButtonClicked).gameObject.AddComponent<Image> ();
		// The settings image starts with the settingsOn sprite, the same instance stored in
		// settingsOn.
		ui.settingsButton.sprite = ui.settingsOn = new Sprite ("settingsOn");
		ui.settingsOff = new Sprite ("settingsOff");
		Transform panel = (ui.settingsPanel = obj ("SettingsPanel", start)).transform;
		ui.soundOnButton = obj ("SoundOn", btn ("Sound", panel, ui.soundSwitchButtonClicked).transform);
		ui.musicOnButton = obj ("MusicOn", btn ("Music", panel, ui.musicSwitchButtonClicked).transform);
		btn ("Restore", panel, ui.restoreClicked);
		btn ("CloseSettings", panel, ui.hideSettingsPanel);
		btn ("Help", start, ui.helpButtonClicked);
		Button noAds = btn ("NoAds", start, ui.noAdsButtonClicked);
		// NoAds carries two listeners, the UiManager handler and the AdsRemover request, and a
		// click runs both.
		noAds.onClick.AddListener (noAds.gameObject.AddComponent<AdsRemover> ().RemoveAdReq);
		ui.LevelNumText = txt ("LevelNum", start, "");

		ui.touchPad = Kit.Add<TouchpadController> ("Touchpad", canvas.transform);
		ui.pedal = obj ("Pedal", null);
		ui.pointingFinger = obj ("PointingFinger", null);

		Transform help = (ui.helpUI = obj ("HelpUI", null)).transform;
		ui.helpBG = obj ("HelpBG", help);
		ui.driftHelpFinger = Kit.Add<Animator> ("DriftHelpFinger", help).gameObject;
		ui.flipHelpFinger = Kit.Add<Animator> ("FlipHelpFinger", help).gameObject;
		ui.inZoneHelp = obj ("InZoneHelp", help);
		ui.preDriftHelp = obj ("PreDriftHelp", help);
		ui.incompleteDriftHelp = obj ("IncompleteDriftHelp", help);
		ui.postDriftHelp = obj ("PostDriftHelp", help);

		// LevelCompleteUI and GameOverUI each have a Retry and a Skip button, so click by name
		// reaches whichever enabled one is found first.
		ui.levelCompleteUI = Kit.Add<RawImage> ("LevelCompleteUI", canvas.transform);
		Transform done = ui.levelCompleteUI.transform;
		ui.WinImage = obj ("WinImage", done);
		ui.firstRank = obj ("FirstRank", done);
		ui.secondRank = obj ("SecondRank", done);
		ui.thirdRank = obj ("ThirdRank", done);
		ui.LooseImage = obj ("LoseImage", done);
		ui.LooseText = label ("LoseText", done, "YOU LOSE");
		RankPalleteScript board = Kit.Add<RankPalleteScript> ("RankPallete", done);
		ui.RankPallete = board.gameObject;
		// There are four rows, one per racer: the player and the level scene's three rivals.
		board.racerRankPallete = new RankPalleteScript.PlayerTime[4];
		for (int i = 0; i < 4; i++) {
			Transform row = obj ("Row" + (i + 1), board.transform).transform;
			board.racerRankPallete[i] = new RankPalleteScript.PlayerTime { playerName = txt ("Name", row, ""), playerTime = txt ("Time", row, "") };
		}
		ui.tapToContinue = obj ("TapToContinue", done);
		ui.coinsEarned = txt ("CoinsEarned", obj ("Coins", done).transform, "0");
		ui.NextImage = btn ("Next", done, ui.levelCompleteContinue).gameObject;
		ui.RetryImage = btn ("Retry", done, ui.gameOverRestart).gameObject;
		ui.ls_skipImage = btn ("Skip", done, ui.skipLevelClicked).gameObject;

		ui.gameOverUI = Kit.Add<RawImage> ("GameOverUI", canvas.transform);
		Transform over = ui.gameOverUI.transform;
		ui.crashedImg = Kit.Add<Image> ("CrashedImg", over).gameObject;
		ui.crashMsg = Kit.Add<Image> ("CrashMsg", over).gameObject;
		ui.crashTip2 = obj ("CrashTip2", over);
		Button retry = btn ("Retry", over, ui.gameOverRestart);
		ui.go_skipImage = btn ("Skip", over, ui.skipLevelClicked).gameObject;
		// _buttons gathers the five result buttons, taking the Button component from each stored
		// GameObject and the game-over Retry directly.
		ui._buttons = new[] { ui.NextImage.GetComponent<Button> (), ui.RetryImage.GetComponent<Button> (), ui.ls_skipImage.GetComponent<Button> (), retry, ui.go_skipImage.GetComponent<Button> () };

		ui.splashScreen = obj ("Splash", null);
		// The win particle prefab gets an inactive holder of its own.
		ui.winParticle_Prefab = Kit.Add<ParticleSystem> ("WinParticles", Kit.PrefabHolder (), new Vector3 (0f, 0f, 5f)).gameObject;
		ui.winAnimationClips = new[] { new AnimationClip ("Win_Dance"), new AnimationClip ("Win_Cheer") };
		ui.looseAnimationClips = new[] { new AnimationClip ("Lose_Sad") };
	}

	public static void GameplayEssentials () {
		// The helper makes one AudioClip per name, keeping the given order.
		Func<string[], AudioClip[]> clips = n => Array.ConvertAll (n, s => new AudioClip (s));
		SoundManager sound = Kit.Add<SoundManager> ("SoundManager");
		sound.musics = clips (new[] { "Bg1", "DriveBG", "FinishBGM" });
		sound.sounds = clips (new[] { "Fx_Accelerate", "Fx_Brake", "Fx_CoinCollect", "Fx_Crash", "Fx_CrashThud", "Fx_LevelCompleteFlash", "Fx_Perfect", "Fx_UiFlash", "Fx_Stamp", "Fx_Stamp2", "Fx_starLaunch", "Fx_starShot" });
		sound.commonButtonSound = new AudioClip ("Fx_Button");
	}
}
