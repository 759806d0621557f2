/*
 * Drives a countdown bar from the player's path progress: the bar drains as the car nears
 * finishPercentage, and drift time adds a bonus that is banked when a drift ends. FixedUpdate
 * computes fillValue and LateUpdate copies it to the Image. The drain rate and bonus cap come from
 * the number of StartDriftZone objects found in Start.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using static TweenController;

public class TimeBarController : MonoBehaviour{

	public static TimeBarController instance;

	public RawImage timeBarBG;

	public Image timeBar;	

	public Text timerText;

	[HideInInspector]

	public float fillValue;

	float time_incrementer = 1;

	float currentDriftingBonus;

	float completedDriftsPoints;

	int noOfDriftZones;

	float finPercentEqualiser;

	float timerSpeed;

	float time_decrementer;

	float driftPercentageExcess;

	float driftTimeCounter;

	void Awake () {
		instance = this;
	}

	void Start(){
		fillValue = 1;
		timeBar.fillAmount=1;

		noOfDriftZones = GameObject.FindGameObjectsWithTag("StartDriftZone").Length;

		// With 4 drift zones the bar drains at 1.2 times progress, and the bonus per drift is
		// capped at 0.05 × 80 = 4.
		time_decrementer = 1f + (0.05f*noOfDriftZones);
		time_incrementer = (0.05f*(100 - (5 * noOfDriftZones)));

		finPercentEqualiser = (1f - TweenController.instance.finishPercentage);

		driftPercentageExcess =0;
		driftTimeCounter =0;
		currentDriftingBonus = 0;
		completedDriftsPoints = 0;

		// The bonus step grows with player carSpeed and with how far finishPercentage is below 1.
		timerSpeed = 0.0001f*(TweenController.instance.playerCar.carSpeed+TweenController.instance.playerCar.carSpeed*finPercentEqualiser);
	}

	void LateUpdate(){
		timeBar.fillAmount = fillValue;
	}

	void FixedUpdate(){
		

		if(TweenController.instance.race){

			float currentTime = time_decrementer*(TweenController.instance.playerCar.pathPercentage /TweenController.instance.finishPercentage);

			// Floored at 0 but not capped here, and Image clamps fillAmount to 0..1; with 4 zones,
			// half the finish distance and no bonus, fill is 1 - 0.6 = 0.4.
			fillValue = (1f - currentTime) + currentDriftingBonus + completedDriftsPoints >0 ? (1f - currentTime)  + currentDriftingBonus + completedDriftsPoints : 0;
			if(TweenController.instance.playerDrifting){
				currentDriftingBonus = currentDriftingBonus < time_incrementer ? currentDriftingBonus + timerSpeed : currentDriftingBonus ;
			}
		}
	}

	public void addTime(){
	}

	public void driftPercentEffect(float percentage, int driftNumber){
		driftTimeCounter = 0;
		// A drift at or above 75% of difficulty, as a fraction, banks the full bonus, otherwise
		// half: difficulty 0.8 needs 60.
		if((percentage/100f) >= TweenController.instance.difficulty * 0.75f){
			completedDriftsPoints += currentDriftingBonus;
		}
		else{
			completedDriftsPoints += currentDriftingBonus /2f;
		}
		currentDriftingBonus = 0;
	}

	void OnEnable(){
		
		if(UiManager.instance != null)
			StartCoroutine(dropTimeBar());
	}

	IEnumerator dropTimeBar(){
		Vector3 orgPos = transform.parent.position;
		if(UiManager.instance.startRace){
			// The parent drops in from 100 units above with an elastic ease, then is set back
			// exactly to where it started.
			iTween.MoveFrom(transform.parent.gameObject, iTween.Hash("position",transform.parent.position + new Vector3(0,100,0),"time",1f,"easetype",iTween.EaseType.easeOutElastic));		
			yield return new WaitForSeconds(1f);		
			transform.parent.position = orgPos ;
		}					
	}

	void setTimerText(float time){
		float time_ = time*60;

		string strSec = time_.ToString("00.");
		string strMillisec = ((time_ * 100f) % 60f).ToString("00.");
		if(time_>1){
			
			timerText.text = "00:"+strSec+":"+strMillisec;
			if(time_<10){
				timerText.color = Color.Lerp(timerText.color,Color.red,Time.deltaTime);
			}
		}
	}
}
