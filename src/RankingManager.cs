/*
 * Ranks race cars each frame of a race by path progress and posts each finisher once to
 * RankPalleteScript, in the order finishes are seen. Once the player finishes, rank cards stop
 * updating and freeze.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using static TweenController;

public class RankingManager : MonoBehaviour{

	[Serializable]
	public class RaceCarRank{
		public TweenCar raceCar;
		public bool rankPosted;

		public RaceCarRank(TweenCar newCar){
			raceCar = newCar;
		}
	}

	public static RankingManager instance;

	public List<RaceCarRank> raceCars;

	bool finishLineReached;

	bool postedPlayerTime;

	void Awake(){
		instance = this;
	}

	IEnumerator Start(){
		// Created before the wait so Update, which runs during it, loops over an empty list rather
		// than a null one; cars are then added opponents first, player last.
		raceCars = new List<RaceCarRank>(TweenController.instance.oppCars.Length + 2);
		yield return new WaitForSeconds(0.5f);
		for(int i=0 ;i < TweenController.instance.oppCars.Length;i++){
			raceCars.Add(new RaceCarRank(TweenController.instance.oppCars[i]));
		}	
		raceCars.Add(new RaceCarRank(TweenController.instance.playerCar));
		postedPlayerTime = false;
		finishLineReached = false;
	}

	void Update (){ 
		if(TweenController.instance.race){
			for(int i=0 ;i<raceCars.Count;i++){
				// Rank is 1 plus the count of cars strictly ahead, so ties share a rank: progress
				// 0.4, 0.4, 0.2 gives 1, 1, 3.
				raceCars[i].raceCar.carRank = 1;
				for(int k=0 ;k<raceCars.Count;k++){
					if(i != k && raceCars[i].raceCar.pathPercentage<raceCars[k].raceCar.pathPercentage){
						raceCars[i].raceCar.carRank++;
					}
				}

				if(raceCars[i].raceCar.carPos.trackFinished && (!raceCars[i].rankPosted)){
					raceCars[i].rankPosted = true;
					bool winColor = false;
					if(raceCars[i].raceCar.carBody.CompareTag("Player")){
						finishLineReached = true;
						// The card still shows the rank written on an earlier frame, as this
						// frame's text is set after this loop.
						if(raceCars[i].raceCar.rankCard.text == "1" || raceCars[i].raceCar.rankCard.text == "2" || raceCars[i].raceCar.rankCard.text == "3"){
							winColor = true;
						}
						postedPlayerTime = true;
						RankPalleteScript.instance.postRank(true, winColor);

					}
					else{
						RankPalleteScript.instance.postRank(false, winColor);
					}
				}
			}

			if(!finishLineReached){
				for(int i=0 ;i<raceCars.Count;i++){
					if(raceCars[i].raceCar.rankCard != null){
						raceCars[i].raceCar.rankCard.text = raceCars[i].raceCar.carRank.ToString();
					}
				}
			}
		}
	}
}
