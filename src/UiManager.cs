/*
 * Runs the race scene's screens. On load it shows a splash and a pedal intro. A ready/go countdown
 * then hands control to the race, while drift, flip, score and progress displays update during
 * play. Win, loss, crash and timeout screens play staged animations and end with an ad. The static
 * fields firstTime, lossCount and playerRank survive scene reloads, so the splash and the slow
 * music fade happen only on the first load, and repeated losses unlock a skip button. Update and
 * LateUpdate poll TweenController and ScoreManager every frame, so those static instances must
 * exist before they run. Results come in through showLevelCompleteUI, showGameOverUI and
 * timeOutUI, and their coroutines end in showAd, which re-enables the buttons that were disabled
 * during the animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UiManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; if a second instance wakes later, it overwrites this one.
	/// </summary>
	public static UiManager instance;

	public GameObject startUI;
	public GameObject gameplayUI;

	public TouchpadController touchPad;


	public RawImage levelCompleteUI;
	public RawImage gameOverUI;

	public GameObject splashScreen;

	[Space]
	public GameObject pointingFinger;
	public GameObject pedal;

	[Space]
	public GameObject tapToContinue;
	public GameObject WinImage;
	public GameObject firstRank;
	public GameObject secondRank;
	public GameObject thirdRank;
	public GameObject NextImage;
	public GameObject LooseImage;
	public GameObject LooseText;
	public GameObject RetryImage;
	public GameObject RankPallete;
	public Text coinsEarned;
	public GameObject ls_skipImage;
	/// <summary>
	/// Static, so it keeps counting losses and crashes across scene reloads. A win resets it to
	/// zero in showLevelCompleteUI.
	/// </summary>
	public static int lossCount;
	public GameObject go_skipImage;

	[Space]
	public GameObject crashedImg;
	public GameObject crashMsg;
	public GameObject crashTip2;

	[Space]
	public Sprite TimoutSprite;
	public Sprite TimoutInfoSprite;

	public Text currentLevelNum;
	public Text nextLevelNum;

	public Image fillBar;

	[Space]
	public Image settingsButton;
	public Sprite settingsOn;
	public Sprite settingsOff;
	public GameObject settingsPanel;
	public GameObject soundOnButton;
	public GameObject musicOnButton;
	public Text LevelNumText;

	[Space]
	public GameObject helpUI;
	public GameObject helpBG;
	public GameObject driftHelpFinger;
	public GameObject flipHelpFinger;
	public GameObject inZoneHelp;
	public GameObject preDriftHelp;
	public GameObject incompleteDriftHelp;
	public GameObject postDriftHelp;

	[Space]
	public GameObject perfectText;
	public GameObject nearMissText;
	float textOriginalX;

	[Space]
	public GameObject driftText;
	public GameObject flipText;
	/// <summary>
	/// Seconds the car has been airborne without crashing; flipText appears once this passes 0.5.
	/// </summary>
	float flipTimer;

	public Text score;

	public GameObject countDownReady;
	public GameObject countDownGo;

	/// <summary>
	/// Starts at 0.1 in Start and only decreases while startRace is true. Values above 0.75 select
	/// Ready and lower values select Go, so from 0.1 Update goes straight to the Go branch;
	/// reaching zero ends the countdown.
	/// </summary>
	float countDownTimer;

	/// <summary>
	/// Last coin total written to the score text, so the string is rebuilt only when ScoreManager's
	/// total changes.
	/// </summary>
	int localScore;

	[Space]
	public GameObject winParticle_Prefab;
	[HideInInspector]
	public Transform
		winParticles;

	[Space]
	public AnimationClip[] winAnimationClips;
	public AnimationClip[] looseAnimationClips;

	[HideInInspector]
	public bool
		startRace;

	/// <summary>
	/// The two countdown flags make each countdown coroutine act once, even though Update starts
	/// one every frame. The two fade flags switch on the per-frame alpha lerps in Update.
	/// </summary>
	bool
		countDownReadySet,
		countDownGoSet,
		crashFade,
		levelCompleteFade;

	/// <summary>
	/// False only until the first Start finishes. Because it is static, later loads of the scene
	/// skip the splash and use the 0.2 s music fade instead of the 1 s one.
	/// </summary>
	static bool firstTime;
	public Button[] _buttons;

	public static int playerRank;
	/// <summary>
	/// Compared with lossCount &gt; lossesToSkip, so with 3 the skip buttons first appear on the
	/// fourth loss.
	/// </summary>
	int lossesToSkip = 3;

	void Awake ()
	{
		instance = this;

		// The pedal, touchpad and finger start hidden; turnOnPedal reveals them in a timed order.
		touchPad.gameObject.SetActive (false);
		pointingFinger.SetActive (false);
		pedal.SetActive (false);

		if (!firstTime) {
			splashScreen.SetActive (true);
			StartCoroutine (turnOffSplashScreen ());
		} else {
			splashScreen.SetActive (false);
		}

		StartCoroutine (turnOnPedal ());
	}

	IEnumerator turnOffSplashScreen ()
	{
		yield return new WaitForSeconds (1);
		splashScreen.SetActive (false);
	}

	/// <summary>
	/// Gives TweenController the touchpad after 0.25 s. About 2.75 s after Awake it bounces the
	/// pedal up from 300 units lower, shows the touchpad 0.1 s later, and shows the pointing finger
	/// 0.5 s after that.
	/// </summary>
	IEnumerator turnOnPedal ()
	{
		yield return new WaitForSeconds (0.25f);
		TweenController.instance.touchpad = touchPad;

		yield return new WaitForSeconds (2.5f);

		iTween.MoveFrom (pedal, iTween.Hash ("y", pedal.transform.position.y - 300f, "time", 0.75f, "easetype", iTween.EaseType.easeOutBounce));
		pedal.SetActive (true);

		yield return new WaitForSeconds (0.1f);
		touchPad.gameObject.SetActive (true);

		yield return new WaitForSeconds (0.5f);
		pointingFinger.SetActive (true);
	}

	void Start ()
	{
		playerRank = 0;
		// Paired with the removal in OnDestroy, so a reloaded scene does not leave the static
		// event pointing at this destroyed component.
		GoogleMobileAdsHandler.OnRewardVideoClosed += OnRewardVideoClosed;
		countDownTimer = 0.1f;

		gameplayUI.SetActive (false);
		levelCompleteUI.gameObject.SetActive (false);
		gameOverUI.gameObject.SetActive (false);
		// Both overlays start fully transparent; Update raises their alpha once crashFade or
		// levelCompleteFade is set.
		gameOverUI.color = new Color (gameOverUI.color.r, gameOverUI.color.g, gameOverUI.color.b, 0f);
		levelCompleteUI.color = new Color (levelCompleteUI.color.r, levelCompleteUI.color.g, levelCompleteUI.color.b, 0f);
		RankPallete.SetActive (false);
		tapToContinue.SetActive (false);
		WinImage.SetActive (false);
		firstRank.SetActive (false);		
		secondRank.SetActive (false);		
		thirdRank.SetActive (false);
		NextImage.SetActive (false);
		LooseImage.SetActive (false);
		LooseText.SetActive (false);
		RetryImage.SetActive (false);
		ls_skipImage.SetActive (false);
		go_skipImage.SetActive (false);

		helpUI.SetActive (false);
		helpBG.SetActive (false);
		driftHelpFinger.SetActive (false);
		flipHelpFinger.SetActive (false);
		inZoneHelp.SetActive (false);
		preDriftHelp.SetActive (false);
		incompleteDriftHelp.SetActive (false);
		postDriftHelp.SetActive (false);


		startRace = false;

		countDownReady.SetActive (false);
		countDownGo.SetActive (false);


		perfectText.SetActive (false);
		nearMissText.SetActive (false);
		textOriginalX = perfectText.transform.localPosition.x;

		startUI.SetActive (true);
		settingsPanel.SetActive (false);


		score.text = "0";

		countDownReadySet = false;
		countDownGoSet = false;

		flipTimer = 0f;

		crashFade = false;
		levelCompleteFade = false;

		fillBar.fillAmount = 0f;

		// A single particle instance is created per scene load at the prefab's own position and
		// kept hidden.
		winParticles = Instantiate (winParticle_Prefab, winParticle_Prefab.transform.position, Quaternion.identity).transform;
		winParticles.gameObject.SetActive (false);

		if (SoundManager.instance != null) {
			SoundManager.instance.fadeInSound = false;
			SoundManager.instance.fadeOutSound = false;

			// On the first load the music volume starts at zero and fadeInSound is set after 1 s;
			// later loads set it after 0.2 s.
			if (!firstTime) {
				SoundManager.MusicVolume = 0f;
				StartCoroutine (fadeSound (1f));
			} else {
				StartCoroutine (fadeSound (0.2f));
			}

			// Bg1 is started only when the playing clip's name lacks "Bg1" or nothing is playing,
			// so a scene reload does not restart a track that is already running.
			if (SoundManager.instance.musicAudio.isPlaying) {
				if (!SoundManager.instance.musicAudio.clip.name.Contains ("Bg1")) {
					SoundManager.PlayMusic ("Bg1");
				}
			} else {
				SoundManager.PlayMusic ("Bg1");
			}

			print ("Started sound");
		} else {
			print ("No SoundManager!");
		}
	

		setSoundButton ();
		setMusicButton ();

		// The bar's end labels show the current level and the next one, e.g. 4 and 5.
		currentLevelNum.text = LevelManager.instance.playingLevelNum.ToString ();
		nextLevelNum.text = (LevelManager.instance.playingLevelNum + 1).ToString ();
		LevelNumText.text = "LEVEL : " + LevelManager.instance.playingLevelNum.ToString ();

		firstTime = true;
	}

	IEnumerator fadeSound (float delay)
	{
		yield return new WaitForSeconds (delay);
		SoundManager.instance.fadeInSound = true;
	}

	void Update ()
	{
		//countdown
		if (countDownTimer > 0f) {
			// The countdown stays frozen until delayRaceStart sets startRace.
			if (startRace) {
				countDownTimer -= Time.deltaTime;
			}

			// Update starts a coroutine here every frame. Each coroutine checks its own Set flag,
			// so every call after the first does nothing.
			if (countDownTimer > 0.75f) {
				StartCoroutine (setCountDownReady ());
			} else {
				countDownReady.SetActive (false);
				StartCoroutine (setCountDownGo ());
			}
		} else {
			// Runs on the first frame where the timer is spent and Go is showing. Hiding Go here
			// stops the branch from repeating, and the race flag starts the car.
			if (countDownGo.activeSelf) {
				countDownReady.SetActive (false);
				countDownGo.SetActive (false);
				CamPathScript.instance.resetToNormalCam ();
				TweenController.instance.race = true;
			}
		}

		//checking drift
		if (TweenController.instance.playerCar.carPos.IsInDriftZone) {

			// The drift prompt stays hidden while the help UI is open, so the two never overlap.
			if (!helpUI.activeSelf) {
				if (!driftText.activeSelf) {
					driftText.SetActive (true);
				}
			} else {
				if (driftText.activeSelf) {
					driftText.SetActive (false);
				}
			}

		} else {
			if (driftText.activeSelf) {
				driftText.SetActive (false);
			}
		}

		//checking flip
		if (TweenController.instance.playerCar.carPos.carInAir && !TweenController.instance.playerCar.carBody.crashed) {
			// Only continuous airtime counts. Landing or crashing sends control to the else
			// branch, which zeroes the timer, so a 0.3 s hop never shows the flip text.
			flipTimer += Time.deltaTime;
			if (flipTimer > 0.5f) {
				if (!flipText.activeSelf) {
					flipText.SetActive (true);
				}
			}
		} else {
			flipTimer = 0f;
			if (flipText.activeSelf) {
				flipText.SetActive (false);
			}
		}

		//Setting scores
		if (ScoreManager.instance.totalCoins != localScore) {
			localScore = ScoreManager.instance.totalCoins;
			score.text = ScoreManager.instance.totalCoins.ToString ();		
		}

		//crash screen fade
		if (crashFade) {
			// Each frame the lerp closes a 0.5 × unscaledDeltaTime share of the remaining gap,
			// about 0.8% at 60 fps. Alpha therefore approaches 1 (or 0.25 below) without ever
			// landing exactly on it. Unscaled time keeps the fade moving even when timeScale is 0.
			gameOverUI.color = Color.Lerp (gameOverUI.color, new Color (gameOverUI.color.r, gameOverUI.color.g, gameOverUI.color.b, 1f), 0.5f * Time.unscaledDeltaTime);
		}
		if (levelCompleteFade) {
			levelCompleteUI.color = Color.Lerp (levelCompleteUI.color, new Color (levelCompleteUI.color.r, levelCompleteUI.color.g, levelCompleteUI.color.b, 0.25f), 0.5f * Time.unscaledDeltaTime);
		}
	}

	/// <summary>
	/// LateUpdate reads the car's path position after every Update of the frame has run.
	/// </summary>
	void LateUpdate ()
	{
		// position
		if (TweenController.instance.race) {
			// Progress is relative to the finish point, e.g. pathPercentage 0.3 over
			// finishPercentage 0.6 gives a half-filled bar. Image clamps fillAmount to 0..1.
			fillBar.fillAmount = TweenController.instance.playerCar.pathPercentage / TweenController.instance.finishPercentage;
		}
	}

	/// <summary>
	/// The punch tween is started while the object is still inactive, and the object is shown 0.1 s
	/// later.
	/// </summary>
	IEnumerator setCountDownReady ()
	{
		if (!countDownReadySet) {
			countDownReadySet = true;

			iTween.PunchScale (countDownReady, Vector3.one * 2f, 0.25f);

			yield return new WaitForSeconds (0.1f);
			countDownReady.SetActive (true);
		}
	}

	IEnumerator setCountDownGo ()
	{
		if (!countDownGoSet) {
			countDownGoSet = true;

			iTween.PunchScale (countDownGo, Vector3.one * 3f, 0.25f);

			yield return new WaitForSeconds (0.1f);
			countDownGo.SetActive (true);
		}
	}

	public void startButtonPressed ()
	{
		// The check on startUI makes a second press of the start button do nothing.
		if (startUI.activeSelf) {
			startUI.SetActive (false);

			TweenController.instance.startEffect ();
			StartCoroutine (delayRaceStart ());
			SoundManager.PlayBgAudio ("DriveBG");
		}
	}

	IEnumerator delayRaceStart ()
	{
		// Waits 2 s only while the rear-left drift particles are still inactive, then starts the
		// countdown and shows the gameplay UI.
		if (!TweenController.instance.playerCar.carBody.rearLeft_driftParticles.gameObject.activeSelf) {
			yield return new WaitForSeconds (2f);
		}

		startRace = true;
		gameplayUI.SetActive (true);
	}

	public void levelSelectionButtonPressed ()
	{
		print ("LevelSelectionButton!");
		// Stores the selection flag and the current level number in PlayerPrefs before the level
		// progression scene loads.
		PlayerPrefs.SetInt ("levelSelection", 1);
		PlayerPrefs.SetInt ("lastPlayedLevel", LevelManager.instance.levelNum);
		SceneManager.LoadScene ("LevelProgression");
	}

	public void finishPointReached ()
	{
		SoundManager.instance.fadeOutSound = false;
		// Zeroes the music volume and sets fadeInSound before FinishBGM starts, the same pattern
		// Start uses for the first-load fade.
		SoundManager.MusicVolume = 0f;
		SoundManager.PlaySfx ("Fx_LevelCompleteFlash", 1f);
		SoundManager.StopMusic ("Bg1");
		SoundManager.instance.fadeInSound = true;
		SoundManager.PlayMusic ("FinishBGM");
		gameplayUI.SetActive (false);
		touchPad.gameObject.SetActive (false);
	}


	public void levelCompleteContinue ()
	{
		startUI.SetActive (false);
		gameplayUI.SetActive (false);
		touchPad.gameObject.SetActive (false);

		// Time scale persists across scene loads, so it is reset before LevelManager moves on.
		Time.timeScale = 1f;
	
		LevelManager.instance.advanceToNextLevel ();
	}

	public void gameOverRestart ()
	{
		print ("Restart Called");
		// The camera path and TweenController are disabled before the active scene reloads by
		// build index, with time scale reset to 1.
		CamPathScript.instance.enabled = false;
		TweenController.instance.enabled = false;
		Time.timeScale = 1f;
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}

	public void showLevelCompleteUI (bool win, int starsEarned)
	{
		PlayerPrefs.SetInt ("lossCount", 0);
		// Rank is 1 for any win and 0 for a loss, whatever the star count.
		playerRank = win ? 1 : 0;

		print ("win " + win.ToString () + " playerRank" + playerRank);
		coinsEarned.text = ScoreManager.instance.totalCoins.ToString ();
		// The coins panel starts hidden here and slides in later in delayRankDisplay.
		coinsEarned.transform.parent.gameObject.SetActive (false);

		startUI.SetActive (false);
		levelCompleteUI.gameObject.SetActive (true);

		if (win) {
			WinImage.SetActive (false);
			iTween.MoveFrom (WinImage, iTween.Hash ("x", WinImage.transform.localPosition.x - 300f, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
			WinImage.SetActive (true);
			lossCount = 0;
			// Three stars shows firstRank, two shows secondRank and one shows thirdRank; any other
			// count shows no rank.
			switch (starsEarned) {
			case 1:				
				thirdRank.SetActive (true);
				break;
			case 2:
				secondRank.SetActive (true);
				break;
			case 3:
				firstRank.SetActive (true);
				break;
			default:
				break;
			}
			LooseImage.SetActive (false);
			LooseText.SetActive (false);
			NextImage.SetActive (true);
			RetryImage.SetActive (false);
			ls_skipImage.SetActive (false);
			// Keeps the best stars per level under "starsOfLevel" + CurrentLevel. A missing key
			// reads as 0, so a first clear always writes. An equal count also writes and marks
			// starsIncreased, e.g. 2 earned against 2 stored.
			if (starsEarned >= PlayerPrefs.GetInt ("starsOfLevel" + LevelManager.instance.CurrentLevel)) {
				PlayerPrefs.SetInt ("starsOfLevel" + LevelManager.instance.CurrentLevel,starsEarned);
				//here if record stars incresed. to show Lproggn.. pointer shld infront of levels.
				LP_PointerScript.starsIncreased = true;
			} else {
				LP_PointerScript.starsIncreased = false;
			}
			LevelManager.instance.levelComplete ();

			string levelWin = "Level_" + LevelManager.instance.playingLevelNum + " Completed";

			GameAnalytics.NewProgressionEvent (GAProgressionStatus.Complete, levelWin);


		} else {
			// Losses count here and in showGameOverUI; once lossCount exceeds lossesToSkip the
			// skip image shows.
			lossCount++;

			string levelFail = "Level_" + LevelManager.instance.playingLevelNum + " Failed";

			GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, levelFail);

			WinImage.SetActive (false);
			firstRank.SetActive (false);
			secondRank.SetActive (false);
			thirdRank.SetActive (false);
			LooseImage.SetActive (false);
			iTween.MoveFrom (LooseImage, iTween.Hash ("x",LooseImage.transform.localPosition.x-300f, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
			LooseImage.SetActive (true);
			LooseText.SetActive (true);
			NextImage.SetActive (false);
			RetryImage.SetActive (true);
			if (lossCount > lossesToSkip) {
				ls_skipImage.SetActive (true);
			}
		}

		StartCoroutine (delayRankDisplay ());
	}

	public void skipLevelClicked ()
	{		
		// The rewarded video launches only when the handler reports it is loaded; otherwise an
		// alert asks the player to check the connection.
		if(GoogleMobileAdsHandler.instance.rewardBasedVideo!=null &&	GoogleMobileAdsHandler.instance.rewardBasedVideo.IsLoaded ()){
			JCBridge.LaunchRewardVideoAd ();
		} else {	
			PurchaseManager.instance.ActiveAlert (true,"Video Unavailable. Please Check your Internet Connection ");
		}
	}

	/// <summary>
	/// Any rewarded-video close fired by GoogleMobileAdsHandler marks the level complete and
	/// advances, which is how the skip button finishes a level.
	/// </summary>
	void OnRewardVideoClosed ()
	{
		LevelManager.instance.levelComplete ();
		levelCompleteContinue ();
	}

	/// <summary>
	/// Timeline: buttons are disabled at once, then the rank panel and tap prompt slide in at 1 s,
	/// coins at 2 s, the overlay fade starts at 2.5 s, and showAd re-enables the buttons at 2.75 s.
	/// Each tween names playUiFlashSound as its onstart callback.
	/// </summary>
	IEnumerator delayRankDisplay ()
	{
		foreach (Button item in _buttons) {
			item.enabled = false;

		}
		yield return new WaitForSeconds (1f);
		iTween.MoveFrom (RankPallete, iTween.Hash ("y", RankPallete.transform.localPosition.y - 300f, "time", 1.25f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic, "onstart", "playUiFlashSound"));
		RankPallete.SetActive (true);

		iTween.MoveFrom (tapToContinue, iTween.Hash ("x", tapToContinue.transform.localPosition.x + 300f, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic, "onstart", "playUiFlashSound"));
		tapToContinue.SetActive (true);
	

		yield return new WaitForSeconds (1f);
		iTween.MoveFrom (coinsEarned.transform.parent.gameObject, iTween.Hash ("x", coinsEarned.transform.parent.localPosition.x - 300f, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic, "onstart", "playUiFlashSound"));
		coinsEarned.transform.parent.gameObject.SetActive (true);

		yield return new WaitForSeconds (0.5f);

		levelCompleteFade = true;

		StartCoroutine (showAd ());
	}

	/// <summary>
	/// Not called directly in this class; iTween looks it up by name from the onstart parameter.
	/// </summary>
	void playUiFlashSound ()
	{
		SoundManager.PlaySfx ("Fx_UiFlash", 1f);
	}

	/// <summary>
	/// Reuses the crash screen with the timeout sprites. Unlike showGameOverUI, it neither counts a
	/// loss nor disables the buttons before showAd runs.
	/// </summary>
	public void timeOutUI ()
	{
		startUI.SetActive (false);
		gameplayUI.SetActive (false);
		levelCompleteUI.gameObject.SetActive (false);

		crashedImg.GetComponent<Image> ().sprite = TimoutSprite;
		crashMsg.GetComponent<Image> ().sprite = TimoutInfoSprite;

		crashTip2.SetActive (false);
		crashMsg.SetActive (false);
		crashedImg.SetActive (false);

		gameOverUI.gameObject.SetActive (true);

		StartCoroutine (delayCrashScreenFade ());
	}

	public void showGameOverUI (int postOrPreDrift)
	{
		// The buttons stay disabled until showAd re-enables them at the end of
		// delayCrashScreenFade.
		foreach (Button item in _buttons) {
			item.enabled = false;
		}
		lossCount++;
		startUI.SetActive (false);
		gameplayUI.SetActive (false);
		touchPad.gameObject.SetActive (false);
		helpUI.SetActive (false);
		levelCompleteUI.gameObject.SetActive (false);


		string levelCrash = "Level_" + LevelManager.instance.playingLevelNum + " Crashed";
		GameAnalytics.NewProgressionEvent (GAProgressionStatus.Fail, levelCrash);

		crashMsg.SetActive (false);
		crashedImg.SetActive (false);
		crashTip2.SetActive (false);


		gameOverUI.gameObject.SetActive (true);

		StartCoroutine (delayCrashScreenFade ());

		if (lossCount > lossesToSkip) {

			go_skipImage.SetActive (true);
		}
	}

	/// <summary>
	/// Shows the interstitial 0.25 s after the results finish, then re-enables the buttons disabled
	/// by the results screens.
	/// </summary>
	IEnumerator showAd ()
	{
		yield return new WaitForSeconds (0.25f);
		JCBridge.LaunchAdInterstitial ();
		foreach (Button item in _buttons) {
			item.enabled = true;
		}
		print ("Ads");
	}

	/// <summary>
	/// Timeline from the call: the crash image shrinks in from 1.75× at 0.5 s, the message widens
	/// from zero at 1.5 s, and the tip at 1.75 s. The overlay fade and a timeScale of 1 follow at 3
	/// s, and the ad at 3.25 s.
	/// </summary>
	IEnumerator delayCrashScreenFade ()
	{
		yield return new WaitForSeconds (0.5f);

		iTween.ScaleFrom (crashedImg, iTween.Hash ("scale", new Vector3 (crashedImg.transform.localScale.x * 1.75f, crashedImg.transform.localScale.y * 1.75f, crashedImg.transform.localScale.z), "time", 1, "easetype", iTween.EaseType.easeOutElastic));

		crashedImg.SetActive (true);

		yield return new WaitForSeconds (1f);
		iTween.ScaleFrom (crashMsg, iTween.Hash ("scale", new Vector3 (0f, crashMsg.transform.localScale.y, crashMsg.transform.localScale.z), "time", 1));
		crashMsg.SetActive (true);

		yield return new WaitForSeconds (0.25f);
		iTween.ScaleFrom (crashTip2, iTween.Hash ("scale", new Vector3 (0f, crashTip2.transform.localScale.y, crashTip2.transform.localScale.z), "time", 1));
		crashTip2.SetActive (true);

		yield return new WaitForSeconds (1.25f);

		crashFade = true;
		Time.timeScale = 1f;

		StartCoroutine (showAd ());
	}

	public void noAdsButtonClicked ()
	{
		print ("No Ads Button Clicked!");
	}

	public void settingsButtonClicked ()
	{
		print ("SettingsButton!");
		SoundManager.instance.ButtonSound ();
		StartCoroutine (settingsSwitch ());
	}
	public void restoreClicked ()
	{
		SoundManager.instance.ButtonSound ();
		PurchaseManager.instance.RestorePurchases ();
	}

	IEnumerator settingsSwitch ()
	{
		// Opening slides the panel in from 100 units to the left with an elastic ease.
		if (!settingsPanel.activeSelf) {
			iTween.MoveFrom (settingsPanel, iTween.Hash ("x",settingsPanel.transform.localPosition.x-100f, "time", 1, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
			settingsPanel.SetActive (true);
			settingsButton.sprite = settingsOff;
		} else {
			// Closing runs only when no iTween component is on the panel, i.e. no tween is
			// running, so a click during the opening animation is ignored.
			if (settingsPanel.GetComponent<iTween> () == null) {
				Vector3 orgPos = settingsPanel.transform.localPosition;
				iTween.MoveTo (settingsPanel, iTween.Hash ("x",settingsPanel.transform.localPosition.x-100f, "time",0.6f, "islocal", true, "easetype", iTween.EaseType.easeOutCirc));
				settingsButton.sprite = settingsOn;


				// The panel is hidden after 0.5 s, before the 0.6 s slide ends. Its saved position
				// is then restored so the next opening starts from the same place.
				yield return new WaitForSeconds (0.5f);

				settingsPanel.SetActive (false);
				settingsPanel.transform.localPosition = orgPos;
			}
		}
	}

	public void hideSettingsPanel ()
	{
		settingsPanel.SetActive (false);
	}

	public void soundSwitchButtonClicked ()
	{
		SoundManager.instance.ToggleSound ();
		setSoundButton ();
	}

	void setSoundButton ()
	{
		// The on button is visible only while SoundManager reports sound as on.
		if (SoundManager.IsSoundOff ()) {
			soundOnButton.SetActive (false);
		} else {
			soundOnButton.SetActive (true);
		}
	}

	public void musicSwitchButtonClicked ()
	{
		SoundManager.instance.ButtonSound ();
		SoundManager.instance.ToggleMusic ();
		setMusicButton ();
	}

	void setMusicButton ()
	{
		// The on button is visible only while SoundManager reports music as on.
		if (SoundManager.IsMusicOff ()) {
			musicOnButton.SetActive (false);
		} else {
			musicOnButton.SetActive (true);
		}
	}

	public void helpButtonClicked ()
	{
		SoundManager.instance.ButtonSound ();
		print ("Help Clicked!");
	}

	/// <summary>
	/// Handles to the pending hide coroutines, so a new pop cancels the old timer instead of
	/// letting it hide the fresh text early.
	/// </summary>
	Coroutine perfectRoutine, nearMissRoutine;

	public void popPerfect ()
	{
		if (perfectRoutine != null)
			StopCoroutine (perfectRoutine);
		perfectText.SetActive (false);
		// Resetting scale first makes ScaleFrom always start from 2× the base size, not from a
		// scale left mid-animation by an earlier pop.
		perfectText.transform.localScale = Vector3.one;

		iTween.ScaleFrom (perfectText, iTween.Hash ("x",perfectText.transform.localScale.x * 2f,"y", perfectText.transform.localScale.y * 2f, "time",0.6f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));

		SoundManager.PlaySfx ("Fx_Perfect", 0.75f);
		perfectText.SetActive (true);

		perfectRoutine = StartCoroutine (deactivatePerfectText (perfectText));
	}

	public void popNearMiss ()
	{
		if (nearMissRoutine != null)
			StopCoroutine (nearMissRoutine);
		nearMissText.transform.localScale = Vector3.one;

		iTween.ScaleFrom (nearMissText, iTween.Hash ("x",nearMissText.transform.localScale.x * 2f,"y", nearMissText.transform.localScale.y * 2f, "time",0.6f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));


		SoundManager.PlaySfx ("Fx_Perfect", 0.75f);
		nearMissText.SetActive (true);

		nearMissRoutine = StartCoroutine (deactivateNearMissText (nearMissText));
	}

	/// <summary>
	/// Shakes the text by 10 degrees on z and starts the camera blast 0.25 s after the pop. It
	/// hides the text 1.5 s later and stops any tweens still on it.
	/// </summary>
	IEnumerator deactivatePerfectText (GameObject nearOrPerfect)
	{
		yield return new WaitForSeconds (0.25f);

		iTween.ShakeRotation (nearOrPerfect, iTween.Hash ("z", 10, "space", Space.World, "time", 0.25f, "delay", 0f));


		StartCoroutine (CamPathScript.instance.perfectDriftBlast ());

		yield return new WaitForSeconds (1.5f);
		nearOrPerfect.SetActive (false);
		iTween.Stop (nearOrPerfect);
	}

	/// <summary>
	/// Same timing as deactivatePerfectText, run as a separate coroutine so each text has its own
	/// handle to cancel.
	/// </summary>
	IEnumerator deactivateNearMissText (GameObject nearOrPerfect)
	{
		yield return new WaitForSeconds (0.25f);

		iTween.ShakeRotation (nearOrPerfect, iTween.Hash ("z", 10, "space", Space.World, "time", 0.25f, "delay", 0f));

		StartCoroutine (CamPathScript.instance.perfectDriftBlast ());

		yield return new WaitForSeconds (1.5f);
		nearOrPerfect.SetActive (false);
		iTween.Stop (nearOrPerfect);
	}

	void OnDestroy ()
	{
		GoogleMobileAdsHandler.OnRewardVideoClosed -= OnRewardVideoClosed;
	}
}
