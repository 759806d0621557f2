/*
 * Raises nearMissTrigger once per instance, on the first enter or stay of a Player-tagged
 * collider; the empty default handler lets it fire with no subscribers.
 */
using System;



using UnityEngine;

public class NearMissScript : MonoBehaviour{
	public event Action nearMissTrigger = () => {};

	bool isTriggered;

	void Start(){
		isTriggered = false;
	}
	void OnTriggerEnter(Collider other){
		if(other.CompareTag("Player")){
			if(isTriggered){ return; }
			isTriggered = true;
			nearMissTrigger();
		}
	}
	
	void OnTriggerStay(Collider other){
		if(other.CompareTag("Player")){
			if(isTriggered){ return; }
			isTriggered = true;
			nearMissTrigger();
		}
	}
}
