/*
 * Runs the race camera. Before the race starts it drifts the camera between preset local points.
 * During the race this object, the rig, follows a point on the camWaypoints path at the player's
 * path percentage, and crash, help, countdown and finish events switch to other follows or iTween
 * moves. mainCamTransform normally sits under the rig, and several moves reparent it and tween it
 * back to local zero. normalFollow, helpEnabled and the car's crashed flag pick the follow that
 * LateUpdate runs, while toFOV, lerpSpeed and camLerping decide how field of view eases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CamPathScript : MonoBehaviour
{
    public static CamPathScript instance;

    public GameObject perfectBlast; //his perfect drift blast thingy
    
    public float distance = 5.0F;
    [SerializeField]
    private float height = 5.0F;
    public float Height
    {
        get { return height; }
        set { height = value; }
    }

    public float rotationDamping = 1f;
    public float heightDamping = 6f;
    /// <summary>
    /// Field-of-view targets for the accelerate and brake effects.
    /// </summary>
    float accelFOV = 100f, brakeFOV = 60f;

    [Space]
    public Transform[] camWaypoints;
    [Space]
    public Transform mainCamTransform;

    [Space]
    public Transform target;
    float wantedRotationAngle;

    Vector3 targetPos;

    [HideInInspector]
    public bool helpEnabled;
    [Space]
    public Transform driftMapCam;

    /// <summary>
    /// Local positions the pre-race camera moves between; the fifth is randomised once in Awake.
    /// </summary>
    Vector3[] lookPoints;
    Vector3 toPoint;

    Transform finishPoint;
    bool normalFollow;
    int currentToPoint;
    Transform crashTarget;
    /// <summary>
    /// Inspector height and distance, kept so resetToNormalCam can tween back to them from the
    /// pre-race 3 and 10.
    /// </summary>
    float ogHeight, ogDistance;

    Camera cam;
    float pathPercentage;
    float initFOV, toFOV, lerpSpeed;

    [HideInInspector]
    public bool camLerping;
    /// <summary>
    /// Seconds spent in the pre-race idle; it stops growing once past 4.1.
    /// </summary>
    float startWait;

    void Awake()
    {
        instance = this;
        helpEnabled = false;
        normalFollow = true;

        lookPoints = new Vector3[5];
        lookPoints[0] = new Vector3(5.0f, 3.0f, 10f);
        lookPoints[1] = new Vector3(2f, 0.5f, 0f);
        lookPoints[2] = new Vector3(-4.75f, 3.0f, 9f);
        lookPoints[3] = new Vector3(-5.0f, -0.25f, 2.7f);
        lookPoints[4] = new Vector3(Random.Range(-6f, 6f), Random.Range(1f, 5f), Random.Range(-2.5f, 10f));
        ogHeight = Height;
        ogDistance = distance;
        // Pre-race framing; ogHeight and ogDistance already hold the Inspector values.
        Height = 3f;
        distance = 10f;
    }

    IEnumerator Start()
    {
        cam = mainCamTransform.GetComponent<Camera>();

        initFOV = cam.fieldOfView;

        wantedRotationAngle = 0f;
        pathPercentage = 0.0f;

        finishPoint = GameObject.FindGameObjectWithTag("FinishCam").transform;

        changeToPoint();

        perfectBlast.SetActive(false);
        startWait = 0f;
        // The player car is read only after this one-second wait, so crashTarget and the landing
        // handler are unset before it.
        yield return new WaitForSeconds(1f);
        
        crashTarget = TweenController.instance.playerCar.carBody.carMainParent.transform;
        TweenController.instance.playerCar.carPos.OnCarLanding += playerLanded;
        toFOV = initFOV;
        lerpSpeed = 1f;
    }

    void OnDrawGizmos()
    {
        iTween.DrawPath(camWaypoints, Color.green);
    }

    void Update()
    {
        if (UiManager.instance != null && !UiManager.instance.startRace && normalFollow)
        {
            initialCamTransitions();
        }

        // Only the fractional part is used, so a percentage of 1.3 puts the follow point 30% along
        // the waypoint path.
        pathPercentage = TweenController.instance.playerCar.pathPercentage % 1.0f;
        targetPos = iTween.PointOnPath(camWaypoints, pathPercentage);
    }

    void initialCamTransitions()
    {
        if(startWait < 4.1f)
            startWait += Time.deltaTime;

        // After roughly four seconds a move starts whenever none is running, so each one ends in
        // changeToPoint and the next starts toward the new point.
        if (startWait > 4f && mainCamTransform.GetComponent<iTween>() == null)
        {
            iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", toPoint, "looktarget", target.parent, "looktime", 7f, "islocal", true, "time", 20f, "easetype", iTween.EaseType.linear, "oncomplete", "changeToPoint", "oncompletetarget", gameObject));
        }
    }

    //----- CAM TRANSITIONS
    public void countDownCam()
    {
        // Ends the idle drift and normal following, then moves the rig 1.5 distances behind target
        // at path height plus height while the camera slides to a fixed local offset.
        iTween.Stop(mainCamTransform.gameObject);
        normalFollow = false;
        
        // Multiplying by Quaternion.identity leaves the offset unchanged.
        Vector3 adjPos = target.position - Quaternion.identity * (target.forward * distance * 1.5f);
        adjPos = new Vector3(adjPos.x, targetPos.y + height, adjPos.z);
        // The rig jumps to the camera's current spot and the camera is zeroed under it, so the
        // view does not jump before the tweens begin.
        transform.position = mainCamTransform.position;
        mainCamTransform.localPosition = Vector3.zero;
        mainCamTransform.localEulerAngles = Vector3.zero;
        iTween.MoveTo(gameObject, iTween.Hash("position", adjPos, "islocal", true, "delay", 0f, "time", 0.5f, "looktarget", target, "looktime", 0.5f, "easetype", iTween.EaseType.easeInOutExpo)); // DIRECT TRANSFORMATION
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", new Vector3(2, -0.75f, 2.25f), "looktarget", target.parent, "looktime", 0.05f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "changeCamParent", "oncompletetarget", gameObject));
    }

    public void resetToNormalCam()
    {
        iTween.Stop(mainCamTransform.gameObject);
        normalFollow = true;

        // Height and distance tween back to the Inspector values over one second through setHeight
        // and setDistance, while the camera returns to the rig's origin over 1.25 seconds.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", Height,
            "to", ogHeight,
            "onupdate", "setHeight",
            "onupdatetarget", gameObject,
            "time",1
            ));
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", distance,
            "to", ogDistance,
            "onupdate", "setDistance",
            "onupdatetarget", gameObject,
            "time", 1
            ));

        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 1.25f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(mainCamTransform.gameObject, iTween.Hash("rotation", Vector3.zero, "delay", 0, "islocal", true, "time", 1.25f, "easetype", iTween.EaseType.linear, "oncomplete", "resetCamParent", "oncompletetarget", gameObject));
    }

    IEnumerator setNormalFollow()
    {
        yield return new WaitForSeconds(2);
        // Reparents the camera under the rig and eases it back to local zero.
        mainCamTransform.parent = transform;
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 1.75f, "easetype", iTween.EaseType.easeOutExpo));
        iTween.RotateTo(mainCamTransform.gameObject, iTween.Hash("rotation", Vector3.zero, "delay", 0, "islocal", true, "time", 1.05f, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "resetCamParent", "oncompletetarget", gameObject));
    }
    void resetCamParent()
    {
        
    }

    void setHeight(float height)
    {
        // Called on each step of the resetToNormalCam tween; re-aiming keeps target framed while
        // the height changes.
        mainCamTransform.LookAt(target);
        Height = height;
    }

    void setDistance(float distance)
    {
        this.distance = distance;
    }

    IEnumerator delayCamChange()
    {
        yield return new WaitForSeconds(0.15f);
        mainCamTransform.parent = transform;
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", Vector3.zero, "looktarget", target.parent, "looktime", 0.5f, "islocal", true, "time", 1.5f, "easetype", iTween.EaseType.easeInOutSine));
        iTween.RotateTo(mainCamTransform.gameObject, iTween.Hash("rotation", Vector3.zero, "delay", 0.25f, "islocal", true, "time", 1.5f, "easetype", iTween.EaseType.easeInOutSine));
    }
    
    /// <summary>
    /// Picks a random lookPoints index other than the current one. Random.Range(0, 5) gives 0 to 4,
    /// so with currentToPoint at 2 the loop redraws until it gets 0, 1, 3 or 4. currentToPoint
    /// starts at 0, so the first pick excludes index 0. Once the race starts nothing changes, which
    /// ends the idle chain.
    /// </summary>
    void changeToPoint()
    {
        if (UiManager.instance != null && !UiManager.instance.startRace)
        {
            int i;
            do
            {
                i = Random.Range(0, 5);
            } while (i == currentToPoint);
            toPoint = lookPoints[i];
            currentToPoint = i;
        }
    }

    void LateUpdate()
    {
        if (!TweenController.instance.playerCar.carBody.crashed)
        {
            if(normalFollow)
                mainCamFollow();
            if(helpEnabled)
                helpCamFollow();
            // While camLerping is true, moveCamLerp and brakeCamLerp set field of view directly
            // and this easing is skipped.
            if (!camLerping)
            {
                cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, toFOV, lerpSpeed * Time.deltaTime);
            }
                
        }
        else 
            crashCamFollow();
    }

    /// <summary>
    /// Places the rig distance behind the path point targetPos, not the car, along a yaw that
    /// trails the target's yaw. With distance 5 and yaw 90 it sits 5 units along -x from targetPos.
    /// Height eases toward targetPos.y plus height, and the rig then aims at target.
    /// </summary>
    void mainCamFollow()
    {
        wantedRotationAngle = Mathf.LerpAngle(wantedRotationAngle, target.eulerAngles.y, rotationDamping * Time.deltaTime);
        
        var wantedHeight = targetPos.y + height;

        var currentRotationAngle = transform.eulerAngles;
        var currentHeight = transform.position.y;

        // The factor is heightDamping * deltaTime, so at 6 and 60 fps a tenth of the height gap
        // closes each frame.
        currentHeight = Mathf.LerpUnclamped(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        var currentRotation = Quaternion.Euler(0, wantedRotationAngle, 0);

        transform.position = targetPos;
        transform.position -= currentRotation * (Vector3.forward * distance);
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        transform.LookAt(target);
    }

    /// <summary>
    /// Steers the camera itself, which showHelpCam moved out of the rig, toward a point 12 units
    /// behind target. It uses unscaled time so it keeps following when time scale is reduced.
    /// </summary>
    void helpCamFollow()
    {
        if (!target)
            return;

        float targetRotationAngle = target.eulerAngles.y;
        float targetHeight = target.position.y + 2f;
        float currentRotationAngle = mainCamTransform.eulerAngles.y;
        float currentHeight = mainCamTransform.position.y;
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, targetRotationAngle, rotationDamping * Time.unscaledDeltaTime * 0.5f);
        currentHeight = Mathf.LerpUnclamped(currentHeight, targetHeight, heightDamping * Time.unscaledDeltaTime * 0.5f);
        var currentRotation = Quaternion.Euler(0, targetRotationAngle, 0);
        Vector3 newPos = target.position;
        newPos -= currentRotation * Vector3.forward * 12f;
        newPos = new Vector3(newPos.x, currentHeight, newPos.z);
        mainCamTransform.position = Vector3.Lerp(mainCamTransform.position, newPos, Time.unscaledDeltaTime * 10f);
        mainCamTransform.LookAt(target);
    }
    
    /// <summary>
    /// Eases the rig toward a spot distance behind crashTarget along the rig's own current yaw and
    /// slerps it to face the wreck, all on unscaled time.
    /// </summary>
    void crashCamFollow()
    {
        if (!crashTarget)
            return;

        var targetRotationAngle = crashTarget.eulerAngles;
        var targetHeight = crashTarget.position.y + height;
        var currentRotationAngle = transform.eulerAngles.y;
        var currentHeight = transform.position.y;
        
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, currentRotationAngle, rotationDamping * Time.unscaledDeltaTime);
        currentHeight = Mathf.LerpUnclamped(currentHeight, targetHeight, heightDamping * Time.unscaledDeltaTime);

        var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        Vector3 newPos = crashTarget.position;
        newPos -= currentRotation * Vector3.forward * distance;
        newPos = new Vector3(newPos.x, currentHeight, newPos.z);
        
        transform.position = Vector3.Lerp(transform.position, newPos, Time.unscaledDeltaTime);
        var direction = Quaternion.LookRotation(crashTarget.position - transform.position);
        transform.rotation = Quaternion.Slerp(transform.rotation, direction, Time.unscaledDeltaTime);
    }
    //-----

    //----- STUNT CAMS
    public void showHelpCam()
    {
        // Zeroing first puts the camera at the rig's position, and the parent change keeps that
        // world position; helpCamFollow then steers it while the rig keeps its own follow.
        iTween.Stop(mainCamTransform.gameObject);
        mainCamTransform.localPosition = Vector3.zero;
        mainCamTransform.parent = transform.parent;
        helpEnabled = true;
    }

    public void stopHelpCam()
    {
        helpEnabled = false;
        mainCamTransform.parent = transform;
        // The rotation tween is delayed by one second, the length of this move.
        iTween.MoveTo(mainCamTransform.gameObject, iTween.Hash("position", Vector3.zero, "looktarget", target.parent, "looktime", 0.5f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
        iTween.RotateTo(mainCamTransform.gameObject, iTween.Hash("rotation", Vector3.zero, "delay", 1f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.linear));
    }

    public void showFinishCam()
    {
        mainCamTransform.parent = finishPoint;
        mainCamTransform.localPosition = Vector3.zero;
        mainCamTransform.localEulerAngles = Vector3.zero;
        // MoveFrom starts the camera at this offset from finishPoint and brings it to the zero
        // just set, then calls endCamAnim by name.
        iTween.MoveFrom(mainCamTransform.gameObject, iTween.Hash(
            "position", new Vector3(-0.5f, 0.1f, 0.15f), 
            "looktarget", target.parent, "looktime", 0.5f, "islocal", true, 
            "time", 1f, 
            "easetype", iTween.EaseType.linear,
            "oncomplete", "endCamAnim",
            "oncompletetarget", gameObject
            ));
    }

    public IEnumerator endCamAnim()
    {
        yield return new WaitForSeconds(0f);
        // Straightens the camera to finishPoint's orientation over four seconds.
        iTween.RotateTo(mainCamTransform.gameObject, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", 4));
    }

    public IEnumerator delayFinishLook()
    {
        yield return new WaitForSeconds(0f);
        Time.timeScale = 1f;
    }
    
    //------------ DRIFT MAP CAM STUFF~

    void turnOn_DriftMapCam(Transform camPoint)
    {
    }

    public void turnOff_DriftMapCam()
    {
    }
    //----

    public void playerLanded()
    {
    }

    IEnumerator delayMapOff()
    {
        yield return new WaitForSeconds(0.2f);
    }

    public IEnumerator perfectDriftBlast()
    {
        // Shows the blast object for one second of scaled time.
        perfectBlast.SetActive(true);
        yield return new WaitForSeconds(1f);
        perfectBlast.SetActive(false);
    }

    public void moveCamLerp(float tapTime)
    {
        camLerping = true;
        // Each call closes 7 * tapTime * deltaTime of the gap to accelFOV, about 0.117 at tapTime
        // 1 and 60 fps.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, accelFOV, 7f * tapTime * Time.deltaTime);
    }

    public void brakeCamLerp()
    {
        camLerping = true;
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, brakeFOV, Time.deltaTime);
    }

    //----- DYNAMIC CAM MOVEMENT

    public void playerMoveCamEffect()
    {
        // Component.name is the camera object's name, so while any iTween runs on it the effect
        // goes ahead only if that name contains "player".
        if (mainCamTransform.GetComponent<iTween>() != null)
            if (!mainCamTransform.GetComponent<iTween>().name.Contains("player"))
                return;
        // Field of view rises to accelFOV over 0.75 s, then a second tween, delayed by that long,
        // brings it to 75 over one second, both through setFOV.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", cam.fieldOfView,
            "to", accelFOV,
            "time", 0.75f,
            "easetype", iTween.EaseType.easeOutCirc,
            "onupdate", "setFOV"
            ));

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", accelFOV,
            "to", 75,
            "delay", 0.75f,
            "time", 1f,
            "easetype", iTween.EaseType.linear,
            "onupdate", "setFOV"
            ));
    }

    void setFOV(float value)
    {
        cam.fieldOfView = value;
    }

    public void resetFOV()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", cam.fieldOfView,
            "to", initFOV,
            "time", 0.75f,
            "easetype", iTween.EaseType.easeOutCirc,
            "onupdate", "setFOV"
            ));
    }

    public void playerStopCamEffect(float tapTime)
    {
        if (mainCamTransform.GetComponent<iTween>() != null)
            if (!mainCamTransform.GetComponent<iTween>().name.Contains("player"))
                return;
        // LateUpdate eases toward brakeFOV at rate 5 * tapTime, and offCamLerp restores initFOV
        // and rate 1 after 0.75 s.
        toFOV = brakeFOV;
        lerpSpeed = 5f * tapTime;
        StartCoroutine(offCamLerp());
    }

    IEnumerator offCamLerp()
    {
        yield return new WaitForSeconds(0.75f);
        toFOV = initFOV;
        lerpSpeed = 1f;
    }

    private void OnDestroy()
    {
        // Removes the landing handler added in Start.
        TweenController.instance.playerCar.carPos.OnCarLanding -= playerLanded;
    }
    //-----
}
