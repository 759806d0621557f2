/*
 * Holds one trap's scoring state and the warning light materials its trap script copies. The trap
 * scripts' events call trapCrossed and nearMissTriggered. A near miss counts once and only before
 * crossing. A crossing on a perfect trap shows the perfect popup unless a near miss was recorded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using Random = UnityEngine.Random;

public class TrapStatus : MonoBehaviour {

    public enum trapStage
    {
        GREEN, YELLOW, RED
    }

	public bool perfect = false;
	public bool nearMiss = false;
	public trapStage currentTrapStage;

    public Material greenMat;
    public Material yellowMat;
    public Material redMat;

	[Space]
	public bool trapCrossFlag;
	float trapPathPercentage;

	Transform[] path;
	float pathIncrementer;

	// Use this for initialization
	void Start () {
		perfect = false;
		nearMiss = false;
		trapCrossFlag = false;
		trapPathPercentage = 1;
	}

	public void trapCrossed(){
		// Crossing while yellow counts as a near miss, checked before the crossing flag is set.
		if (currentTrapStage == trapStage.YELLOW)
			nearMissTriggered ();
		trapCrossFlag = true;
		
		if (perfect) {
			popPerfect ();
		}
	}

	void popPerfect(){
		if (nearMiss) {
			return;
		} else {
			UiManager.instance.popPerfect ();
		}
	}

	public void nearMissTriggered(){
		// A repeat near miss, or one after crossing, is ignored, so the popup shows at most once.
		if (nearMiss || trapCrossFlag) 
			return;
		
		nearMiss = true;
		popNearMiss ();
	}

	void popNearMiss(){
		print ("NearMiss!");
		UiManager.instance.popNearMiss ();
		StartCoroutine (resetNearMiss (1f));
	}

	IEnumerator resetNearMiss(float delay){
		yield return new WaitForSeconds(delay);
	}


	/// <summary>
	/// Finds the path sample nearest this transform by stepping i from 0 to 1 by pathIncrementer,
	/// keeping the i with the smallest distance as trapPathPercentage.
	/// </summary>
	public void pathPercentageOnThisTransform(){
		float distance = Vector3.Distance(transform.position, iTween.PointOnPath(path,0));
		distance = (distance > 0) ? distance : distance*-1;

		trapPathPercentage = 0;
		for (float i = 0; i <= 1; i += pathIncrementer){
			float dist = Vector3.Distance(transform.position, iTween.PointOnPath(path,i));
			if (dist < distance) {
				trapPathPercentage = i; 
				distance = dist;
			}
		}
	}
}
