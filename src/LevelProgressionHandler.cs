/*
 * Runs the level-map scene. Awake reads progress from PlayerPrefs, numbers every marker, sets its
 * lock and completed flags and places the camera. Start then either plays the completion animation
 * and flies the camera into the current level before loading it, or, in selection mode, lets the
 * player pan with the touch pad and pick a level. Markers read shared settings through the static
 * instance, so Awake must run before their Start. The isLevelComplete and levelSelection keys are
 * cleared as soon as they are read, so each applies to a single visit of this scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelProgressionHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; markers reach the handler through this.
    /// </summary>
    public static LevelProgressionHandler instance;

    public Transform camHolder;
    public Transform mainCamTransform;
    [Space]
    public Transform[] mapParts;

    [Space]
    [HideInInspector]
    public int pointerNumber;
    /// <summary>
    /// The index before pointerNumber. It wraps to the last entry of LP_Pointers when pointerNumber
    /// is 0.
    /// </summary>
    private int previousPointerNum;


    public bool levelChanged;
    [Space]
    public LP_PointerScript[] LP_Pointers;
    public LP_PointerScript[] extra_LP_Pointers;
    /// <summary>
    /// LP_Pointers followed by extra_LP_Pointers; entry i is level i + 1 everywhere in this class.
    /// </summary>
    private List<LP_PointerScript> allPointers;
    [Space]
    public Sprite unlockedLevelPic;
    public Sprite lockedLevelPic;

    [Space]
    public GameObject splashScreen;

    public TouchpadHorizontal touchPad;
    public GameObject backButton;

    public GameObject popLockedDialog;

    /// <summary>
    /// Static, so it survives scene reloads; the splash shows only on the first load of the scene
    /// while the app runs.
    /// </summary>
    private static bool firstTime;
    int currentLevelNumber;
    int displayLevelNumber;
    public bool deletePrefs;

    private int camFocusPointer;

    public bool selectableLevels;

    // Use this for initialization


    void Awake()
    {
        instance = this;

        // Wipes all saved progress before any of it is read below.
        if (deletePrefs)
        {
            PlayerPrefs.DeleteAll();
        }
        allPointers = new List<LP_PointerScript>();
        for (int i = 0; i < LP_Pointers.Length; i++)
        {

            allPointers.Add(LP_Pointers[i]);
        }



        for (int i = 0; i < extra_LP_Pointers.Length; i++)
        {

            allPointers.Add(extra_LP_Pointers[i]);
        }

        print("Current : " + PlayerPrefs.GetInt("currentLevel"));

        currentLevelNumber =PlayerPrefs.GetInt("SelectedLevel", 1);
        print("SelectedLevel Num :" + currentLevelNumber);
        displayLevelNumber = PlayerPrefs.GetInt("DisplayLevel", 1);
		// One-shot flag: read, then reset to 0 so a later visit does not replay the completion
		// animation.
		levelChanged = PlayerPrefs.GetInt("isLevelComplete", 0) != 0;
		PlayerPrefs.SetInt("isLevelComplete", 0);
        selectableLevels = (PlayerPrefs.GetInt("levelSelection", 0) == 1);
        PlayerPrefs.SetInt("levelSelection", 0);
        // Marker index of the selected level, e.g. SelectedLevel 7 gives index 6.
        pointerNumber = currentLevelNumber - 1;
        if (selectableLevels)
        {
            // In selection mode the pointer follows the last played level instead of the selected
            // one.
            pointerNumber = PlayerPrefs.GetInt("lastPlayedLevel", currentLevelNumber) - 1;
            print("Pointer Num : " + pointerNumber);

        }
        

        // For example, pointerNumber 6 gives 5, and pointerNumber 0 gives LP_Pointers.Length - 1.
        previousPointerNum = (pointerNumber == 0) ? (LP_Pointers.Length - 1) : pointerNumber - 1;

        if (!firstTime)
        {
            splashScreen.SetActive(true);
            firstTime = true;
        }
        else { 
        
            splashScreen.SetActive(false);
        }

        camFocusPointer = pointerNumber;

        touchValue = 0.0f;

        popLockedDialog.SetActive(false);

        if (!selectableLevels)
        {
            backButton.SetActive(false);

            touchPad.gameObject.SetActive(false);
            PlayerPrefs.SetInt("playingFromLS", 0);
        }
        else
        {
            backButton.SetActive(true);

            touchPad.gameObject.SetActive(true);
            PlayerPrefs.SetInt("playingFromLS", 1);
        }
        // With currentLevelNumber 5, levels 1 to 4 are completed, level 5 is open but not
        // completed, and levels 6 and up are locked. Each marker's Start may still override this
        // from its saved stars.
        for (int i = 0; i < allPointers.Count; i++)
		{
			allPointers[i].locationLevelNumber.text = (i+1).ToString();
			if(i+1 < currentLevelNumber)
			{
				allPointers[i].isCompleted  = true;
			}
			else
			{
				allPointers[i].isCompleted  = false;
			}

			if(i+1 > currentLevelNumber)
			{
				allPointers[i].isLocked  = true;
			}
			else
			{
				allPointers[i].isLocked  = false;
			}

			// Centres on the current level's pointer (index i is level i+1).
			if(i+1 == currentLevelNumber)
			{
                camHolder.position = new Vector3(allPointers[i].locationPic.transform.position.x, 3, -8);
            }
		}

        // Reverts the just-won state so levelCompleteTransition can animate previous to completed
        // and current to unlocked; the camera sits halfway between the two. In selection mode only
        // the played level is animated, so the previous one keeps its state.
        if (levelChanged)
        {

            allPointers[pointerNumber].isCompleted = false;
            allPointers[pointerNumber].isLocked = true;
            if (!selectableLevels)
            {
                allPointers[previousPointerNum].isCompleted = false;
                allPointers[previousPointerNum].isLocked = false;
            }
            // For example, markers at x 10 and x 14 put the camera holder at x 12.
            camHolder.position = new Vector3(((allPointers[previousPointerNum].transform.position.x + allPointers[pointerNumber].transform.position.x) / 2), 3, -8);

        }

        // These override every position set above. Levels 1 to 3 pin the camera to x 0. Levels
        // past Count - 3 (e.g. 48 or more with 50 markers) pin it to the midpoint of the
        // third-last and second-last pictures, which is the same right edge Update enforces.
        if (currentLevelNumber < 4)
        {
            camHolder.position = new Vector3(0, 3, -8);
        }
		else if(currentLevelNumber > allPointers.Count - 3)
		{
			camHolder.position = new Vector3(((allPointers[allPointers.Count-3].locationPic.transform.position.x + allPointers[allPointers.Count-2].locationPic.transform.position.x)/2), 3, -8);
            print("Last");
        }
    }

	/// <summary>
	/// Outside selection mode, a won level waits 5 s and otherwise 1 s. goToLevel subtracts 3 from
	/// that. For a won level the camera move starts at 1.5 + 2 = 3.5 s, after the completed (1 s)
	/// and unlocked (2.5 s) steps of levelCompleteTransition. A 1 s wait gives -2 s, so the camera
	/// goes as soon as the splash is hidden.
	/// </summary>
	IEnumerator Start ()
	{
        float waitBeforeLoadingLevel = 0;
        SoundManager.instance.fadeInSound = false;
        SoundManager.MusicVolume = 0.25f;
        SoundManager.instance.fadeOutSound = true;

        if(!selectableLevels)
        {
            if (levelChanged)
            {
                StartCoroutine(levelCompleteTransition());
                waitBeforeLoadingLevel = 5f;
            }
            else
            {
                waitBeforeLoadingLevel = 1f;
            }
        }
		yield return new WaitForSeconds (1.5f);
		splashScreen.SetActive (false);
        if (!selectableLevels)
        {
            StartCoroutine(goToLevel(waitBeforeLoadingLevel));
        }
        else
        {

            // In selection mode only the played marker animates, 2.5 s after Start.
            if (levelChanged)
            {
                yield return new WaitForSeconds(1f);
                allPointers[pointerNumber].transitionToCompleted();
            }
        }

    }

    IEnumerator goToLevel(float waitBeforeLoadingLevel)
    {
		yield return new WaitForSeconds (waitBeforeLoadingLevel-3f);
		// The camera move and the marker shake start almost together; the shake's completion chain
		// is what loads the scene.
		moveCamToPointerAndLoadLevel (camFocusPointer, 0f);
		yield return new WaitForSeconds (0f);
		shakePointer(camFocusPointer, 0);
    }

	/// <summary>
	/// Both calls go through the markers' own checks: transitionToCompleted needs starsIncreased,
	/// and transitionToUnlocked needs the marker still locked, as Awake left it.
	/// </summary>
	IEnumerator levelCompleteTransition()
	{
		yield return new WaitForSeconds (1f);
		allPointers[previousPointerNum].transitionToCompleted();
		yield return new WaitForSeconds(1.5f);
		allPointers[pointerNumber].transitionToUnlocked();
	}

    void rollFromFrontToCurrent(float delay)
    {
        iTween.MoveFrom(camHolder.gameObject, iTween.Hash("position", camHolder.position + new Vector3(6, 0, 0),
            "delay", delay,
            "time", 3f,
            "easetype", iTween.EaseType.easeInOutExpo));
    }

    /// <summary>
    /// Flies the camera holder over 2 s to the marker picture's x and y at z -5, after the given
    /// delay.
    /// </summary>
    void moveCamToPointerAndLoadLevel(int pointerIndex, float delay)
    {
		SoundManager.instance.fadeOutSound = true;
        Vector3 moveTo = new Vector3(allPointers[pointerIndex].locationPic.transform.position.x,
                                    allPointers[pointerIndex].locationPic.transform.position.y, -5);
        iTween.MoveTo(camHolder.gameObject, iTween.Hash("position", moveTo,
            "delay", delay,
            "time", 2f,
            "easetype", iTween.EaseType.easeInCirc));
    }

    /// <summary>
    /// Dips the picture 2.5 units along -z and back over 2 s. Its completion runs camShake2, whose
    /// own completion calls loadScene, so the level loads only after both tweens finish.
    /// </summary>
    void shakePointer(int pointerIndex, float delay)
    {
        Vector3[] shakePath = new Vector3[3];
        shakePath[0] = allPointers[pointerIndex].locationPic.transform.position;
        shakePath[1] = shakePath[0] + new Vector3(0, 0, -2.5f);
        shakePath[2] = shakePath[0];
        iTween.MoveTo(allPointers[pointerIndex].locationPic.gameObject, iTween.Hash("path", shakePath,
                                                                                    "time", 2f,
                                                                                    "islocal", false,
                                                                                    "easetype", iTween.EaseType.easeInCirc,
                                                                                     "oncomplete", "camShake2",
                                                                                    "oncompletetarget", this.gameObject));
    }

    void camShake2()
    {
        iTween.ShakePosition(mainCamTransform.gameObject, iTween.Hash("x", 0.3f,
                                                                    "y", 0.2f,
                                                                      "z", 0.2f,
                                                                      "time", 0.5f,
                                                                      "oncomplete", "loadScene",
                                                                      "oncompletetarget", this.gameObject));
        playShakeSound();
    }

    void playShakeSound()
    {
        SoundManager.PlaySfx("Fx_Stamp2", 0.25f);

        print("shake");
        
    }


    void camShake()
    {
        iTween.ShakePosition(mainCamTransform.gameObject, iTween.Hash("x", 4,
                                                                       "y", 3,
                                                                      "z", 3,
                                                                      "time", 1f));
    }
	
	// Update is called once per frame
	 float touchValue;
	/// <summary>
	/// Only pans in selection mode. touchValue trails the touch pad's value at a rate of 2 *
	/// deltaTime, and the camera then moves a deltaTime fraction of the way toward x - touchValue.
	/// A positive touch value pushes the camera left.
	/// </summary>
	void Update ()
    {
		if (selectableLevels)
		{
            touchValue = Mathf.Lerp(touchValue, touchPad.HorizontalValue, 2 * Time.deltaTime);
            // Free between the edges; below 0.5 it may only move right, at or past the right edge
            // only left.
            if (camHolder.position.x >= 0.5f && camHolder.position.x < (allPointers[allPointers.Count - 3].locationPic.transform.position.x + allPointers[allPointers.Count - 2].locationPic.transform.position.x) / 2)
            {
                camHolder.position = Vector3.Lerp(camHolder.position, new Vector3(camHolder.position.x - Mathf.Clamp(touchValue, -100, 100), camHolder.position.y, camHolder.position.z), Time.deltaTime);
            }
            else if (camHolder.position.x < (allPointers[allPointers.Count - 3].locationPic.transform.position.x + allPointers[allPointers.Count - 2].locationPic.transform.position.x) / 2)
            {
                camHolder.position = Vector3.Lerp(camHolder.position, new Vector3(camHolder.position.x - Mathf.Clamp(touchValue, -100, 0), camHolder.position.y, camHolder.position.z), Time.deltaTime);
            }
            else
            {
                camHolder.position = Vector3.Lerp(camHolder.position, new Vector3(camHolder.position.x - Mathf.Clamp(touchValue, 0, 100), camHolder.position.y, camHolder.position.z), Time.deltaTime);
            }


            // Past the left edge the camera springs back to x 0 once the finger is lifted. Past
            // the right edge (the midpoint of the third-last and second-last pictures) it springs
            // back even while the pad is pressed.
            if (camHolder.position.x < 0.1f && !touchPad.IsPressed)
			{
				iTween.MoveTo(camHolder.gameObject, iTween.Hash("x", 0,
																"time", 0.75f,
																"easetype", iTween.EaseType.easeOutElastic));
			}
			else if(camHolder.position.x > (allPointers[allPointers.Count-3].locationPic.transform.position.x + allPointers[allPointers.Count-2].locationPic.transform.position.x)/2)
			{
				iTween.MoveTo(camHolder.gameObject, iTween.Hash("x", (allPointers[allPointers.Count-3].locationPic.transform.position.x + allPointers[allPointers.Count-2].locationPic.transform.position.x)/2,
																"time", 0.75f,
																"easetype", iTween.EaseType.easeOutElastic));
			}
		}
    }
    /// <summary>
    /// Returns to the selected level's scene and clears the flag for playing from the level
    /// selection.
    /// </summary>
    public void backButtonPressed()
    {
        PlayerPrefs.SetInt("playingFromLS", 0);
        SceneManager.LoadScene("Level" + currentLevelNumber);
    }

    IEnumerator loadScene()
    {
        // Short pause after the camera shake before the scene switch.
        yield return new WaitForSeconds(0.2f);
        SceneManager.LoadScene("Level" + currentLevelNumber);
    }
    [Space]
    int totalLevels = 50;
    /// <summary>
    /// Restores full scale so that a dialog closed mid-ScaleFrom does not reopen at a shrunken
    /// scale.
    /// </summary>
    public void turnOffDialog()
    {
        popLockedDialog.SetActive(false);
        popLockedDialog.transform.localScale = Vector3.one;
    }
	/// <summary>
	/// Acts only in selection mode and ignores clicks while the locked dialog is open. A locked
	/// level pops the dialog, scaling in from half width, instead of loading.
	/// </summary>
	public void levelTabClicked(int levelNumber, bool isLocked)
	{
        if (selectableLevels)
        {
            if (popLockedDialog.activeSelf)
                return;
            if (isLocked)
            {
                iTween.ScaleFrom(popLockedDialog, iTween.Hash("x", 0.5f, "time", 1, "islocal", true));
                popLockedDialog.SetActive(true);
                return;
            }


            // Compared with the saved currentLevel key, not SelectedLevel. Choosing that level
            // stores playingFromLS 0; choosing any other level stores 1.
            if (levelNumber == PlayerPrefs.GetInt("currentLevel"))
            {
                PlayerPrefs.SetInt("playingFromLS", 0);
            }
            else
            {
                PlayerPrefs.SetInt("playingFromLS", 1);
            }

            SceneManager.LoadScene("Level" + levelNumber);
            print("Load Level " +levelNumber);
        }
	}
}
