/*
 * Keeps the coin total loaded from PlayerPrefs at Start; updateTotalScore adds to it in memory
 * only, and saveScore writes it back under the same key.
 */
using UnityEngine;

using UnityEngine.UI;

public class ScoreManager : MonoBehaviour{

	public static ScoreManager instance;

	private void Awake() {
		instance = this;
	}

	public int totalCoins;

    public float currentCoinScore;

	void Start(){
		currentCoinScore = 0;

		totalCoins = PlayerPrefs.GetInt("totalCoins",0);
	}

	public void updateTotalScore(int score){

		totalCoins += score;

	}

   public  void saveScore()
    {
        PlayerPrefs.SetInt("totalCoins", totalCoins );
    }
}
