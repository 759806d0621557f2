/*
 * Drives one level marker on the map. Start reads the marker's level number from its label and
 * combines the saved star count with the handler's pointer and selection mode to pick a locked,
 * open or completed look. LevelProgressionHandler.Awake has already written isCompleted, isLocked
 * and the label, since every Awake runs before any Start. The handler may later call
 * transitionToCompleted or transitionToUnlocked; their iTween callbacks reach slightShake,
 * playStampSound and setUnlockColor by name. Clicks go to the handler, with a half-second
 * debounce.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LP_PointerScript : MonoBehaviour
{
    public SpriteRenderer locationPic;
    public TextMesh locationLevelNumber;
    public GameObject completeStamp;
    public GameObject lockImg;
    public SpriteRenderer unLockImg;
    public GameObject shatteredLock;
    /// <summary>
    /// Indexed from 0 to starsEarned - 1 in Start and transitionToCompleted, so it needs at least
    /// as many entries as the largest saved star count.
    /// </summary>
    public GameObject[] stars;

    [HideInInspector]
    public bool isCompleted;
    [HideInInspector]
    public bool isLocked;
    [HideInInspector]
    public int starsEarned = 1;

    int levelNum;
    bool buttonActive;
    /// <summary>
    /// Static, so this one value gates transitionToCompleted on every marker at once.
    /// </summary>
    public static bool starsIncreased = false;

    // Use this for initialization
    void Start()
    {
        buttonActive = true;
        // The handler writes index + 1 into this label before Start runs; a label that is not an
        // integer makes int.Parse throw here.
        levelNum = int.Parse(locationLevelNumber.text);
        starsEarned = PlayerPrefs.GetInt("starsOfLevel" + levelNum, 0);
        // Saved stars override what the handler assigned. For example, level 3 with 2 saved stars
        // shows as completed even if the handler marked it locked.
        if (starsEarned > 0)
        {
            isLocked = false;
            isCompleted = true;
        }
        // Marker index i is level i + 1, so this matches the level the pointer sits on. In
        // selection mode that is the last played level (lastPlayedLevel 5 gives pointerNumber 4
        // and level 5). It is left open and not completed so it can animate to completed.
        if (levelNum == LevelProgressionHandler.instance.pointerNumber + 1 && LevelProgressionHandler.instance.selectableLevels)
        {
            isLocked = false;
            isCompleted = false;
        }

        // Start from the unlocked picture; the locked branch below swaps it.
        locationPic.sprite = LevelProgressionHandler.instance.unlockedLevelPic;
        unLockImg.gameObject.SetActive(false);

        // Hide every star first so exactly starsEarned of them end up visible.
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(false);
        }

        if (isCompleted)
        {
            completeStamp.SetActive(true);
            for (int i = 0; i < starsEarned; i++)  
            {
                stars[i].SetActive(true);
            }
            // Completion wins over a lock flag set by the handler.
            isLocked = false;
        }
        else
        {
                completeStamp.SetActive(false);
        }

        if (isLocked)
        {
            completeStamp.SetActive(false);
            lockImg.SetActive(true);
            locationPic.sprite = LevelProgressionHandler.instance.lockedLevelPic;
            locationLevelNumber.color = Color.black;
            locationLevelNumber.gameObject.SetActive(true);
        }
        else
        {
            lockImg.SetActive(false);

        }


    }
	    
    /// <summary>
    /// Stars launch from the camera holder 0.5 s apart and land 0.75 s later. With 3 stars they
    /// land at 0.75, 1.25 and 1.75 s. The stamp then starts at 3 * 0.5 + 0.5 = 2.0 s and lands at
    /// 2.75 s. The picture shakes from 0.8 + 4 * 0.5 = 2.8 s, just after the stamp lands. Does
    /// nothing unless starsIncreased is set.
    /// </summary>
    public void transitionToCompleted()
    {
        if (starsIncreased)
        {
            for (int i = 0; i < starsEarned; i++)
            {
                // MoveFrom puts the star at the camera holder and tweens it back to its place;
                // each landing calls slightShake on this object.
                iTween.MoveFrom(stars[i], iTween.Hash("position", LevelProgressionHandler.instance.camHolder.position,
                                                                    "delay", i * 0.5f,
                                                                      "time", 0.75f,
                                                                      "easetype", iTween.EaseType.easeInCirc,
                                                                      "oncomplete", "slightShake",
                                                                      "oncompletetarget", this.gameObject));
                stars[i].SetActive(true);
                SoundManager.PlaySfx("Fx_starLaunch", 0.5f);
                
            }

            iTween.MoveFrom(completeStamp, iTween.Hash("position", LevelProgressionHandler.instance.camHolder.position,
                                                                    "delay", ((starsEarned) * 0.5f) + 0.5f,
                                                                     "time", 0.75f,
                                                                      "easetype", iTween.EaseType.easeInCirc,
                                                                      "oncomplete", "playStampSound",
                                                                      "oncompletetarget", this.gameObject));

            iTween.ShakePosition(locationPic.gameObject, iTween.Hash("x", 0.5f,
                                                                 "z", 0.5f,
                                                                 "time", 0.5f,
                                                                 "delay", 0.8f + ((starsEarned + 1) * 0.5f)));


            // Shown at once; its MoveFrom above still flies it in from the camera holder after the
            // delay.
            completeStamp.SetActive(true);

            isCompleted = true;

            
        }
    }

    /// <summary>
    /// Runs once per landed star: a sound plus a small shake of the picture.
    /// </summary>
    void slightShake()
    {
        SoundManager.PlaySfx("Fx_starShot", 0.5f);
        print("Play Star Sound");

        iTween.ShakePosition(locationPic.gameObject, iTween.Hash("x", 0.2f,
                                                                 "z", 0.2f,
                                                                 "time", 0.25f,
                                                                 "delay", 0));
    }

    void playStampSound()
    {
        SoundManager.PlaySfx("Fx_Stamp", 0.5f);

        print("stamp");
    }



    /// <summary>
    /// Only acts on a locked marker. It swaps the lock image for the unlock image and fades that
    /// image's alpha from its current value to 0 over 1 s through setUnlockColor.
    /// </summary>
    public void transitionToUnlocked()
    {
        if (isLocked)
        {


            lockImg.SetActive(false);
            unLockImg.gameObject.SetActive(true);
            iTween.ValueTo(this.gameObject, iTween.Hash("from", unLockImg.color.a,
                                                            "to", 0,
                                                            "time", 1,
                                                            "onupdate", "setUnlockColor"));
            locationPic.sprite = LevelProgressionHandler.instance.unlockedLevelPic;
            isLocked = false;
        }
    }

    /// <summary>
    /// Receives the tweened alpha. Because each call lerps from the label's current colour, the
    /// label moves toward red fastest early on (factor about 0.5 while alpha is near 1) and barely
    /// at the end.
    /// </summary>
    void setUnlockColor(float percentage)
    {
        unLockImg.color = new Color(unLockImg.color.r,
                                    unLockImg.color.g,
                                    unLockImg.color.b, 
                                    percentage);
        locationLevelNumber.color = Color.Lerp(locationLevelNumber.color, Color.red, percentage * 0.5f);
    }

    /// <summary>
    /// A second click within 0.5 s finds buttonActive false and is ignored.
    /// </summary>
    void OnMouseDown()
    {
        if (buttonActive)
            buttonActive = false;
        else
            return;
        // Passes the lock state as it is at click time, so a marker unlocked by
        // transitionToUnlocked counts as open.
        LevelProgressionHandler.instance.levelTabClicked(int.Parse(locationLevelNumber.text), isLocked);

        StartCoroutine(resetButton());
    }

    IEnumerator resetButton()
    {
        yield return new WaitForSeconds(0.5f);
        buttonActive = true;
    }
}
