/*
 * Fills a finish table one row per postRank call, in call order, after Awake shows "--" in every
 * name; calls past the last row are ignored.
 */
using System;



using UnityEngine;

using UnityEngine.UI;

public class RankPalleteScript : MonoBehaviour{
	public static RankPalleteScript instance;

	[Serializable]
	public class PlayerTime{
		public Text playerName;
		public Text playerTime;
	}

	public PlayerTime[] racerRankPallete;
    private int rowIndex;

    public Color wincolor;

    public Color lostcolor;

    void Awake(){
    	instance = this;
		rowIndex = 0;
		for(int k=0 ;k<racerRankPallete.Length;k++){
			racerRankPallete[k].playerName.text= "--";
		}
	}

	void OnEnable(){
	}

	public void postRank(bool isPlayer, bool winColor){
		if(rowIndex < racerRankPallete.Length){
			if(isPlayer){
				print("isPlayer " + UiManager.playerRank);
				racerRankPallete[rowIndex].playerName.text= "You";
				racerRankPallete[rowIndex].playerName.color = winColor ? Color.green : Color.red;
			}else{
				// Opponent rows get a random name from OpponentsNameScript, not the finishing
				// car's own, and only while the row index is below the race car count.
				if(rowIndex < RankingManager.instance.raceCars.Count){
					racerRankPallete[rowIndex].playerName.text = OpponentsNameScript.getRandomName();
				}
			}
			rowIndex++;
		} 
	}
}
