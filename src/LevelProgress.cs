/*
 * Runs the level map between levels. It labels the pointers with numbers from the current
 * ten-level block and scrolls the map so the target location sits at 40% of the screen width. It
 * then moves the player marker from the previous location to the target over 2 s. When the tween
 * ends, iTween calls LoadLevel, and 0.6 s later LoadScene opens the selected level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelProgress : MonoBehaviour 
{
	public RawImage[] rwBgs;
	public RawImage[] rwTitleBgs;
	public LP_PointerScript[] LP_Pointers;
	public RawImage[] locationPic_holders;
	private Text[] displayLevelNumbers;
	public RectTransform player;

	public Texture[] levelIconTextures;
	public int selectedLevel;
	private int totalLevelsInSet;
	public Texture[] newBgs;
	private int totalLevels = 30;
	public Texture[] titleBgs;
	public RectTransform[] locks;
	public Text[] depthTexts;

	public bool testLevel;

	[Space]
	public Texture[] level_Pics;
	private int currentLevelNumber;
	private int displayLevelNumber;
	private int pointerNumber;
	private bool levelChanged;

	void Awake()
	{
		// totalLevels always ends up as the number of level pictures, not the 30 it starts with.
		totalLevels = level_Pics.Length;
	}



	void Start()
	{
		currentLevelNumber = PlayerPrefs.GetInt("SelectedLevel", 1);
		displayLevelNumber = PlayerPrefs.GetInt("DisplayLevel", 1);
		pointerNumber = currentLevelNumber % 10;
		int k = 0;
		if(currentLevelNumber>10)
		{
			k = 10;

		}
		if(currentLevelNumber>20)
		{
			k = 20;
		}

		// Start of the ten-level block that holds the display level: 23 gives 21, and 30 gives 21.
		int pointerLevelNumber = displayLevelNumber - (displayLevelNumber-1)%10;
		
		for(int i=0;i<LP_Pointers.Length;i++)
		{
			if(pointerLevelNumber < 100)
			{
				// Numbers below 100 are padded to two digits, so 5 shows as "05". Larger numbers
				// are shown as they are.
				LP_Pointers[i].locationLevelNumber.text = pointerLevelNumber.ToString("00");
			}
			else
			{
				LP_Pointers[i].locationLevelNumber.text = ""+pointerLevelNumber;
			}
			
			pointerLevelNumber++;
			k++;
		}

		levelChanged = PlayerPrefs.GetInt("isLevelComplete", 0) == 0 ? false : true;

		if(!levelChanged)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(pointerNumber*1f, transform.localPosition.y, transform.localPosition.z), Time.deltaTime);
		}

		for(int i=0;i<rwTitleBgs.Length;i++)
		{
			rwTitleBgs[i].gameObject.SetActive(true);
		}
		totalLevelsInSet = 4;
		// The value set in the inspector is kept only on non-mobile builds with testLevel ticked.
		if(Application.isMobilePlatform || !testLevel)
		{
		selectedLevel = PlayerPrefs.GetInt("SelectedLevel", 1);
		}
		// Groups levels in sets of four: 1–4 give 1, 5–8 give 2 and 9–12 give 3. So the first
		// twelve levels index the holders directly.
		int beginningLevelNumber = ((selectedLevel-1) / totalLevelsInSet)+1;
		RawImage toBeCentered = null;
		RawImage toBeActivated = null;
		int levelNumber = 1;
		
		if(beginningLevelNumber <= 3)
		{
			levelNumber = 1;
			toBeActivated = locationPic_holders[selectedLevel-1];
			// Level 1 has no level before it, so the marker starts on its own holder.
			toBeCentered = locationPic_holders[selectedLevel > 1 ? selectedLevel-2 : 0];
			
		}
		else
		{
			// For example, level 13 is in set 4, which gives 5. This value is only printed.
			levelNumber = ((beginningLevelNumber-3)*totalLevelsInSet)+1;
			print("beginningLevelNumber "+ levelNumber);
			
			// After level 12, holders 7 to 11 are reused in a cycle. For level 13, 13 % 4 = 1, so
			// the target is holder 8 and the marker starts on holder 7. For level 16 the remainder
			// is 0, so the check below moves these to holders 11 and 10.
			toBeActivated = locationPic_holders[(totalLevelsInSet-1) + selectedLevel%totalLevelsInSet + (totalLevelsInSet)];
			toBeCentered = locationPic_holders[(totalLevelsInSet-1) + selectedLevel%totalLevelsInSet-1 + (totalLevelsInSet)];
			if(selectedLevel % totalLevelsInSet == 0)
			{
				toBeActivated = locationPic_holders[2*totalLevelsInSet + (totalLevelsInSet-1) + selectedLevel%totalLevelsInSet];
				toBeCentered = locationPic_holders[2*totalLevelsInSet + (totalLevelsInSet-1) + selectedLevel%totalLevelsInSet-1];
			}

		}

		// The marker sits 50 units right of and 100 units above a holder, and the tween below uses
		// the same offset.
		player.position = new Vector3(toBeCentered.transform.position.x + 50, toBeCentered.transform.position.y+100, toBeCentered.transform.position.z);
		transform.position -= new Vector3(toBeActivated.transform.position.x - Screen.width*0.4f,0,0);	

		// The map's anchored x is never left positive, so it cannot scroll past its left edge.
		if(transform.GetComponent<RectTransform>().anchoredPosition.x > 0f)
		{
			transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, transform.GetComponent<RectTransform>().anchoredPosition.y);
		}
		
		Vector3 halfwayPoint = new Vector3(toBeActivated.transform.position.x + 50, toBeActivated.transform.position.y+100, toBeActivated.transform.position.z);
					
		// iTween finds LoadLevel by name on this object, so renaming that method stops the scene
		// from loading.
		iTween.MoveTo(player.gameObject, iTween.Hash("position",halfwayPoint, "time",2, "easeType","easeInOutQuad","oncomplete","LoadLevel","oncompletetarget",gameObject));		
		
	}

	void LoadLevel()
	{
		Invoke("LoadScene", 0.6f);
	}

	void LoadScene()
	{
		// With no default given, a missing key reads as 0 and would load "Level0".
		int levelNo = PlayerPrefs.GetInt("SelectedLevel");
		SceneManager.LoadScene("Level"+levelNo);	
	}


}
