/*
 * Holds one car's movement-state flags and reacts to trigger volumes on the track: the finish
 * line, jump start and end, drift zones, traps and deadly objects. Many public fields are only
 * initialised here in Awake, to be read and written by other scripts through tweenCar.carPos. The
 * drift zone flag is exposed read-only and comes with enter and exit events. At the finish line
 * the car picks a parking point from its displayed rank, and on touching a "dead" object it calls
 * the CarBodyScript on the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarPositionStatus : MonoBehaviour
{
    [HideInInspector]
    public float raycastLength;
    [HideInInspector]
    public bool carInAir;
    [HideInInspector]
    public float airTime;
    [HideInInspector]
    public bool carLanding;
    [HideInInspector]
    public float carPointElevation;
    [HideInInspector]
    public float elevationDelta_carPoint;
    [HideInInspector]
    public float carLookElevation;
    [HideInInspector]
    public float elevationDelta_carLookAt;
    [HideInInspector]
    public bool carAscending;
    [HideInInspector]
    public float ascendValue;
    [HideInInspector]
    public bool carDescending;
    [HideInInspector]
    public float descendValue;
    [HideInInspector]
    public Vector3 lookAtPoint;
    [HideInInspector]
    public float rotateXSpeed;
    [HideInInspector]
    public float dropGravityFactor;
    [HideInInspector]
    public bool allowFlip;
    [HideInInspector]
    public bool jumpNow;
    [HideInInspector]
    public bool isRunning;
    [HideInInspector]
    public bool inRageMode;
    [HideInInspector]
    public bool allowMove;
    [HideInInspector]
    public Vector3 endPoint;
    [HideInInspector]
    public TweenController.TweenCar tweenCar;

    [HideInInspector]
    public bool trackFinished;
    private bool isInDriftZone;

    public bool allowPrints;
    /// <summary>
    /// The events start with empty delegates, so they can be invoked without a null check.
    /// </summary>
    public event System.Action OnCarLanding = delegate { };
    public event System.Action<Transform> OnEnteringDriftZone = delegate { };
    public event System.Action OnExitingDriftZone = delegate { };

    public bool IsInDriftZone
    {
        get { return isInDriftZone; }
    }
    /// <summary>
    /// inTrapZone is set on entering a trap volume, except for the player in rage mode, and cleared
    /// on leaving it.
    /// </summary>
    private bool inTrapZone;

    void Awake()
    {
        carInAir = false;
        carLanding = false;

        carPointElevation = 0;
        elevationDelta_carPoint = 1;

        carLookElevation = 0;
        elevationDelta_carLookAt = 1;

        carAscending = false;
        ascendValue = 0;

        carDescending = false;
        descendValue = 0;

        isInDriftZone = false;

        trackFinished = false;

        lookAtPoint = new Vector3();

        rotateXSpeed = 1f;
        dropGravityFactor = 0f;

        allowFlip = true;

        jumpNow = false;

        isRunning = false;

        allowMove = false;

        inRageMode = false;
    }

    /// <summary>
    /// The airTime parameter hides the field of the same name, so the field is reset through this.
    /// </summary>
    public void carLanded(float airTime)
    {
        if (allowPrints) print(transform.name + " Landed!");
        // The event is raised before the field is cleared, so handlers still see the airTime
        // field's previous value.
        OnCarLanding();
        this.airTime = 0f;
    }

    /// <summary>
    /// Clears allowFlip for two seconds and then sets it again.
    /// </summary>
    IEnumerator disableLanding()
    {
        allowFlip = false;
        yield return new WaitForSeconds(2f);
        allowFlip = true;
    }

    void Update()
    {
        if (allowPrints) print("Car in Air : " + carInAir);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("FinishPoint"))
        {
            // trackFinished makes the finish logic run once per car, even if the car re-enters the
            // volume.
            if (trackFinished)
                return;

            FinishPointScript finishPointScript = other.GetComponent<FinishPointScript>();

            trackFinished = true;

            // The rank card text must parse as an integer. Rank 1 takes endPoints[0], and any rank
            // past the array's end takes the last point; with 3 points, rank 5 uses endPoints[2].
            if (int.Parse(tweenCar.rankCard.text) <= finishPointScript.endPoints.Length)
            {
                endPoint = finishPointScript.endPoints[int.Parse(tweenCar.rankCard.text) - 1].position;
            }
            else
            {
                endPoint = finishPointScript.endPoints[finishPointScript.endPoints.Length - 1].position;
            }

            // carStartLerp is forced to 1 on the tweenCar of this object's CarBodyScript.
            GetComponent<CarBodyScript>().tweenCar.carStartLerp = 1f;
        }

        if (other.gameObject.CompareTag("JumpStart"))
        {
            jumpNow = true;
        }

        if (other.gameObject.CompareTag("StartDriftZone"))
        {
            isInDriftZone = true;
            OnEnteringDriftZone(other.transform);
        }

        if (other.gameObject.CompareTag("JumpEnd"))
        {
            jumpNow = false;
        }

        if (other.gameObject.CompareTag("trap"))
        {
            if (gameObject.CompareTag("Player"))
            {
                // A player in rage mode destroys the trap through blastOff instead of being marked
                // as inside it.
                if(!inRageMode)
                {
                    inTrapZone = true;
                }
                else
                {
                    other.GetComponent<DeathTrap>().blastOff();
                }
            }
            else
            {
                inTrapZone = true;
            }
        }

        // This mirrors CarBodyScript's collision handling for trigger colliders. The player checks
        // crashed first so the game-over UI appears only once.
        if (other.gameObject.CompareTag("dead") && !inRageMode)
        {
            if (gameObject.CompareTag("Player"))
            {
                if (GetComponent<CarBodyScript>().crashed)
                    return;

                GetComponent<CarBodyScript>().boxCrash();
                UiManager.instance.showGameOverUI(1);
            }
            else
            {
                GetComponent<CarBodyScript>().boxCrash();
            }
        }
    }

    /// <summary>
    /// Checking every physics step catches a car that is still overlapping when rage mode ends.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("dead") && !inRageMode)
        {
            if (gameObject.CompareTag("Player"))
            {
                if (GetComponent<CarBodyScript>().crashed)
                    return;

                GetComponent<CarBodyScript>().boxCrash();
                UiManager.instance.showGameOverUI(1);
            }
            else
            {
                GetComponent<CarBodyScript>().boxCrash();
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("trap"))
        {
            inTrapZone = false;
        }

        if (other.gameObject.CompareTag("StartDriftZone"))
        {
            isInDriftZone = false;
            OnExitingDriftZone();
        }
    }
}
