/*
 * Shows the drift and flip tutorial overlays and drives the game clock while they are up. A finger
 * prompt freezes play with Time.timeScale 0, and holding the touchpad lets time run again. Start
 * decides from the saved level and loss count which of the two helps stays enabled. The showHelp,
 * helpRunning and driftHelpCount fields are shared across the methods to stop a help from starting
 * twice. Drift help runs from driftInstructions through delayDriftInstructions to endDriftHelp,
 * and then delayEndHelp restores time and calls resetHelpUI.
 */
using System.Collections;
using UnityEngine;

public class HelpHandler : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake, so if more than one HelpHandler exists, the last one to wake is the one other
	/// scripts reach.
	/// </summary>
	public static HelpHandler instance;
	[HideInInspector] public bool showHelp;

	/// <summary>
	/// When ticked, every PlayerPrefs key is wiped in Awake, including the DisplayLevel and
	/// lossCount values that Start reads just after.
	/// </summary>
	[Space]
	public bool deletePrefs;

	private bool isFirstDrift;
	/// <summary>
	/// Only driftInstructions increments this, and only while it is below 4, so drift help can
	/// start at most four times per scene load.
	/// </summary>
	private int driftHelpCount;
	/// <summary>
	/// True from the moment a finger prompt appears until endDriftHelp or endFlipInstructions runs.
	/// While it is true, each drift or flip instructions call hands the clock to the touchpad.
	/// </summary>
	private bool helpRunning;
	
	private Animator driftFingerAnim;
	private Animator flipFingerAnim;

	private void Awake()
	{
		instance = this;
		if(deletePrefs)
		{
			PlayerPrefs.DeleteAll();
		}
		driftHelpCount = 0;
	}

	private void Start()
	{
		isFirstDrift = PlayerPrefs.GetInt("firstDrift", 1) == 1 ? true : true;
		TweenController.instance.driftHelpEnabled = true;
		TweenController.instance.flipHelpEnabled = true;
		helpRunning = false;
		driftFingerAnim = UiManager.instance.driftHelpFinger.GetComponent<Animator>();
		flipFingerAnim = UiManager.instance.flipHelpFinger.GetComponent<Animator>();

		// Flip help survives only on level 2. Drift help survives on level 1, or on any level once
		// losses reach 3. For example, level 5 with 2 losses turns drift help off and disables
		// this component, while level 5 with 3 losses keeps both on.
		int level = PlayerPrefs.GetInt("DisplayLevel", 1);
		int losses = PlayerPrefs.GetInt("lossCount", 0);
		if(level != 2)
		{
			TweenController.instance.flipHelpEnabled = false;
		}
		if(level != 1 && losses < 3)
		{
			GetComponent<HelpHandler>().enabled = false;
			TweenController.instance.driftHelpEnabled = false;
		}
	}

	void OnEnable()
	{
		// The panel reset runs only once TweenController.instance exists, because it also
		// re-enables drift help there.
		if(TweenController.instance != null)
		{
			UiManager.instance.preDriftHelp.SetActive(false);
			UiManager.instance.inZoneHelp.SetActive(false);
			UiManager.instance.driftHelpFinger.SetActive(false);
			UiManager.instance.incompleteDriftHelp.SetActive(false);
			UiManager.instance.postDriftHelp.SetActive(false);
			showHelp = false;
			TweenController.instance.driftHelpEnabled = true;
			isFirstDrift = true;
		}
	}

	public void driftInstructions()
	{
		// The first call shows help at once. Calls two to four start it only when the touchpad is
		// not held, and they check again after a delay. While showHelp is true, no new start
		// happens until resetHelpUI clears it.
		if(!showHelp && driftHelpCount < 4)
		{
			if(driftHelpCount == 0)
			{
				print("Entered Here");
				StartCoroutine(delayDriftInstructions(false));
			}
			else if(!TweenController.instance.touchpad.Touching)
			{
				print("After First Drifts");
				StartCoroutine(delayDriftInstructions(true));
			}
			driftHelpCount++;	
		}
		// While a prompt is up, holding the touchpad runs time at normal speed and freezes the
		// finger animation. Letting go pauses the game and plays the animation again.
		if(helpRunning)
		{
			if(TweenController.instance.touchpad.Touching)
			{
				if(driftFingerAnim.enabled)
				{
					driftFingerAnim.enabled = false;
				}
				Time.timeScale = 1f;
			}
			else
			{
				if(!driftFingerAnim.enabled)
				{
					driftFingerAnim.enabled = true;
				}
				Time.timeScale = 0f;
			}
		}
	}

	private IEnumerator delayDriftInstructions(bool waitForTouch)
	{
		// Set before the wait so that calls made during the 0.6 s do not start a second coroutine.
		// WaitForSeconds counts scaled time, so the wait only runs out while timeScale is above
		// zero.
		showHelp = true;
		if(waitForTouch)
		{
			yield return new WaitForSeconds(0.6f);
		}
		if(!TweenController.instance.touchpad.Touching || !waitForTouch)
		{
			// If a prompt is already running, nothing is shown again. So a restart from
			// incompleteDriftHelp only swaps panels.
			if(!helpRunning)
			{
				helpRunning = true;
				isFirstDrift = false;
				PlayerPrefs.SetInt("firstDrift", 0);
				UiManager.instance.preDriftHelp.SetActive(false);
				UiManager.instance.inZoneHelp.SetActive(true);
				UiManager.instance.driftHelpFinger.SetActive(true);
				UiManager.instance.helpBG.SetActive(true);
				Time.timeScale = 0f;
				CamPathScript.instance.showHelpCam();
				print("Start Help");
				UiManager.instance.helpUI.SetActive(true);
			}
		}
	}

	/// <summary>
	/// This is a coroutine, so callers must start it with StartCoroutine. At quarter speed, the
	/// 0.25 s scaled wait lasts about 1 s of real time.
	/// </summary>
	public IEnumerator helpBeforeDriftZone()
	{
		if(driftHelpCount < 14)
		{
			if(!UiManager.instance.preDriftHelp.activeSelf)
			{
				UiManager.instance.helpUI.SetActive(true);
				UiManager.instance.preDriftHelp.SetActive(true);
				Time.timeScale = 0.25f;
				yield return new WaitForSeconds(0.25f);
				Time.timeScale = 1f;
				UiManager.instance.preDriftHelp.SetActive(false);
			}
		}
		else
		{
			endDriftHelp();
		}
	}

	public void incompleteDriftHelp()
	{
		StartCoroutine(delayDriftInstructions(false));
		UiManager.instance.incompleteDriftHelp.SetActive(true);
		UiManager.instance.inZoneHelp.SetActive(false);
		print("Incomplete Help Active : " + UiManager.instance.incompleteDriftHelp.activeSelf);
	}

	public void endDriftHelp()
	{
		// While the post-drift panel is showing, repeated calls do nothing until resetHelpUI hides
		// it.
		if(!UiManager.instance.postDriftHelp.activeSelf)
		{
			helpRunning = false;
			UiManager.instance.inZoneHelp.SetActive(false);
			UiManager.instance.incompleteDriftHelp.SetActive(false);
			UiManager.instance.driftHelpFinger.SetActive(false);
			// The quarter-speed clock stretches the 0.2 s wait in delayEndHelp to about 0.8 s of
			// real time.
			Time.timeScale = 0.25f;
			UiManager.instance.helpBG.SetActive(false);
			UiManager.instance.helpUI.SetActive(true);
			UiManager.instance.postDriftHelp.SetActive(true);
			StartCoroutine(delayEndHelp());
		}
	}

	private IEnumerator delayEndHelp()
	{
		yield return new WaitForSeconds(0.2f);
		print("End Help");
		TweenController.instance.driftHelpEnabled = false;
		CamPathScript.instance.helpEnabled = false;
		Time.timeScale = 1f;
		CamPathScript.instance.stopHelpCam();
		// A held touch gives 0.5 s more before the crash check.
		if(TweenController.instance.touchpad.Touching)
		{
			yield return new WaitForSeconds(0.5f);
		}
		print("Trick");
		// If the car has crashed, helpUI stays visible and no reset happens, so showHelp stays
		// true and drift help cannot start again.
		if(!TweenController.instance.playerCar.carBody.crashed)
		{
			UiManager.instance.helpUI.SetActive(false);
			resetHelpUI();
		}
	}

	private void resetHelpUI()
	{
		UiManager.instance.preDriftHelp.SetActive(false);
		UiManager.instance.inZoneHelp.SetActive(false);
		UiManager.instance.driftHelpFinger.SetActive(false);
		UiManager.instance.incompleteDriftHelp.SetActive(false);
		UiManager.instance.postDriftHelp.SetActive(false);
		// Clearing this lets driftInstructions start help again, as long as its count is still
		// below 4.
		showHelp = false;
		TweenController.instance.driftHelpEnabled = true;
		isFirstDrift = true;
		print("Help Reset");
	}

	public void flipInstructions()
	{
		// Unlike drift help, flip help has no counter or delay. The first call pauses the game at
		// once.
		if(!showHelp)
		{
			showHelp = true;
			UiManager.instance.helpBG.SetActive(true);
			UiManager.instance.flipHelpFinger.SetActive(true);
			helpRunning = true;
			Time.timeScale = 0f;
			UiManager.instance.helpUI.SetActive(true);
		}
		if(helpRunning)
		{
			if(TweenController.instance.touchpad.Touching)
			{
				if(flipFingerAnim.enabled)
				{
					flipFingerAnim.enabled = false;
				}
				Time.timeScale = 1f;
			}
			else
			{
				if(!flipFingerAnim.enabled)
				{
					flipFingerAnim.enabled = true;
				}
				Time.timeScale = 0f;
			}
		}
	}

	public void endFlipInstructions()
	{
		// The finger's active state marks a running flip prompt, so extra calls after the first do
		// nothing. Clearing flipHelpEnabled turns flip help off for the rest of the scene.
		if(UiManager.instance.flipHelpFinger.activeSelf)
		{
			helpRunning = false;
			UiManager.instance.helpBG.SetActive(false);
			UiManager.instance.flipHelpFinger.SetActive(false);
			Time.timeScale = 1f;
			UiManager.instance.helpUI.SetActive(false);
			TweenController.instance.flipHelpEnabled = false;
		}
	}
}
