/*
 * Works out the level number from the active scene name and offsets it by 50 for each completed
 * loop. It reports level start and completion to GameAnalytics and saves progress to PlayerPrefs.
 * When the level ends, it opens the LevelProgression scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour 
{
	public static LevelManager instance;
	[HideInInspector] public int noOfGameplayLevels;
	private int noOfNonGameplayLevels;
	private int noOfLevelsInBuild;
	private int loopCount;
	[HideInInspector] public int playingLevelNum;
	private int nextLevelNum;
	private string levelName;
	[HideInInspector] public int levelNum;
	public int CurrentLevel {get;set;}
	public int NextLevel {get;set;}

	private bool playingFromLS;


	void Awake()
	{
		instance = this;
		playingFromLS = PlayerPrefs.GetInt("playingFromLS", 0) == 0 ? false : true;
		print("LevelManager from LS : " + playingFromLS + " : pref : " + PlayerPrefs.GetInt("playingFromLS",0));
		noOfLevelsInBuild = SceneManager.sceneCountInBuildSettings;
		noOfGameplayLevels = 50;
		noOfNonGameplayLevels = noOfLevelsInBuild - noOfGameplayLevels;
		
		loopCount = PlayerPrefs.GetInt("loopCount", 0);
		levelName = SceneManager.GetActiveScene().name;
		var myIntAsStringVar = string.Empty;
		levelNum = 0;
		// Every digit in the name is kept in order, so "Level12" gives 12. A name with no digits
		// leaves levelNum at 0.
		for(int i=0;i<levelName.Length;i++)
		{
			if(char.IsDigit(levelName[i]))
			{
				myIntAsStringVar += levelName[i];
			}
		}

		if(myIntAsStringVar.Length > 0)
		{
			levelNum = int.Parse (myIntAsStringVar);
		}
		// For example, Level12 on loop 1 gives 12 + 50 × 1 = 62, and the next level is 63.
		playingLevelNum = levelNum + (noOfGameplayLevels * loopCount);
		nextLevelNum = playingLevelNum + 1;
		
	}

	private void Start()
	{
		CurrentLevel = levelNum;
		setUI();
		print("GA Level Start : " + playingLevelNum);
		string eventId = "Level_" + playingLevelNum + " Start";
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, eventId );
	}

	public void setUI()
	{
	}

	public void levelComplete()
	{
		print("GA Level Complete : " + playingLevelNum);
		string eventId = "Level_" + playingLevelNum + " Completed";
		GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, eventId);
		CurrentLevel++;
		PlayerPrefs.SetInt("DisplayLevel", playingLevelNum+1); 
		// Each completion raises difficulty by 0.05, capped at 1. For example, 0.98 becomes 1
		// rather than 1.03.
		TweenController.instance.difficulty = TweenController.instance.difficulty + 0.05f <= 1f? TweenController.instance.difficulty + 0.05f : 1f;

		// Past level 50, progress wraps to level 1 and the loop count goes up. Levels played from
		// level select change neither currentLevel nor loopCount.
		if(CurrentLevel <= noOfGameplayLevels)
		{
			if(!playingFromLS)
			{
				PlayerPrefs.SetInt("currentLevel", CurrentLevel);
			}
		}
		else if(!playingFromLS)
		{
			loopCount = PlayerPrefs.GetInt("loopCount", 0);
      		PlayerPrefs.SetInt("loopCount", loopCount + 1);
			PlayerPrefs.SetInt("currentLevel", 1);
			CurrentLevel = 1;
			PlayerPrefs.SetInt("Newlevel", CurrentLevel);
		}
		
		PlayerPrefs.SetInt("isLevelComplete", 1);
		// LevelProgress reads SelectedLevel to place its marker and to choose the next scene to
		// load.
		PlayerPrefs.SetInt("SelectedLevel", PlayerPrefs.GetInt("currentLevel", 1));
	}

	public void advanceToNextLevel()
	{
		print("current : " + CurrentLevel);
		if (playingFromLS)
		{
			PlayerPrefs.SetInt("levelSelection", 1);
			PlayerPrefs.SetInt("lastPlayedLevel", levelNum);
		}
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		SceneManager.LoadScene("LevelProgression"); 
	}


}
