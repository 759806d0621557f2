/*
 * Marks the game as launched from home, replaces the scene with "Level" plus the saved level
 * number, then adds GameplayEssentials on top of it additively.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LevelLoaderScript : MonoBehaviour 
{
	public bool resetPlayerPrefs;
	void Awake()
	{
		if(resetPlayerPrefs)
		{
			PlayerPrefs.DeleteAll();
		}
		
	}

	private void Start() 
	{	
		PlayerPrefs.SetInt("home", 1);
		PlayerPrefs.SetInt("playingFromLS", 0);
		SceneManager.LoadScene("Level" + PlayerPrefs.GetInt("currentLevel", 1));
		SceneManager.LoadSceneAsync("GameplayEssentials",LoadSceneMode.Additive);
	}

}
