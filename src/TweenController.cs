/*
 * Runs a track race by moving each car along an iTween spline. Every car keeps a path fraction,
 * and FixedUpdate advances it through moveCar, which samples the car's spot and a look-ahead spot
 * on the path, drops both onto the ground with downward raycasts, steers the front wheels, tracks
 * air time and turns the car. Start links CarPositionStatus and CarBodyScript to each TweenCar,
 * shuffles the opponents and tweens every car to its grid spot; the player's tween then calls
 * startEffect, which begins looping burnouts. Update and FixedUpdate do nothing while race is
 * false; once it is true, the touchpad starts and stops the player, adjustOppSpeed slows opponents
 * that pull far ahead, and crashes or the finish line hand off to UiManager and CamPathScript.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenController : MonoBehaviour
{

	/// <summary>
	/// Set in Awake; if more than one controller wakes, the last one wins.
	/// </summary>
	public static TweenController instance;

	[Space]
	[Range(0.1f,1)]public float finishPercentage = 0.75f;

	/// <summary>
	/// Cloned once per car in Start as that car's look target; moveCar moves it every step to the
	/// look-ahead point and uses its distance from the car body to size the front-wheel steering.
	/// </summary>
	public Transform lookAtCube;

	/// <summary>
	/// Emission colour written onto every car's skid-trail materials when startEffect runs.
	/// </summary>
	public Color trailColor;

	[Space]
	[HideInInspector] public float difficulty = 0.3f;




	[Space]
	public TouchpadController touchpad;

	[Space]
	public Transform[] waypoints;

	[Space]
	public TweenCar playerCar;
	[System.Serializable]
	public class TweenCar{
		public GameObject car;
		public float carSpeed;
		/// <summary>
		/// Given in percent (0 to 100) and divided by 100 in Start, so the default 0.01 starts the
		/// car at path fraction 0.0001.
		/// </summary>
		[Range(0,100)]public float initialPathPercentage = 0.01f;
		/// <summary>
		/// Path fraction covered; it can grow past 1, and the path lookups in moveCar take it
		/// modulo 1, so 1.02 samples the same point as 0.02.
		/// </summary>
		public float pathPercentage;
		[HideInInspector] public CarBodyScript carBody;
		/// <summary>
		/// Steering side from AngleDir: 1 for right, -1 for left, 0 inside the dead zone;
		/// dirTurnAmount keeps the raw signed value behind it.
		/// </summary>
		[HideInInspector] public int turnDirection;
		[HideInInspector] public float dirTurnAmount;
		[HideInInspector] public Vector3 startPoint;
		[HideInInspector] public CarPositionStatus carPos;
		/// <summary>
		/// Reset to 0 in Start; it staggers where left-behind opponents are placed when the player
		/// finishes (0.01 per rank) and how fast finished opponents slow down.
		/// </summary>
		[HideInInspector] public float carRank;

		/// <summary>
		/// Throttle multiplier, normally between 0 and 1, applied to speed in moveCar; FixedUpdate
		/// eases it toward 1 while allowMove is set and toward 0 otherwise.
		/// </summary>
		public float carStartLerp;
		/// <summary>
		/// Its text doubles as the finishing place: "1" picks the win pose, and "1" to "3" set the
		/// star count in delayFinishUI.
		/// </summary>
		public TextMesh rankCard;
		[HideInInspector] public Transform lookTargetTransform;
		[HideInInspector] public bool finishReached;
	}
	/// <summary>
	/// Shuffled in place at Start, so the index-based targets and targetPosition modes land on
	/// different cars each run.
	/// </summary>
	public OppCar[] oppCars;
	[System.Serializable]
	public class OppCar: TweenCar{
		/// <summary>
		/// A non-empty array replaces waypoints as this car's finalPath, and is drawn in the editor
		/// with pathColor.
		/// </summary>
		public Transform[] customWayPoints;
		public Color pathColor;
		[HideInInspector] public bool closeToPlayer;
		/// <summary>
		/// Speed picked in Start; adjustOppSpeed slows the car from this baseline rather than from
		/// its current speed.
		/// </summary>
		[HideInInspector] public float carInitialSpeed;
		/// <summary>
		/// Path fraction this opponent aims for, spaced by index in Start; adjustOppSpeed2 steers
		/// its speed toward it.
		/// </summary>
		[HideInInspector] public float targetPathPercentage;
		/// <summary>
		/// Starts as index + 1; adjustOppSpeed2 treats 1 as the car chasing its target, 2 and above
		/// as pacing the player, and 0 as a car that has reached its target.
		/// </summary>
		[HideInInspector] public float targetPosition;
		[HideInInspector] public float playerDiffFactor;
		[HideInInspector] public float targetPathDiffFactor;
		[HideInInspector] public Transform[] finalPath;
	}

    float rotateAmount = 60f;
    /// <summary>
    /// Look-ahead in steps of 0.0025 path fraction: Start uses 3 (0.0075 ahead) and moveCar sets 5
    /// (0.0125 ahead) on every call.
    /// </summary>
    float lookAhead = 3f;
	/// <summary>
	/// Gates all of Update and FixedUpdate; Start and delayRaceEnd clear it.
	/// </summary>
	[HideInInspector] public bool race;
	[HideInInspector] public bool playerDrifting;
	/// <summary>
	/// Set by finishRace after its first run, so score saving and the finish UI happen once.
	/// </summary>
	[HideInInspector] public bool isLevelComplete;
	/// <summary>
	/// Lets Update call adjustOppSpeed; turned on by delaySpeedAdjustment, and off when the player
	/// stops at the finish or an opponent reaches its target in adjustOppSpeed2.
	/// </summary>
	bool allowSpeedAdjustment;
	/// <summary>
	/// Seconds the throttle has been held, capped at 1.1 in Update and cleared in
	/// stopPlayerMovement.
	/// </summary>
	float touchTimer;
	float startDriveTime;
	bool startEffectCalled;
	float originalPlayerSpeed;
	/// <summary>
	/// Speed added per boostPlayer(true) call; set to 3 in Start.
	/// </summary>
	int boostPower;
	bool playerDriftMiss;
	/// <summary>
	/// Added to every opponent's speed in FixedUpdate while it is still racing, and to the target
	/// speed of mode-2 opponents in adjustOppSpeed2.
	/// </summary>
	[HideInInspector] public float driftMissFactor;
	bool driftTouched;
	float playerInDriftZoneTime;
	bool driftDiscontinued;
	bool inDriftTurn;
	float indriftTimer;
	bool acuteTurnDirSet;
	float acuteTurnDir;
	int noOfDriftsCompleted;
	float driftTime;
	float currentDriftPercent;
	int currentTurnDir;
	bool rotatePlayer;
	bool rotateStarted;

	/// <summary>
	/// The field defaults are true, but Awake sets both to false.
	/// </summary>
	[HideInInspector] public bool driftHelpEnabled = true;
	[HideInInspector] public bool flipHelpEnabled = true;


	/// <summary>
	/// Awake runs before any Start in the loaded scene, so instance is ready when other objects
	/// start.
	/// </summary>
	void Awake(){
		instance = this;
		driftHelpEnabled = false; 
		flipHelpEnabled = false; 
	}
	// Use this for initialization
	void Start () {
		// Clears every per-race flag, then sets up the player, then each opponent, then the turn
		// direction and the speed-adjustment timer.
		race = false;
		lookAhead = 3;
		touchTimer = 0;
		playerDrifting = false;
		playerDriftMiss = false;
		driftTouched = false;
		inDriftTurn = false;
		indriftTimer = 0;
		acuteTurnDirSet = false;
		acuteTurnDir = 0;
		allowSpeedAdjustment = false;
		playerInDriftZoneTime = 0;
		driftTime = 0;
		driftDiscontinued = false;
		startDriveTime = 3;
		startEffectCalled = false;
		nearFinish = false;
		isLevelComplete = false;
		driftMissFactor = 0;
		noOfDriftsCompleted = 0;

		// The TweenCar, CarBodyScript and the newly added CarPositionStatus are linked to each
		// other before any path lookup uses them.
		playerCar.carPos = playerCar.car.AddComponent<CarPositionStatus>();
		playerCar.turnDirection = 0;
		playerCar.carBody = playerCar.car.GetComponent<CarBodyScript>();
		playerCar.carBody.tweenCar = playerCar;

		playerCar.carPos.tweenCar = playerCar;
		// Example: initialPathPercentage 2 gives 0.02, and the look point below is then 0.02 +
		// 0.0075 = 0.0275.
		playerCar.pathPercentage = playerCar.initialPathPercentage/100;
		// The modulo keeps the look point on the loop: a start at 0.995 looks at 0.0025.
		playerCar.carPos.lookAtPoint = iTween.PointOnPath(waypoints, (playerCar.pathPercentage + 0.0025f * lookAhead)%1);
		playerCar.carPos.raycastLength = 3.5f;

		playerCar.carRank = 0;
		playerCar.carStartLerp = 1;
		playerCar.finishReached = false;
		// The rank card starts fully transparent; Update fades it in once the race runs.
		playerCar.rankCard.color = new Color(playerCar.rankCard.color.r, playerCar.rankCard.color.g, playerCar.rankCard.color.b, 0);

			// With no UiManager present, build index 1 is loaded on top of this scene; the load is
			// asynchronous, so UiManager.instance stays null until it finishes.
			if(UiManager.instance == null)    UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1, UnityEngine.SceneManagement.LoadSceneMode.Additive);

		Vector3 startPoint = iTween.PointOnPath(waypoints, playerCar.pathPercentage);
		RaycastHit startPointHit = new RaycastHit();
		// Drops the grid spot onto whatever lies within 10 units below the spline; on a miss the
		// car aims at the raw spline point.
		if(Physics.Raycast(new Ray(startPoint, Vector3.down), out startPointHit, 10f)){
			startPoint = startPointHit.point;
		}
		playerCar.lookTargetTransform = Instantiate(lookAtCube, startPoint, Quaternion.identity);
			playerCar.lookTargetTransform.name = playerCar.car.name + " lookTarget";

		playerCar.startPoint = startPoint;
		// Drives the car to its grid spot over 3 s with easeOutCubic, calling rotateWheels on the
		// car each update; only the player's tween calls startEffect on completion, so every car's
		// start effects hang off the player's arrival.
		iTween.MoveTo(playerCar.car, iTween.Hash("position", startPoint, "time", startDriveTime, "delay", 0, "onupdate", "rotateWheels", "onupdatetarget", playerCar.car, "easetype", iTween.EaseType.easeOutCubic, "oncomplete", "startEffect", "oncompletetarget", gameObject));

		// Kept so boostPlayer(false) can restore it and adjustOppSpeed2 can set opponent speeds
		// relative to it.
		originalPlayerSpeed = playerCar.carSpeed;
		boostPower = 3;

		// Shuffled before the setup loop, so the index-based values below go to random cars.
		randomize(oppCars, oppCars.Length);
			
		for (int i = 0; i < oppCars.Length; i++)
		{
			oppCars[i].car.AddComponent<OpponentTrapDetector>().oppCarRef = oppCars[i];

			oppCars[i].carBody = oppCars[i].car.GetComponent<CarBodyScript>();
			oppCars[i].carBody.tweenCar = oppCars[i];
			oppCars[i].carPos = oppCars[i].car.AddComponent<CarPositionStatus>();
			oppCars[i].carPos.tweenCar = oppCars[i];
			oppCars[i].closeToPlayer = false;
			oppCars[i].turnDirection = 0;

			oppCars[i].pathPercentage = oppCars[i].initialPathPercentage/100;
			// Spaces targets evenly up to the finish: with finishPercentage 0.75 and 4 opponents,
			// i = 0 gives round(18.75) = 19, minus 0.2 is 18.8, /100 is 0.188, minus 0.025 is
			// 0.163; i = 3 gives (75 - 0.2)/100 - 0.025 = 0.723.
			oppCars[i].targetPathPercentage = (Mathf.Round(finishPercentage * 100/oppCars.Length * (i+1)) - oppCars.Length*0.05f)/100 - 0.025f;
			oppCars[i].finalPath = waypoints;
			if(oppCars[i].customWayPoints.Length!=0)   oppCars[i].finalPath = oppCars[i].customWayPoints;

			oppCars[i].carPos.lookAtPoint = iTween.PointOnPath(oppCars[i].finalPath, (oppCars[i].pathPercentage + 0.0025f * lookAhead)%1);
			oppCars[i].carPos.raycastLength = 3.5f;

            	// OppXmovementScript is added to the body's carMainParent and given both the
            	// player's and this opponent's state.
            	OppXmovementScript oppXmovementCharacteristics = oppCars[i].carBody.carMainParent.AddComponent<OppXmovementScript>();
				oppXmovementCharacteristics.playerCar = playerCar;
				oppXmovementCharacteristics.oppCar = oppCars[i];

			oppCars[i].targetPosition = i+1;
			oppCars[i].targetPathDiffFactor = 0;
			oppCars[i].playerDiffFactor = 0;
			// Float Random.Range includes both ends, so each opponent starts between 0.75 slower
			// and 0.005 faster than the player.
			oppCars[i].carSpeed = playerCar.carSpeed + Random.Range(-0.75f, 0.005f);
			oppCars[i].carInitialSpeed = oppCars[i].carSpeed;
			oppCars[i].carRank = 0;
			oppCars[i].carStartLerp = 1;
			oppCars[i].finishReached = false;
			oppCars[i].rankCard.color = new Color(oppCars[i].rankCard.color.r, oppCars[i].rankCard.color.g, oppCars[i].rankCard.color.b, 0);



			// Opponents are marked running and allowed to move from the start, unlike the player,
			// who waits for a touch; nothing moves until race is set.
			oppCars[i].carPos.allowMove = true;
			oppCars[i].carPos.isRunning = true;
			iTween.PointOnPath(oppCars[i].finalPath, oppCars[i].targetPathPercentage);


			Vector3 oppStartPoint = iTween.PointOnPath(oppCars[i].finalPath, oppCars[i].pathPercentage);
			RaycastHit oppStartPointHit = new RaycastHit();
			if(Physics.Raycast(new Ray(oppStartPoint, Vector3.down), out oppStartPointHit, 10f)){
				oppStartPoint = oppStartPointHit.point;
			}
			oppCars[i].lookTargetTransform = Instantiate(lookAtCube, startPoint, Quaternion.identity);
				oppCars[i].lookTargetTransform.name = oppCars[i].car.name + " lookTarget";

			oppCars[i].startPoint = oppStartPoint;
			// Same grid drop and 3 s drive-in as the player, without a completion callback.
			iTween.MoveTo(oppCars[i].car, iTween.Hash("position", oppStartPoint, "time", startDriveTime, "delay", 0, "onupdate", "rotateWheels", "onupdatetarget", oppCars[i].car, "easetype", iTween.EaseType.easeOutCubic));
		}

		// An exact 0 from Random.Range falls through to -1.
		if(Random.Range(-1f,1f)>0)     currentTurnDir = 1;
		else      currentTurnDir = -1;

		// Speed adjustment turns on 1.5 + 5 = 6.5 s after Start.
		StartCoroutine(delaySpeedAdjustment(5));
	}
	/// <summary>
	/// In-place Fisher–Yates shuffle of the first length entries; int Random.Range excludes its
	/// maximum, so r runs from 0 to i, and a length of 0 or 1 leaves the array as is.
	/// </summary>
	void randomize ( OppCar[] oppCarsOrgArray, int length) 
	{
	    for (var i = length - 1; i > 0; i--)
	    {
	        var r = Random.Range(0, i + 1);
	        OppCar tmp = oppCarsOrgArray[i];
	        oppCarsOrgArray[i] = oppCarsOrgArray[r];
	        oppCarsOrgArray[r] = tmp;
	    }
	}
	/// <summary>
	/// Turns on burnout smoke for every car after 1.5 s, then enables speed adjustment after a
	/// further delay seconds; adjustOppSpeed2 reuses it with delay 1 after each target handoff.
	/// </summary>
	IEnumerator delaySpeedAdjustment(float delay){
		yield return new WaitForSeconds(1.5f); // reduce wait for burnout in initial stage
		playerCar.carBody.rearLeft_driftParticles.gameObject.SetActive(true);
		playerCar.carBody.rearRight_driftParticles.gameObject.SetActive(true);
		for (int i = 0; i < oppCars.Length; i++)
		{
			oppCars[i].carBody.rearLeft_driftParticles.gameObject.SetActive(true);
			oppCars[i].carBody.rearRight_driftParticles.gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(delay); // reduce wait for burnout in initial stage
		allowSpeedAdjustment = true;
	}
	/// <summary>
	/// Called by name from the player's MoveTo tween when it completes; startEffectCalled makes any
	/// later call return at once.
	/// </summary>
	public void startEffect(){
		if(startEffectCalled)	return;
		if(playerCar.carBody.rearLeft_Skidtrail!=null)	playerCar.carBody.rearLeft_Skidtrail.material.SetColor("_EmissionColor", trailColor);
		if(playerCar.carBody.rearRight_Skidtrail!=null)	playerCar.carBody.rearRight_Skidtrail.material.SetColor("_EmissionColor", trailColor);
		startEffectCalled = true;
		startDriveTime = 1;
		// After 1 s the tweens on every car's root object are stopped, ending any drive-in still
		// running.
		StartCoroutine(stopTweenOnAllCars(1));
		StartCoroutine(preRaceBurnout(playerCar));
		for(int i = 0; i < oppCars.Length; i++){
			if(oppCars[i].carBody.rearLeft_Skidtrail!=null)	oppCars[i].carBody.rearLeft_Skidtrail.material.SetColor("_EmissionColor", trailColor);
			if(oppCars[i].carBody.rearRight_Skidtrail!=null)	oppCars[i].carBody.rearRight_Skidtrail.material.SetColor("_EmissionColor", trailColor);
			StartCoroutine(preRaceBurnout(oppCars[i]));
		}
	}
	/// <summary>
	/// Waits delay seconds of scaled time, then stops iTween on the player's and each opponent's
	/// root object.
	/// </summary>
	IEnumerator stopTweenOnAllCars(float delay){
		yield return new WaitForSeconds(delay);
		iTween.Stop(playerCar.car);
		for(int i = 0; i < oppCars.Length; i++)
			iTween.Stop(oppCars[i].car);
	}
	/// <summary>
	/// Editor-only drawing: the main path in black and each non-empty custom path in its car's
	/// pathColor.
	/// </summary>
	void OnDrawGizmos(){
		iTween.DrawPath(waypoints, Color.black);
		for(int i = 0; i < oppCars.Length; i++){
			if(oppCars[i].customWayPoints !=null && oppCars[i].customWayPoints.Length!=0)	iTween.DrawPath(oppCars[i].customWayPoints, oppCars[i].pathColor);
		}
	}
	// Update is called once per frame
	void Update () {
		if(race)
		{
			// Opponent slowdown runs only after delaySpeedAdjustment has allowed it and while the
			// player is neither finished nor crashed.
			if(allowSpeedAdjustment && !playerCar.carPos.trackFinished && !playerCar.carBody.crashed){
				adjustOppSpeed();
			}
			if(!playerCar.carBody.crashed)
			{
				checkIfNearFinish();
				if(!playerCar.carPos.trackFinished){
					// A pending jump counts as held throttle, so the player keeps driving through
					// it without a touch.
					if(touchpad.Touching || playerCar.carPos.jumpNow)
					{
						// Example at 60 fps: each frame adds about 0.0167, reaching the 1.1 cap
						// after roughly 66 frames; allowPlayerMove drives the camera lerp only
						// while the value is at most 1.
						touchTimer = touchTimer + Time.deltaTime <= 1.1f? touchTimer + Time.deltaTime: 1.1f;
						allowPlayerMove();
					}
					// This test is the exact opposite of the one above, so each frame either
					// drives or brakes, never both.
					if(!touchpad.Touching && !playerCar.carPos.jumpNow)
					{
						stopPlayerMovement();
					}
				}
				// LerpUnclamped with t = deltaTime closes that share of the gap each frame, so the
				// card fades in smoothly; the crashed branch fades out on unscaled time at three
				// times the rate, which keeps working while the crash slow motion halves
				// timeScale.
				playerCar.rankCard.color = Color.LerpUnclamped(playerCar.rankCard.color, new Color(playerCar.rankCard.color.r, playerCar.rankCard.color.g, playerCar.rankCard.color.b, 1), Time.deltaTime);
			}
			else{
				playerCar.rankCard.color = Color.LerpUnclamped(playerCar.rankCard.color, new Color(playerCar.rankCard.color.r, playerCar.rankCard.color.g, playerCar.rankCard.color.b, 0), 3*Time.unscaledDeltaTime);
			}

			// Opponent cards fade in while racing and fade out on unscaled time once that car has
			// crashed.
			for(int i = 0; i < oppCars.Length; i++){
				if(!oppCars[i].carBody.crashed){
					oppCars[i].rankCard.color = Color.LerpUnclamped(oppCars[i].rankCard.color, new Color(oppCars[i].rankCard.color.r, oppCars[i].rankCard.color.g, oppCars[i].rankCard.color.b, 1), Time.deltaTime);
				}
				else {
					oppCars[i].rankCard.color = Color.LerpUnclamped(oppCars[i].rankCard.color, new Color(oppCars[i].rankCard.color.r, oppCars[i].rankCard.color.g, oppCars[i].rankCard.color.b, 0), Time.unscaledDeltaTime);
				}
			}
		}
	}

	/// <summary>
	/// Called every frame the throttle is held: the camera part runs each time, but the rest runs
	/// only on the change from stopped to running, guarded by isRunning.
	/// </summary>
	void allowPlayerMove()
	{
		if(touchTimer <= 1){
			CamPathScript.instance.moveCamLerp(touchTimer);
		}
		else CamPathScript.instance.camLerping = false;
		if(playerCar.carPos.isRunning)		return;
		playerCar.carPos.isRunning = true;
		SoundManager.PlaySfx("Fx_Accelerate", 1.25f);

		SoundManager.instance.bgAudio.volume = 0.8f;

		// Clears any brake pitch still playing, then tilts the nose to -6 degrees over 0.3 s and
		// settles back to 0 after a 0.3 s delay.
		iTween.Stop(playerCar.carBody.body_FrontPivot.gameObject);
		iTween.RotateTo(playerCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", -6f, "delay", 0, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "space", Space.Self, "time", 0.3f, "name", "startRot"));
			if(NeckScript.instance!=null)	NeckScript.instance.bobbleBehind();	
		
		playerCar.carPos.allowMove = true;
		iTween.RotateTo(playerCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", 0f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true, "space", Space.Self, "time", 0.7f, "name", "rotateToNormal"));
	}
	/// <summary>
	/// Mirror of allowPlayerMove, guarded so it acts once per release; a hold longer than 0.25 s
	/// gets the stop camera effect before touchTimer resets.
	/// </summary>
	void stopPlayerMovement()
	{
		if(!playerCar.carPos.isRunning)		return;
		playerCar.carPos.isRunning = false;
		SoundManager.PlaySfx("Fx_Brake", 1.25f);
		iTween.Stop(playerCar.carBody.body_FrontPivot.gameObject);
		CamPathScript.instance.camLerping = false;
		if(touchTimer>0.25f)	CamPathScript.instance.playerStopCamEffect(touchTimer);
		touchTimer = 0;

		// Pitches the nose forward 6 degrees, then bounces back to level after 0.3 s.
		iTween.RotateTo(playerCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", 6f, "delay", 0, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "space", Space.Self, "time", 0.3f, "name", "stopRot"));
		playerCar.carPos.allowMove = false;
			if(NeckScript.instance!=null)	NeckScript.instance.bobbleAhead();

		iTween.RotateTo(playerCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", 0f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutBounce, "islocal", true, "space", Space.Self, "time", 0.7f, "name", "rotateToNormal"));
	}	
	/// <summary>
	/// Starts an opponent once; the nose-up pitch plays only when carStartLerp is below 0.5, so a
	/// car that is still rolling skips it. Tween names carry the body's name so two cars' tweens
	/// never share a name.
	/// </summary>
	public void allowOppMove(OppCar oppCar)
	{
		if(oppCar.carPos.isRunning)		return;
		oppCar.carPos.isRunning = true;
		oppCar.carPos.allowMove = true;
		iTween.Stop(oppCar.carBody.body_FrontPivot.gameObject);
		if(oppCar.carStartLerp < 0.5f){
			iTween.RotateTo(oppCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", -6f, "delay", 0, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "space", Space.Self, "time", 0.3f, "name", "startRot" + oppCar.carBody.gameObject.name));
		}
		iTween.RotateTo(oppCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", 0f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true, "space", Space.Self, "time", 0.7f, "name", "rotateToNormal" + oppCar.carBody.gameObject.name));
	}
	/// <summary>
	/// Stops an opponent once; instantStop zeroes carStartLerp, which also skips the nose dip (it
	/// needs more than 0.5) and leaves moveCar only the drop-gravity term to move the car.
	/// </summary>
	public void stopOppMovement(OppCar oppCar, bool instantStop = false)
	{
		if(!oppCar.carPos.isRunning)		return;
		oppCar.carPos.isRunning = false;
		oppCar.carPos.allowMove = false;	
		if(instantStop)	oppCar.carStartLerp = 0;
		iTween.Stop(oppCar.carBody.body_FrontPivot.gameObject);

		if(oppCar.carStartLerp > 0.5f){
			iTween.RotateTo(oppCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", 6f , "delay", 0, "easetype", iTween.EaseType.easeOutCirc, "islocal", true, "space", Space.Self, "time", 0.3f, "name", "stopRot" + oppCar.carBody.gameObject.name));
		}
		iTween.RotateTo(oppCar.carBody.body_FrontPivot.gameObject, iTween.Hash("x", 0f, "delay", 0.3f, "easetype", iTween.EaseType.easeOutExpo, "islocal", true, "space", Space.Self, "time", 0.7f, "name", "rotateToNormal" + oppCar.carBody.gameObject.name));
	}

	/// <summary>
	/// Moves every car at the physics rate; inside FixedUpdate, Time.deltaTime returns the fixed
	/// step.
	/// </summary>
	void FixedUpdate () {
		if(race)
		{
			if(!playerCar.carBody.crashed)	//player car not crashed
			{
				if(!playerCar.carPos.trackFinished)	//until track is finished
				{
					if(playerCar.carPos.allowMove)
					{
						// Example with a 0.02 s step: t = 0.3, so from 0 the multiplier goes 0.3,
						// 0.51, 0.66 and passes 0.9 after seven steps; releasing uses t = 0.16.
						playerCar.carStartLerp = Mathf.LerpUnclamped(playerCar.carStartLerp, 1, 15*Time.deltaTime);
						// AudioUpdate fades the background track toward 0.25 over 5 s while
						// driving and toward 0 over 1 s while braking.
						iTween.AudioUpdate(playerCar.car, iTween.Hash("audiosource", SoundManager.instance.bgAudio, "volume", 0.25f, "time", 5));
					}
					else{
						playerCar.carStartLerp = Mathf.LerpUnclamped(playerCar.carStartLerp, 0, 8*Time.deltaTime);
						iTween.AudioUpdate(playerCar.car, iTween.Hash("audiosource", SoundManager.instance.bgAudio, "volume", 0, "time", 1));
					}
					moveCar(waypoints, playerCar.car, playerCar.carStartLerp, playerCar.carSpeed, playerCar.carBody, ref playerCar.pathPercentage, ref playerCar.turnDirection, ref playerCar.dirTurnAmount, playerCar.carPos, playerCar.lookTargetTransform);
				}
				else{
					// Past the finish the car coasts while carStartLerp is above 0.5, decaying it
					// with t = 2 * step; at 0.02 s that is 4% per step, so from 1 it takes about
					// 17 steps to drop below 0.5.
					if(playerCar.carStartLerp > 0.5f){
						moveCar(waypoints, playerCar.car, playerCar.carStartLerp, playerCar.carSpeed, playerCar.carBody, ref playerCar.pathPercentage, ref playerCar.turnDirection, ref playerCar.dirTurnAmount, playerCar.carPos, playerCar.lookTargetTransform);		
						playerCar.carStartLerp = Mathf.LerpUnclamped(playerCar.carStartLerp, 0, 2*Time.deltaTime);
					}
					else{
						// True only on the first step after coasting ends, because carStartLerp is
						// set to 0 right after, so the finish UI, music stop and opponent
						// placement run once.
						if(playerCar.carStartLerp != 0){
							CamPathScript.instance.resetFOV();
							UiManager.instance.finishPointReached();
							allowSpeedAdjustment = false;
							SoundManager.StopBgAudio("DriveBG");
							for(int i = 0; i < oppCars.Length; i++){
								oppCars[i].carSpeed = playerCar.carSpeed + 1;

								// Opponents still short of finishPercentage - 0.05 are crashed
								// with boxCrash and moved up; with finishPercentage 0.75 and
								// carRank 3 the new fraction is 0.70 - 0.03 = 0.67. crashed is
								// cleared just before boxCrash is called.
								if(oppCars[i].pathPercentage < this.finishPercentage - 0.05f){
									oppCars[i].carBody.crashed = false;
									oppCars[i].carBody.boxCrash();
									oppCars[i].pathPercentage = (this.finishPercentage - 0.05f)-0.01f * oppCars[i].carRank;
								}	
							}
						}
						playerCar.carStartLerp = 0;
						// Slides the player toward endPoint in x and z only; the distance check
						// below uses all three axes, so a height gap also delays finishRace.
						playerCar.car.transform.position = Vector3.LerpUnclamped(playerCar.car.transform.position, new Vector3(playerCar.carPos.endPoint.x, playerCar.car.transform.position.y, playerCar.carPos.endPoint.z), 1.5f*Time.deltaTime);
						if(Vector3.Distance(playerCar.car.transform.position, new Vector3(playerCar.carPos.endPoint.x, playerCar.carPos.endPoint.y, playerCar.carPos.endPoint.z))<1){
							finishRace();
						}
					}
				}
			}
			else{
				// A crashed player keeps sliding along the path until its speed, dropping 2.5
				// units per second, falls to 0.05.
				if(playerCar.carSpeed>0.05f)	moveCar(waypoints, playerCar.car, playerCar.carStartLerp, playerCar.carSpeed, playerCar.carBody, ref playerCar.pathPercentage, ref playerCar.turnDirection, ref playerCar.dirTurnAmount, playerCar.carPos, playerCar.lookTargetTransform);	
				playerCar.carStartLerp = 0.5f;			//to handle position when straight from jump trick.... else triggers distance check in carStartLerp == 0 in update
				playerCar.carSpeed = Mathf.MoveTowards(playerCar.carSpeed, 0, 2.5f*Time.deltaTime);
			}

			// Opponents keep moving whether or not the player has crashed.
			for(int i = 0; i < oppCars.Length; i++){
				if(!oppCars[i].carBody.crashed)
				{
					if(!oppCars[i].carPos.trackFinished){
						if(oppCars[i].carPos.allowMove){
							oppCars[i].carStartLerp = Mathf.LerpUnclamped(oppCars[i].carStartLerp, 1, 15*Time.deltaTime);
						}
						else	oppCars[i].carStartLerp = Mathf.LerpUnclamped(oppCars[i].carStartLerp, 0, 8*Time.deltaTime);
						// driftMissFactor is added only while the opponent is still racing.
						moveCar(oppCars[i].finalPath, oppCars[i].car, oppCars[i].carStartLerp, oppCars[i].carSpeed + driftMissFactor, oppCars[i].carBody, ref oppCars[i].pathPercentage, ref oppCars[i].turnDirection, ref oppCars[i].dirTurnAmount, oppCars[i].carPos, oppCars[i].lookTargetTransform);
					}
					else {
						if(oppCars[i].carStartLerp > 0.5f){
							moveCar(oppCars[i].finalPath, oppCars[i].car, oppCars[i].carStartLerp, oppCars[i].carSpeed, oppCars[i].carBody, ref oppCars[i].pathPercentage, ref oppCars[i].turnDirection, ref oppCars[i].dirTurnAmount, oppCars[i].carPos, oppCars[i].lookTargetTransform);		
							// Rank speeds the slowdown: rank 0 uses t = 1.05 * step and rank 2
							// uses 1.35 * step, so higher carRank values coast for a shorter time.
							oppCars[i].carStartLerp = Mathf.LerpUnclamped(oppCars[i].carStartLerp, 0, (1.05f + 0.15f * oppCars[i].carRank) *Time.deltaTime);
						}
						else{
							oppCars[i].carStartLerp = 0;
							// Once coasting ends the car is pulled toward endPoint until within
							// 0.25 units; playFinishStance fires inside 1 unit and acts once per
							// car through finishReached.
							if(Vector3.Distance(oppCars[i].car.transform.position, new Vector3(oppCars[i].carPos.endPoint.x, oppCars[i].carPos.endPoint.y, oppCars[i].carPos.endPoint.z))>0.25f){

								oppCars[i].car.transform.position = Vector3.LerpUnclamped(oppCars[i].car.transform.position, new Vector3(oppCars[i].carPos.endPoint.x, oppCars[i].car.transform.position.y, oppCars[i].carPos.endPoint.z), 1.5f*Time.deltaTime);
								// Pulls the body's local x and z back to 0 while keeping its
								// height.
								oppCars[i].carBody.carMainParent.transform.localPosition = Vector3.LerpUnclamped(oppCars[i].carBody.carMainParent.transform.localPosition, new Vector3(0, oppCars[i].carBody.carMainParent.transform.localPosition.y, 0), 4f * Time.deltaTime);
								if(Vector3.Distance(oppCars[i].car.transform.position, new Vector3(oppCars[i].carPos.endPoint.x, oppCars[i].carPos.endPoint.y, oppCars[i].carPos.endPoint.z))<1){
									playFinishStance(oppCars[i], false);
								}
							}
							else{
								oppCars[i].carBody.carMainParent.transform.localPosition = new Vector3(0, oppCars[i].carBody.carMainParent.transform.localPosition.y, 0);
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// One movement step for any car: advances the path fraction, samples the car point and a point
	/// 0.0125 further on, drops both to the ground by raycast, places the car and its look target,
	/// sets wheel heights and air state from wheel raycasts, then yaws the car fast and pitches it
	/// slowly toward the look point. The ref parameters update the TweenCar fields in place.
	/// </summary>
	void moveCar(Transform[] wayPoints, GameObject target, float startLerp, float speed, CarBodyScript targetCarBody, ref float targetPathPercentage, ref int targetTurnDir, ref float turnAmount, CarPositionStatus targetPos, Transform lookTargetTransform){
		if(targetPos.carInAir){
			// In the air the factor only rises, toward -descendValue; while descending,
			// descendValue is below -0.5, so that target is positive. On the ground it decays
			// toward 0.
			if(targetPos.dropGravityFactor < -targetPos.descendValue)	targetPos.dropGravityFactor = Mathf.Lerp(targetPos.dropGravityFactor, 0 + -targetPos.descendValue, 4*Time.deltaTime);
		}
		else	targetPos.dropGravityFactor = Mathf.Lerp(targetPos.dropGravityFactor, 0, 2*Time.deltaTime);

		// Example: speed 10, startLerp 1 and no drop gravity add 0.001 per step; at 50 steps a
		// second that is 0.05 of the path each second, one lap in 20 s. Multiplying by
		// Time.timeScale shrinks each step during slow motion.
		targetPathPercentage = targetPathPercentage + 0.0001f * (speed * startLerp + 2*(targetPos.dropGravityFactor)) * Time.timeScale;
		// Smoke emission follows the throttle, so it thins out as the car slows.
		targetCarBody.rearLeft_driftParticles.emissionRate = targetCarBody.initialSmokeEmissionRate * startLerp;
		targetCarBody.rearRight_driftParticles.emissionRate = targetCarBody.initialSmokeEmissionRate * startLerp;
		lookAhead = 5;
		Vector3 lookAtPoint = (iTween.PointOnPath(wayPoints, (targetPathPercentage + 0.0025f * lookAhead)%1));
		Vector3 rayCastStart = lookAtPoint;
		Vector3 rayCastStart_car = iTween.PointOnPath(wayPoints, targetPathPercentage %1);
		Vector3 rayCastEnd_car = rayCastStart_car;

		// Airborne cars shorten the ground probe toward 2.5 on unscaled time; grounded cars use
		// 3.5.
		if(targetPos.carInAir){
			targetPos.raycastLength = Mathf.Lerp(targetPos.raycastLength, 2.5f, Time.unscaledDeltaTime*5);
		}
		else	targetPos.raycastLength = 3.5f;

		RaycastHit lookAt_hit = new RaycastHit();
		Ray lookAtRay = new Ray(rayCastStart, Vector3.down);
		Debug.DrawLine(lookAtRay.origin, new Vector3(lookAtRay.origin.x, lookAtRay.origin.y - targetPos.raycastLength, lookAtRay.origin.z));
		// On a hit, carLookElevation moves toward the spline point's height above ground in steps
		// of elevationDelta_carLookAt, and that step grows toward 1 faster the nearer the ground
		// is: a hit 1 unit down adds about 0.36 per second.
		if(Physics.Raycast(lookAtRay, out lookAt_hit, targetPos.raycastLength)){
			rayCastStart = lookAt_hit.point;
			targetPos.carLookElevation = Mathf.MoveTowards(targetPos.carLookElevation, lookAtPoint.y - rayCastStart.y, targetPos.elevationDelta_carLookAt);
			targetPos.elevationDelta_carLookAt = Mathf.MoveTowards(targetPos.elevationDelta_carLookAt, 1, ((1/(lookAt_hit.distance*2.75f))*Time.deltaTime));
		}
		else{
			targetPos.carLookElevation = Mathf.MoveTowards(targetPos.carLookElevation, 0, 3*Time.deltaTime);
			targetPos.elevationDelta_carLookAt = Mathf.MoveTowards(targetPos.elevationDelta_carLookAt, 0, (Time.deltaTime));
		}
		// Lowered by the smoothed offset, so once settled the look point sits on the ground rather
		// than on the spline.
		targetPos.lookAtPoint = new Vector3(lookAtPoint.x, lookAtPoint.y - targetPos.carLookElevation, lookAtPoint.z);
		// A look point more than 0.75 above the car marks ascending, and more than 0.5 below marks
		// descending; outside those bands each value eases back to 0.
		if(targetPos.lookAtPoint.y - target.transform.position.y > 0.75f){
			targetPos.carAscending = true;
			targetPos.ascendValue =  targetPos.lookAtPoint.y - target.transform.position.y;
		}
		else{
			targetPos.carAscending = false;
			targetPos.ascendValue = Mathf.MoveTowards(targetPos.ascendValue, 0, Time.deltaTime);
		}
		if(targetPos.lookAtPoint.y - target.transform.position.y < -0.5f){
			targetPos.carDescending = true;
			targetPos.descendValue =  targetPos.lookAtPoint.y - target.transform.position.y;
		}
		else{
			targetPos.carDescending = false;
			targetPos.descendValue = Mathf.MoveTowards(targetPos.descendValue, 0, 0.75f*Time.deltaTime);
		}

		RaycastHit carPoint_hit = new RaycastHit();
		// Same smoothing for the car's own point; below a step of 0.25 + 1/speed the step grows by
		// 1/distance per second, above it the step jumps to 1. Example: speed 4 sets the threshold
		// to 0.5; speed 0 makes 1/speed infinite, so the slow branch always runs.
		if(Physics.Raycast(new Ray(rayCastEnd_car, Vector3.down), out carPoint_hit, targetPos.raycastLength )){
			rayCastEnd_car = carPoint_hit.point;
			targetPos.carPointElevation = Mathf.MoveTowards(targetPos.carPointElevation, rayCastStart_car.y - rayCastEnd_car.y, targetPos.elevationDelta_carPoint);
			if(targetPos.elevationDelta_carPoint<0.25f + 1f/speed)		targetPos.elevationDelta_carPoint = Mathf.MoveTowards(targetPos.elevationDelta_carPoint, 1, ((1f/carPoint_hit.distance)*Time.deltaTime));
			else	targetPos.elevationDelta_carPoint = Mathf.MoveTowards(targetPos.elevationDelta_carPoint, 1, 1);
		}
		else{
			targetPos.carPointElevation = Mathf.MoveTowards(targetPos.carPointElevation, 0, 3*Time.deltaTime);
			targetPos.elevationDelta_carPoint = Mathf.MoveTowards(targetPos.elevationDelta_carPoint, 0, (Time.deltaTime));
		}
		// The car sits at the spline's x and z, with its height lowered by the smoothed ground
		// offset.
		target.transform.position = new Vector3(rayCastStart_car.x, rayCastStart_car.y - targetPos.carPointElevation, rayCastStart_car.z);

		// The look target uses the raw look-ahead point, faces like the car body and is shifted
		// sideways by the body's local x, so steering follows a lateral offset of the body.
		lookTargetTransform.position = lookAtPoint;
		lookTargetTransform.rotation = targetCarBody.transform.rotation;
		lookTargetTransform.position = lookTargetTransform.position + lookTargetTransform.right * targetCarBody.carMainParent.transform.localPosition.x;

		// Steering amount is the look target's distance from the body divided by 8, with results
		// under 1 zeroed: 12 units gives 1.5, 6 units gives 0. The wheel on the turning side aims
		// that far to its side and the other wheel copies its angles.
		float turnAngle = Vector3.Distance(lookTargetTransform.position, targetCarBody.transform.position);
		if(!targetPos.carInAir){
			turnAngle /= 8;
			turnAngle = turnAngle < 1 ? 0 : turnAngle;
			if(targetTurnDir>0){
				targetCarBody.parent_FrontLeft.LookAt(lookTargetTransform.position + lookTargetTransform.right*turnAngle);
				targetCarBody.parent_FrontRight.localEulerAngles = targetCarBody.parent_FrontLeft.localEulerAngles;
			}
			else if(targetTurnDir<0){
				targetCarBody.parent_FrontRight.LookAt(lookTargetTransform.position + lookTargetTransform.right*-turnAngle);
				targetCarBody.parent_FrontLeft.localEulerAngles = targetCarBody.parent_FrontRight.localEulerAngles;
			}
		}
		else{
			// In the air both front wheels slowly straighten.
			targetCarBody.parent_FrontLeft.localRotation = Quaternion.Slerp(targetCarBody.parent_FrontLeft.localRotation, Quaternion.identity, Time.deltaTime);
			targetCarBody.parent_FrontRight.localRotation = Quaternion.Slerp(targetCarBody.parent_FrontRight.localRotation, Quaternion.identity, Time.deltaTime);
		}



		RaycastHit hit_FrontRight = new RaycastHit();
		Ray frontRight = new Ray(targetCarBody.parent_FrontRight.position, Vector3.down);
		Debug.DrawLine(frontRight.origin, new Vector3(frontRight.origin.x, frontRight.origin.y - 0.5f, frontRight.origin.z), Color.yellow);
		// Only the front-right probe, 0.75 down, is cast, and its hit height sets both front
		// pivots; a crashed car always takes the else branch.
		if(Physics.Raycast(frontRight, out hit_FrontRight, 0.75f) && !targetCarBody.crashed){
			targetCarBody.pivot_FrontLeft.position = new Vector3(targetCarBody.pivot_FrontLeft.position.x,hit_FrontRight.point.y, targetCarBody.pivot_FrontLeft.position.z);
			targetCarBody.pivot_FrontLeft.localPosition = Vector3.Lerp(targetCarBody.pivot_FrontLeft.localPosition, new Vector3(0, targetCarBody.pivot_FrontLeft.localPosition.y, 0), 15* Time.deltaTime);
			targetCarBody.pivot_FrontRight.position = new Vector3(targetCarBody.pivot_FrontRight.position.x, hit_FrontRight.point.y, targetCarBody.pivot_FrontRight.position.z);
			targetCarBody.pivot_FrontRight.localPosition = Vector3.Lerp(targetCarBody.pivot_FrontRight.localPosition, new Vector3(0, targetCarBody.pivot_FrontRight.localPosition.y, 0), 15 * Time.deltaTime);
			// landingEffect sets its own rotateXSpeed, so the 0.75 is held back while carLanding
			// is set.
			if(!targetPos.carLanding)		targetPos.rotateXSpeed = 0.75f;
			// A landing effect plays only after more than 0.5 s in the air and not while one is
			// already running; carInAir must still be true from the previous step, so this check
			// comes before clearing it.
			if(targetPos.carInAir && targetPos.airTime > 0.5f && !targetPos.carLanding)	StartCoroutine(landingEffect(targetPos, targetCarBody));
			targetPos.carInAir = false;
			targetPos.airTime = 0;
		}
		else{
			// No ground under the front: pivots return to their rest positions; airborne cars that
			// are descending ease rotateXSpeed to 0.25, grounded ones use 1.
			targetCarBody.pivot_FrontLeft.localPosition = Vector3.Lerp(targetCarBody.pivot_FrontLeft.localPosition, targetCarBody.pivot_FrontLeft_LocalPos, 15* Time.deltaTime);
			targetCarBody.pivot_FrontRight.localPosition = Vector3.Lerp(targetCarBody.pivot_FrontRight.localPosition, targetCarBody.pivot_FrontRight_LocalPos, 15 * Time.deltaTime);
			if(!targetPos.carInAir)	targetPos.rotateXSpeed = 1;
			else if(targetPos.carDescending){
				targetPos.rotateXSpeed = Mathf.MoveTowards(targetPos.rotateXSpeed, 0.25f, 0.75f * Time.deltaTime);
			}
		}

		RaycastHit hit_RearLeft = new RaycastHit();
		Ray rearLeft = new Ray(targetCarBody.parent_RearLeft.position, Vector3.down);
		Debug.DrawLine(rearLeft.origin, new Vector3(rearLeft.origin.x, rearLeft.origin.y - 0.5f, rearLeft.origin.z), Color.yellow);
		// The rear-left probe sets both rear pivots, and a miss here is what marks the car
		// airborne and counts air time; since the front check ran first, a step with ground under
		// the front but none under the rear still ends in the air.
		if(Physics.Raycast(rearLeft, out hit_RearLeft, 0.75f) && !targetCarBody.crashed){
			targetCarBody.pivot_RearLeft.position = new Vector3(targetCarBody.pivot_RearLeft.position.x,hit_RearLeft.point.y, targetCarBody.pivot_RearLeft.position.z);
			targetCarBody.pivot_RearLeft.localPosition = Vector3.Lerp(targetCarBody.pivot_RearLeft.localPosition, new Vector3(0, targetCarBody.pivot_RearLeft.localPosition.y, 0), 15* Time.deltaTime);
			targetCarBody.pivot_RearRight.position = new Vector3(targetCarBody.pivot_RearRight.position.x, hit_RearLeft.point.y, targetCarBody.pivot_RearRight.position.z);
			targetCarBody.pivot_RearRight.localPosition = Vector3.Lerp(targetCarBody.pivot_RearRight.localPosition, new Vector3(0, targetCarBody.pivot_RearRight.localPosition.y, 0), 15 * Time.deltaTime);
		}
		else{
			targetCarBody.pivot_RearLeft.localPosition = Vector3.Lerp(targetCarBody.pivot_RearLeft.localPosition, targetCarBody.pivot_RearLeft_LocalPos, 15* Time.deltaTime);
			targetCarBody.pivot_RearRight.localPosition = Vector3.Lerp(targetCarBody.pivot_RearRight.localPosition, targetCarBody.pivot_RearRight_LocalPos, 15 * Time.deltaTime);
			targetPos.carInAir = true;
			targetPos.airTime += Time.deltaTime;
		}

		// AngleDir returns exact 1, -1 or 0, so the checks below always match one branch.
		float localTurnDir = AngleDir(target.transform.forward, lookAtPoint - target.transform.position, target.transform.up, ref turnAmount);
		
		
		if(localTurnDir == 0f)
		{
			targetTurnDir = 0;
		}
		else if(localTurnDir == 1f)
		{
			targetTurnDir = 1;
		}
		else if(localTurnDir == -1f)
		{
			targetTurnDir = -1;
		}

		// Yaw uses t = 100 * step, which Slerp clamps to 1 at normal step sizes, so heading snaps
		// each step; pitch uses 5 * rotateXSpeed * step, e.g. 0.1 at rotateXSpeed 1 and a 0.02 s
		// step.
		Quaternion wantedRot = Quaternion.LookRotation(targetPos.lookAtPoint - target.transform.position);
		target.transform.localRotation = Quaternion.Slerp(target.transform.localRotation, Quaternion.Euler(target.transform.localEulerAngles.x, wantedRot.eulerAngles.y, target.transform.localEulerAngles.z), 100*Time.deltaTime);
		target.transform.localRotation = Quaternion.Slerp(target.transform.localRotation, Quaternion.Euler(wantedRot.eulerAngles.x, target.transform.localEulerAngles.y, target.transform.localEulerAngles.z), 5 * targetPos.rotateXSpeed * Time.deltaTime);
	}
	/// <summary>
	/// Runs once per landing: carLanding blocks both a second start and the ground branch from
	/// overwriting rotateXSpeed for about 0.55 s.
	/// </summary>
	IEnumerator landingEffect(CarPositionStatus targetCarPos, CarBodyScript targetCarBody){
		targetCarPos.carLanding = true;
		float airTimeOnLand = targetCarPos.airTime;
		targetCarPos.carLanded(airTimeOnLand);

		// A roll between 110 and 250 degrees on landing means the car is upside down, which
		// crashes the car that landed with type 2.
		if(targetCarBody.carModel_RollPivot.transform.localEulerAngles.z > 110 && targetCarBody.carModel_RollPivot.transform.localEulerAngles.z < 250){
			crashCar(targetCarBody.tweenCar.car, targetCarBody, 2, ref targetCarBody.crashed);	
		}
		yield return new WaitForSeconds(0.025f);
		// Example: 1 s in the air gives rotateXSpeed 50, which makes the pitch Slerp snap to the
		// ground slope.
		targetCarPos.rotateXSpeed = 50*airTimeOnLand;
		
		yield return new WaitForSeconds(0.025f);
		
		// The body kicks back at the rear and forward at the front by 15 + 0.2 per air second,
		// lasting half the air time; the front starts a few frames after the rear.
		iTween.PunchRotation(targetCarBody.wheelsAndBody_RearPivot.gameObject, iTween.Hash("amount", new Vector3(-15-0.2f*airTimeOnLand, 0 , 0), "delay", 1.75f* Time.deltaTime, "time", airTimeOnLand*0.5f, "space", Space.Self, "easetype", iTween.EaseType.easeInOutExpo));
		iTween.PunchRotation(targetCarBody.wheelsAndBody_FrontPivot.gameObject, iTween.Hash("amount", new Vector3(15 + 0.2f*airTimeOnLand, 0 , 0), "delay", 8* Time.deltaTime, "time", airTimeOnLand*0.5f, "space", Space.Self, "easetype", iTween.EaseType.easeInOutExpo));
		yield return new WaitForSeconds(0.5f);
		targetCarPos.carLanding = false;
	}

	/// <summary>
	/// Slows any opponent more than 10 units from the player and ahead on the path: the target is
	/// carInitialSpeed minus 25 times the fraction lead, approached at t = lead * 10 * deltaTime.
	/// Example: a lead of 0.04 targets carInitialSpeed - 1 at t = 0.4 * deltaTime. With no lead t
	/// is 0, so the speed stays where it is, and targets of 1 or less are skipped.
	/// </summary>
	void adjustOppSpeed(){
		for(int i = 0; i < oppCars.Length; i++){
				float distanceFromPlayer = Vector3.Distance(playerCar.carBody.carMainParent.transform.position, oppCars[i].carBody.carMainParent.transform.position);
				float pathPercentageDiffFromPlayer = 0;
				if(distanceFromPlayer>10 && playerCar.pathPercentage < oppCars[i].pathPercentage){
					pathPercentageDiffFromPlayer = oppCars[i].pathPercentage - playerCar.pathPercentage;
				}
				if(oppCars[i].carInitialSpeed - pathPercentageDiffFromPlayer*25 > 1)	oppCars[i].carSpeed = Mathf.Lerp(oppCars[i].carSpeed, oppCars[i].carInitialSpeed - pathPercentageDiffFromPlayer*25, pathPercentageDiffFromPlayer*10*Time.deltaTime);
		}
	}
	/// <summary>
	/// Paces each opponent by its targetPosition mode: mode 1 chases its target fraction and hands
	/// off on arrival, modes 2 and above follow the player's path fraction, and mode 0 trails the
	/// player's speed by 0.2.
	/// </summary>
	void adjustOppSpeed2(){
		for(int i = 0; i < oppCars.Length; i++){
			if(oppCars[i].targetPosition == 1){
				// World distance to the target point on the main waypoints, scaled by 0.1.
				float distanceFromTarget = 0.1f*Vector3.Distance(iTween.PointOnPath(waypoints, oppCars[i].targetPathPercentage), oppCars[i].car.transform.position);
				float distanceFromPlayer = Vector3.Distance(oppCars[i].car.transform.position, playerCar.car.transform.position);
				// Share of the target still ahead: target 0.163 at fraction 0.1 gives 0.063 /
				// 0.163, about 0.39.
				float distanceFromTargetPoints = (oppCars[i].targetPathPercentage - oppCars[i].pathPercentage)/oppCars[i].targetPathPercentage;

				float driftLerpTime = 3;
				if(distanceFromTarget<2){
					oppCars[i].targetPathDiffFactor = Mathf.Lerp(oppCars[i].targetPathDiffFactor, oppCars[i].pathPercentage/oppCars[i].targetPathPercentage, 1.5f* Time.deltaTime);
				}
				else if(distanceFromTarget<4){
					oppCars[i].targetPathDiffFactor = Mathf.Lerp(oppCars[i].targetPathDiffFactor, oppCars[i].pathPercentage/oppCars[i].targetPathPercentage*0.25f, 1.5f*Time.deltaTime);
				}
				// Speed is steered only once less than 90% of the target remains; closer than 35%
				// it uses tighter distance bands and different lerp rates.
				if(distanceFromTargetPoints < 0.9f){
					if(distanceFromTargetPoints < 0.35f){
						if(distanceFromPlayer > 4){
							oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -0.2f * Mathf.Clamp(distanceFromPlayer, 6.5f, 10), Time.deltaTime*4);
							driftLerpTime = 7.5f;
						}
						else if(distanceFromPlayer < -4){
							oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, 0.5f*Mathf.Clamp(distanceFromPlayer, -10, -6.5f), Time.deltaTime*6);
							driftLerpTime = 7.2f;
						}
						else {
							oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -distanceFromPlayer*0.1f, Time.deltaTime*6);
							driftLerpTime = 5.1f;
						}
					}
					else{
						if(distanceFromPlayer > 7){
							oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -0.2f * Mathf.Clamp(distanceFromPlayer, 6.5f, 15), Time.deltaTime*4);
							driftLerpTime = 5;
						}
						else if(distanceFromPlayer < -7){
							oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, 0.5f*Mathf.Clamp(distanceFromPlayer, -15, -6.5f), Time.deltaTime*6);
							driftLerpTime = 7;
						}
						else {
							oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -distanceFromPlayer*0.1f, Time.deltaTime*6);
							driftLerpTime = 1.5f;
						}
					}
					// Example: player speed 10, playerDiffFactor -1.3 and targetPathDiffFactor 0.5
					// give 8.2; anything under 1 is raised to 1.
					float targetSpeed = playerCar.carSpeed + oppCars[i].playerDiffFactor - 1 * oppCars[i].targetPathDiffFactor;
					targetSpeed = targetSpeed < 1 ? 1: targetSpeed;
					oppCars[i].carSpeed = Mathf.Lerp(oppCars[i].carSpeed, targetSpeed, Time.deltaTime*(driftLerpTime + oppCars[i].pathPercentage/oppCars[i].targetPathPercentage ));	
				}
	
				// Within 0.25% of its target the car drops to mode 0 at originalPlayerSpeed - 0.5,
				// the next car takes mode 1, the one after takes mode 2 at originalPlayerSpeed,
				// and speed adjustment pauses for 2.5 s through delaySpeedAdjustment(1).
				if(distanceFromTargetPoints<0.0025f){
					allowSpeedAdjustment = false;
					oppCars[i].targetPosition = 0;
					oppCars[i].carSpeed = originalPlayerSpeed - 0.5f;
					if(i+1<oppCars.Length)	oppCars[i+1].targetPosition = 1;
					if(i+2<oppCars.Length){
						oppCars[i+2].targetPosition = 2;
						oppCars[i+2].carSpeed = originalPlayerSpeed;
					}
					StartCoroutine(delaySpeedAdjustment(1));
				}
			}
			else if(oppCars[i].targetPosition == 2){
				// Here distance is the path-fraction lead over the player, not world units.
				float distanceFromPlayer = oppCars[i].pathPercentage - playerCar.pathPercentage;
				float distanceFromTargetPoints = (oppCars[i].targetPathPercentage - oppCars[i].pathPercentage)/oppCars[i].targetPathPercentage;
				if(distanceFromTargetPoints<0.2f){
					oppCars[i].targetPathDiffFactor = Mathf.Lerp(oppCars[i].targetPathDiffFactor, oppCars[i].pathPercentage/oppCars[i].targetPathPercentage, 0.25f*Time.deltaTime);
				}
				// Ahead by more than 0.005 pulls the factor to minus the lead, behind pushes it to
				// 5 times the gap, and in between uses -3 times the lead.
				if(distanceFromPlayer > 0.005f){
					oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -1*distanceFromPlayer, Time.deltaTime*2);
				}
				else if(distanceFromPlayer <-0f){
					oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -5*distanceFromPlayer, Time.deltaTime*2);
				}
				else{
					oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -3*distanceFromPlayer, Time.deltaTime*3);
				}
				oppCars[i].carSpeed = Mathf.Lerp(oppCars[i].carSpeed, playerCar.carSpeed + oppCars[i].playerDiffFactor - 0.75f * oppCars[i].targetPathDiffFactor + driftMissFactor, Time.deltaTime*0.5f);
			}
			else if(oppCars[i].targetPosition>2){
				float distanceFromPlayer = oppCars[i].pathPercentage - playerCar.pathPercentage;
				float distanceFromTargetPoints = (oppCars[i].targetPathPercentage - oppCars[i].pathPercentage)/oppCars[i].targetPathPercentage;
				if(distanceFromTargetPoints<0.2f){
					oppCars[i].targetPathDiffFactor = Mathf.Lerp(oppCars[i].targetPathDiffFactor, oppCars[i].pathPercentage/oppCars[i].targetPathPercentage, 0.25f*Time.deltaTime);
				}
				if(distanceFromPlayer > 0.05f){
					oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -1*distanceFromPlayer, Time.deltaTime*4);
				}
				else if(distanceFromPlayer <-0f){
					oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -5*distanceFromPlayer, Time.deltaTime*4);
				}
				else{
					oppCars[i].playerDiffFactor = Mathf.Lerp(oppCars[i].playerDiffFactor, -3*distanceFromPlayer, Time.deltaTime*3);
				}
				oppCars[i].carSpeed = Mathf.Lerp(oppCars[i].carSpeed, playerCar.carSpeed + oppCars[i].playerDiffFactor - 0.75f * oppCars[i].targetPathDiffFactor, Time.deltaTime*0.5f);
			}
			// Checked after the chain, so a car switched to mode 0 above also gets this update in
			// the same call.
			if(oppCars[i].targetPosition == 0){
				oppCars[i].carSpeed = Mathf.LerpUnclamped(oppCars[i].carSpeed, playerCar.carSpeed - 0.2f, Time.deltaTime*0.5f);	
			}
		}
	}
	/// <summary>
	/// Crashes a car once, guarded by the ref flag. A drift pivot yaw more than 5 degrees off
	/// centre means a drift crash: the car is pushed 3 units ahead, spun 70 degrees toward the
	/// drift and handed to delayCrash. Otherwise it is shoved 15 units along z over 3 s; type 2
	/// goes on to delayCrash, type 1 to wheelCrash, and any other type gets only the shove.
	/// </summary>
	public void crashCar(GameObject target, CarBodyScript targetBody, int crashType, ref bool targetCarCrashed){
		if(targetCarCrashed)	return;
		targetCarCrashed = true;
		if(targetBody.gameObject.CompareTag("Player")){
			CamPathScript.instance.turnOff_DriftMapCam();
		}
		bool driftCrash = false;
		int driftDir = 0;
		float driftAngle = targetBody.carModel_DriftPivot.transform.localEulerAngles.y	;
			// Euler angles run from 0 to 360, so 350 becomes -10 here; a value such as 200 stays
			// positive and gives driftDir 1.
			driftAngle = driftAngle > 300 ? driftAngle-360: driftAngle;
			if(driftAngle > 5 || driftAngle < -5){
				driftCrash = true;
				print("carDriftPivotAngle : " + driftAngle);
				driftDir = driftAngle > 0? 1: -1;
			}
		Vector3 dir = targetBody.transform.forward;
		iTween.Stop(targetBody.mainBody);
		iTween.RotateTo(targetBody.mainBody, iTween.Hash("z", 0f, "islocal", true, "easetype", iTween.EaseType.spring, "time", 0.5f));
		targetBody.switchOnWheelCollider(true);

		if(driftCrash){
			Vector3 pushPoint = target.transform.position + dir * 3;

			iTween.MoveTo(target, iTween.Hash("position", pushPoint, "time", 0.6f, "easetype", iTween.EaseType.linear));

			iTween.RotateTo(target, iTween.Hash("y", target.transform.localEulerAngles.y + driftDir*70, "islocal", true, "delay", 0, "easetype", iTween.EaseType.spring, "time", 0.4f));

			iTween.RotateTo(targetBody.carModel_DriftPivot, iTween.Hash("y", 0, "islocal", true, "delay", 0, "easetype", iTween.EaseType.spring, "time", 0.2f));

			StartCoroutine(delayCrash(target, targetBody, dir, driftDir, 1));
		}
		else{
			iTween.MoveBy(target, iTween.Hash("z", 15, "time", 3, "easetype", iTween.EaseType.easeOutQuart));
			iTween.PunchRotation(targetBody.carModel_DriftPivot, iTween.Hash("y", 50 , "islocal", true, "delay", 0, "time", 3));
			iTween.Stop(targetBody.carModel_RollPivot);
			if(crashType == 2){
				StartCoroutine(delayCrash(target, targetBody, dir, driftDir, 0));
			}
			else if(crashType == 1){
				StartCoroutine(wheelCrash(target, targetBody));
			}
		}
	}
	/// <summary>
	/// After 0.1 s, pushes carMainParent 4 units along dir and rolls it 60 degrees on the pivot for
	/// driftDir (0 uses the left pivot with no roll), then hands it to physics. postOrPre is passed
	/// to showGameOverUI for the player.
	/// </summary>
	IEnumerator delayCrash(GameObject target, CarBodyScript targetBody, Vector3 dir, int driftDir, int postOrPre){
		yield return new WaitForSeconds(0.1f);
		Vector3 crashPoint = targetBody.carMainParent.transform.position + dir * 4;
		iTween.MoveTo(targetBody.carMainParent, iTween.Hash("position", crashPoint, "time", 2));
		
		Vector3 forcePoint1 = targetBody.carMainParent.transform.position + targetBody.carMainParent.transform.right * driftDir * 0.5f;
		
		iTween.RotateTo(driftDir == -1? targetBody.carModel_RightRollPivot: targetBody.carModel_LeftRollPivot, iTween.Hash("z", driftDir*60, "islocal", true, "easetype", iTween.EaseType.easeOutCubic, "time", 0.9f));
		
		yield return new WaitForSeconds(0.1f);
		iTween.Stop(targetBody.carMainParent);

		// Reuses a Rigidbody if the body already has one, otherwise adds one with mass 100,
		// continuous speculative collision and interpolation.
		Rigidbody rb = targetBody.carMainParent.GetComponent<Rigidbody>();
		if(rb == null){
			rb = targetBody.carMainParent.AddComponent<Rigidbody>();
			rb.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
			rb.interpolation = RigidbodyInterpolation.Interpolate; 
			rb.mass = 100;
		}

		rb.isKinematic = false;
		rb.useGravity = true;

		// Reparenting to this controller's parent detaches the body from the car object, so later
		// moves of the car no longer carry it.
		targetBody.carMainParent.transform.parent = transform.parent;

		targetBody.carMainParent.AddComponent<CrashSoundEffect>();

		// Two impulses: one up and forward at a point offset sideways by driftDir * 0.5, which
		// tips the body, and a stronger forward one 1 unit above its centre.
		rb.AddForceAtPosition(Vector3.up * 600 + dir * 400, forcePoint1, ForceMode.Impulse);
			Vector3 forcePoint2 = targetBody.carMainParent.transform.position + Vector3.up;
			rb.AddForceAtPosition(Vector3.up * 0 + dir *1500, forcePoint2, ForceMode.Impulse);
		yield return new WaitForSeconds(0.25f);
		if(targetBody.gameObject.CompareTag("Player")){
			// WaitForSeconds runs on scaled time, so 1.2 s at timeScale 0.5 lasts 2.4 real seconds
			// before the game-over UI, followed by 1 s at normal speed and another 2 real seconds
			// of slow motion.
			Time.timeScale = 0.5f; yield return new WaitForSeconds(1.2f);
			UiManager.instance.showGameOverUI(postOrPre); Time.timeScale = 1; yield return new WaitForSeconds(1f);
			Time.timeScale = 0.5f; yield return new WaitForSeconds(1); Time.timeScale = 1f; 
			print("Drift Crash");
		}
	}



	/// <summary>
	/// After 0.05 s the Rigidbody already on the body gets gravity and a forward nudge, while both
	/// rear wheels get new Rigidbodies, are detached and thrown forward and outward: the left one
	/// toward -right, the right one toward +right.
	/// </summary>
	IEnumerator wheelCrash(GameObject targetCar, CarBodyScript targetBody){
		yield return new WaitForSeconds(0.05f);
		Rigidbody rb = targetBody.GetComponent<Rigidbody>();
		Rigidbody rb_RearLeft = targetBody.wheel_RearLeft.AddComponent<Rigidbody>();
		Rigidbody rb_RearRight = targetBody.wheel_RearRight.AddComponent<Rigidbody>();
		
		rb.isKinematic = false;
		rb.useGravity = true;
		rb_RearLeft.isKinematic = false;
		rb_RearRight.isKinematic = false;
		rb_RearLeft.useGravity = true;
		rb_RearRight.useGravity = true;

		rb.AddForce(rb.transform.forward * 2.5f, ForceMode.Impulse);
		targetBody.wheel_RearLeft.transform.parent = transform.parent;
		targetBody.wheel_RearRight.transform.parent = transform.parent;
		rb_RearLeft.AddForce((rb_RearLeft.transform.forward + rb_RearLeft.transform.right * -0.5f)*5, ForceMode.Impulse);
		rb_RearRight.AddForce((rb_RearRight.transform.forward + rb_RearRight.transform.right * 0.5f)*5, ForceMode.Impulse);
	}
	/// <summary>
	/// Each true call adds boostPower again, so two calls add 6; false restores the speed saved in
	/// Start.
	/// </summary>
	public void boostPlayer(bool switchOn){
		if(switchOn)	playerCar.carSpeed += boostPower;
		else	playerCar.carSpeed = originalPlayerSpeed;
	}
	/// <summary>
	/// Sign of the turn from heading to dir about up: with forward (0,0,1), dir (1,0,0) and up
	/// (0,1,0) the value is 1, so positive means the target lies to the right. dir is not
	/// normalized, so the ±0.05 dead zone covers a smaller angle the farther away the target is.
	/// </summary>
	float AngleDir(Vector3 forward_, Vector3 dir_, Vector3 up, ref float dirTurnAngle){
		dirTurnAngle = Vector3.Dot(Vector3.Cross(forward_, dir_),up);

		if(dirTurnAngle>0.05f){
			return 1;
		}
		else if(dirTurnAngle <-0.05f){
			return -1;
		}
		else{
			return 0;
		}
	}
	/// <summary>
	/// Loops while race is false: each call restarts a 0.25 s rear-wheel spin whose completion
	/// calls preRaceBurnout again with the same car. If the rear smoke is still off on entry, it is
	/// switched on and the car is pulled 10% of the way to its grid spot each frame, for up to 300
	/// frames or until within 1 unit.
	/// </summary>
	IEnumerator preRaceBurnout(TweenCar targetBody){
		if(!race){
			if(!targetBody.carBody.rearLeft_driftParticles.gameObject.activeSelf){
				targetBody.carBody.rearLeft_driftParticles.gameObject.SetActive(true);
				targetBody.carBody.rearRight_driftParticles.gameObject.SetActive(true);
				for (int i = 0; i < 300; i++){
					yield return new WaitForEndOfFrame();
					targetBody.car.transform.position = Vector3.LerpUnclamped(targetBody.car.transform.position, targetBody.startPoint, 0.1f);
					if(Vector3.Distance(targetBody.car.transform.position, targetBody.startPoint)<1)	break;
				}
			}
			yield return null;
			// Named stops keep only one spin per wheel running; the names include the body name so
			// cars stay separate.
			iTween.StopByName(targetBody.carBody.wheel_RearLeft, targetBody.carBody.name +"RL");
			iTween.StopByName(targetBody.carBody.wheel_RearRight, targetBody.carBody.name +"RR");
			iTween.RotateBy(targetBody.carBody.wheel_RearLeft, iTween.Hash("x", 1, "space", Space.Self, "oncomplete", "preRaceBurnout", "oncompletetarget",  gameObject, "oncompleteparams", targetBody, "name", targetBody.carBody.name +"RL", "time", 0.25f));
			iTween.RotateBy(targetBody.carBody.wheel_RearRight, iTween.Hash("x", 1, "space", Space.Self, "name", targetBody.carBody.name +"RR", "time", 0.25f));
			int dir = Random.Range(-1f,1f)>0? 1: -1;
			// A small random left or right punch on the front makes the car twitch during the
			// burnout.
			iTween.PunchRotation(targetBody.carBody.wheelsAndBody_FrontPivot.gameObject, iTween.Hash("y",1*dir,"space",Space.Self, "speed", 0.15f));
		}
	}
	/// <summary>
	/// One-shot flag, cleared in Start.
	/// </summary>
	bool nearFinish;
	void checkIfNearFinish(){
		if(nearFinish)		return;

		// Example: finishPercentage 0.75 fires once the fraction passes 0.7475.
		if(playerCar.pathPercentage > finishPercentage-0.0025f){
			nearFinish = true;
			print("Near Finish!");
			CamPathScript.instance.showFinishCam();
		}
	}
	/// <summary>
	/// Called from FixedUpdate once the player reaches endPoint; the body runs only on the first
	/// call, since isLevelComplete is set right after.
	/// </summary>
	public void finishRace()
	{
		if(!isLevelComplete){
			playFinishStance(playerCar, true);
			ScoreManager.instance.saveScore();
			StartCoroutine(delayFinishUI());
		}
		isLevelComplete = true;
	}
	/// <summary>
	/// Acts once per car through finishReached; the pose is the winning one only when the rank card
	/// reads "1".
	/// </summary>
	void playFinishStance(TweenCar tweenCar, bool isPlayer){
		if(tweenCar.finishReached)	return;
		tweenCar.finishReached = true;
		if(tweenCar.carBody.char_T_Pose!=null){
			tweenCar.carBody.char_T_Pose.PlayAnimOnChar(tweenCar.rankCard.text == "1");
		}
	}
	/// <summary>
	/// Plays a random win clip for first place, otherwise a random lose clip; int Random.Range
	/// excludes its maximum, so any index is valid. Each clip is renamed before it is played under
	/// that name.
	/// </summary>
	void finishAnim() {
		if(playerCar.carBody.char_T_Pose!=null){
			if(playerCar.rankCard.text == "1"){
				if(UiManager.instance.winAnimationClips.Length!=0){
					AnimationClip winClip = UiManager.instance.winAnimationClips[Random.Range(0, UiManager.instance.winAnimationClips.Length)];
					winClip.name = "Win";
					playerCar.carBody.char_T_Pose.PlayAnimOnChar(winClip, "Win");
				}
				else	print("No Win Animation in  UiManager");
			}
			else {
				if(UiManager.instance.looseAnimationClips.Length!=0){
					AnimationClip loseClip = UiManager.instance.looseAnimationClips[Random.Range(0, UiManager.instance.looseAnimationClips.Length)];
					loseClip.name = "Loose";
					playerCar.carBody.char_T_Pose.PlayAnimOnChar(loseClip, "Loose");
				}
				else	print("No Loose Animation in  UiManager");
			}

		}
		else	print("No Anim Handler in CarBody");
	}

	/// <summary>
	/// Attaches the win particles to the main camera, using the prefab's position as the local
	/// offset, then after 2.5 s awards 4 - rank stars for ranks 1 to 3 (first gets 3, third gets
	/// 1); any other card text reports a failed level with 0 stars.
	/// </summary>
	IEnumerator delayFinishUI(){
		UiManager.instance.winParticles.parent = CamPathScript.instance.mainCamTransform;
		UiManager.instance.winParticles.localPosition = UiManager.instance.winParticle_Prefab.transform.position;
		UiManager.instance.winParticles.localRotation = Quaternion.identity;
		UiManager.instance.winParticles.gameObject.SetActive(true);
		yield return new WaitForSeconds(2.5f);
		if(playerCar.rankCard.text == "1" || playerCar.rankCard.text == "2" || playerCar.rankCard.text == "3"){
			int rank = int.Parse(playerCar.rankCard.text);
			int star = 4 - rank;
			print("Rank : "+rank);
			print("Stars : "+star);
			UiManager.instance.showLevelCompleteUI(true, star);
		}
		else UiManager.instance.showLevelCompleteUI(false, 0);
	}
	/// <summary>
	/// Clears race 2.5 s after it starts, which stops all Update and FixedUpdate work.
	/// </summary>
	IEnumerator delayRaceEnd(){
		yield return new WaitForSeconds(2.5f);
		race = false;
	}
}
