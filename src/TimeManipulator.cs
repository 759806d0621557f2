/*
 * Speeds up time between drift zones: after the player exits one, Time.timeScale rises toward 1.5
 * halfway to the next entry and falls back to 1 on approach. Start waits a second before setting
 * up and subscribing to OnExitingDriftZone; past the last entry the component restores 1 and
 * disables itself.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using static TweenController;

public class TimeManipulator : MonoBehaviour{

	public Transform[] driftEntries;

	int entryIndex;

	float timeScale;
	float curDistance; 
	float disToNextEntry;
	float percentDisLeft;

	bool changeTimeScale;

	IEnumerator Start(){
		yield return new WaitForSeconds(1f);
		entryIndex = 0;
		timeScale = 1;
		curDistance = 0f;
		disToNextEntry = Vector3.Distance (TweenController.instance.playerCar.car.transform.position, driftEntries[entryIndex].position);
		percentDisLeft = 0;

		changeTimeScale =false;

		TweenController.instance.playerCar.carPos.OnExitingDriftZone += driftZoneExit;
		
	}

	void Update(){

		if(TweenController.instance.race){
			if(TweenController.instance.driftHelpEnabled){
				return;
			}

			if(entryIndex <driftEntries.Length){
				curDistance = Vector3.Distance (TweenController.instance.playerCar.car.transform.position, driftEntries[entryIndex].position);
				percentDisLeft = curDistance/disToNextEntry;

				// Within 5 units of the entry the ramp ends and time runs at 1 until the next
				// exit.
				if(curDistance<5f){
					changeTimeScale = false;
					timeScale = 1;
				}
				
				if(changeTimeScale){
					if(percentDisLeft > 0.5f){
						// percentDisLeft 0.75 gives 1.25 and 0.25 gives 1.25; at exactly 0.5
						// neither branch runs and the previous scale stays.
						timeScale = 1 + 0.5f * (2*(1-percentDisLeft));
					}
					else if(percentDisLeft < 0.5f){
						timeScale = 1 + 0.5f * 2 * (percentDisLeft);
					}

				}
				

				Time.timeScale = timeScale;
			}
			else{ 
				Time.timeScale = 1;
				GetComponent<TimeManipulator>().enabled = false;
			}

		}
	}

	void driftZoneExit(){
		entryIndex ++;
		if(entryIndex <driftEntries.Length){
			disToNextEntry = Vector3.Distance (TweenController.instance.playerCar.car.transform.position, driftEntries[entryIndex].position);
			changeTimeScale = true;
		}
	}

	void OnDestroy(){
		TweenController.instance.playerCar.carPos.OnExitingDriftZone -= driftZoneExit;
	}

}
