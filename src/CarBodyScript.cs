/*
 * Handles the visible side of one race car. Start caches the wheel pivot positions, creates two
 * drift-smoke emitters under the rear pivots and turns off the wheel colliders. While a race runs
 * and the car has not crashed, Update spins the wheels and pitches the body. When the car hits an
 * object tagged "dead", the car is replaced by a flying box prefab. Speed and path data come from
 * tweenCar, which Update reads as soon as a race is running, so it must be set by then; the public
 * crashed flag is also read by CarPositionStatus and FeverMode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarBodyScript : MonoBehaviour
{
    public AnimationHandler char_T_Pose;

    [Space]
    public GameObject carMainParent;

    [Space]
    public GameObject carModel_DriftPivot;
    public GameObject carModel_RollPivot;
    public GameObject carModel_LeftRollPivot;
    public GameObject carModel_RightRollPivot;

    [Space]
    public GameObject wheel_FrontLeft;
    public GameObject wheel_FrontRight;
    public GameObject wheel_RearLeft;
    public GameObject wheel_RearRight;

    [Space]
    public Transform pivot_FrontLeft;
    /// <summary>
    /// A snapshot of pivot_FrontLeft.localPosition taken once in Start; this class never updates it
    /// afterwards, and the same holds for the three fields below.
    /// </summary>
    [HideInInspector] public Vector3 pivot_FrontLeft_LocalPos;
    public Transform pivot_FrontRight;
    [HideInInspector] public Vector3 pivot_FrontRight_LocalPos;
    public Transform pivot_RearLeft;
    [HideInInspector] public Vector3 pivot_RearLeft_LocalPos;
    public Transform pivot_RearRight;
    [HideInInspector] public Vector3 pivot_RearRight_LocalPos;

    [Space]
    public Transform parent_FrontLeft;
    public Transform parent_FrontRight;
    public Transform parent_RearLeft;
    public Transform parent_RearRight;

    [Space]
    public Transform wheelsAndBody_RearPivot;
    public Transform wheelsAndBody_FrontPivot;

    [Space]
    public Transform body_RearPivot;
    public Transform body_FrontPivot;

    [Space]
    public GameObject mainBody;

    [Space]
    public GameObject driftParticles;

    [Space]
    [HideInInspector] public Renderer rearLeft_Skidtrail;
    [HideInInspector] public Renderer rearRight_Skidtrail;

    [Space]
    [HideInInspector] public ParticleSystem rearLeft_driftParticles;
    [HideInInspector] public ParticleSystem rearRight_driftParticles;
    /// <summary>
    /// isDrifting gives the rear wheels a fixed spin in rotateWheels and controls whether
    /// checkIfDrifting shows or hides the smoke.
    /// </summary>
    [HideInInspector] public bool isDrifting;
    /// <summary>
    /// crashed suspends Update and makes boxCrash return early, so one crash is handled only once.
    /// </summary>
    [HideInInspector] public bool crashed;

    /// <summary>
    /// These are filled from the wheel objects in Start and are always enabled or disabled together
    /// by switchOnWheelCollider.
    /// </summary>
    MeshCollider wheelMesh_FrontLeft;
    MeshCollider wheelMesh_FrontRight;
    MeshCollider wheelMesh_RearLeft;
    MeshCollider wheelMesh_RearRight;

    public GameObject crashBoxesPrefab;

    public bool allowPrints;
    [HideInInspector] public float initialSmokeEmissionRate;
    [HideInInspector] public TweenController.TweenCar tweenCar;

    void Start()
    {
        pivot_FrontLeft_LocalPos = pivot_FrontLeft.localPosition;
        pivot_FrontRight_LocalPos = pivot_FrontRight.localPosition;
        pivot_RearLeft_LocalPos = pivot_RearLeft.localPosition;
        pivot_RearRight_LocalPos = pivot_RearRight.localPosition;

        // The clone is created at the origin and then parented to the rear pivot. The prefab's
        // world position and angles are reused as the local offset under the pivot, and the
        // emitter starts inactive.
        rearLeft_driftParticles = Instantiate(driftParticles, Vector3.zero, driftParticles.transform.rotation).GetComponent<ParticleSystem>();
        rearLeft_driftParticles.transform.parent = pivot_RearLeft.transform;
        rearLeft_driftParticles.transform.localPosition = driftParticles.transform.position;
        rearLeft_driftParticles.transform.localEulerAngles = driftParticles.transform.eulerAngles;
        rearLeft_driftParticles.gameObject.SetActive(false);

        // Both emitters are cloned from the same prefab, so a single reading taken right after the
        // first clone gives the prefab's base emission rate for both.
        initialSmokeEmissionRate = rearLeft_driftParticles.emissionRate;

        rearRight_driftParticles = Instantiate(driftParticles, Vector3.zero, driftParticles.transform.rotation).GetComponent<ParticleSystem>();
        rearRight_driftParticles.transform.parent = pivot_RearRight.transform;
        rearRight_driftParticles.transform.localPosition = driftParticles.transform.position;
        rearRight_driftParticles.transform.localEulerAngles = driftParticles.transform.eulerAngles;
        rearRight_driftParticles.gameObject.SetActive(false);

        // Each rear pivot must have at least one child, because GetChild(0) is called
        // unconditionally.
        rearLeft_Skidtrail = pivot_RearLeft.GetChild(0).gameObject.name.Contains("Skid") ? pivot_RearLeft.GetChild(0).GetComponent<Renderer>() : null;
        rearRight_Skidtrail = pivot_RearRight.GetChild(0).gameObject.name.Contains("Skid") ? pivot_RearRight.GetChild(0).GetComponent<Renderer>() : null;

        isDrifting = false;
        crashed = false;

        wheelMesh_FrontLeft = wheel_FrontLeft.GetComponent<MeshCollider>();
        wheelMesh_FrontRight = wheel_FrontRight.GetComponent<MeshCollider>();
        wheelMesh_RearLeft = wheel_RearLeft.GetComponent<MeshCollider>();
        wheelMesh_RearRight = wheel_RearRight.GetComponent<MeshCollider>();

        // The wheel colliders start disabled; some other caller has to pass true to turn them on.
        switchOnWheelCollider(false);

        allowPrints = false;
    }

    void Update()
    {
        if (TweenController.instance.race && !crashed)
        {
            // The wheels start spinning only once carStartLerp exceeds 0.1, while body pitching
            // begins as soon as the race flag is set.
            if (tweenCar.carStartLerp > 0.1f) rotateWheels();
            checkWheelPos();
        }
    }

    public void setCarMat(Material material)
    {
        // Writing to .material gives each renderer its own material instance, so the shared asset
        // passed in is left unchanged.
        mainBody.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_FrontLeft.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_FrontRight.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_RearLeft.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
        wheel_RearRight.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(material);
    }

    public void rotateWheels()
    {
        // Spin is in degrees per frame, scaled by Time.timeScale rather than deltaTime. For
        // example, carStartLerp 0.5 turns the front wheels 20 degrees each frame.
        float spinSpeed = 40f * tweenCar.carStartLerp;

        wheel_FrontLeft.transform.Rotate(new Vector3(spinSpeed * Time.timeScale, 0f, 0f), Space.Self);
        wheel_FrontRight.transform.Rotate(new Vector3(spinSpeed * Time.timeScale, 0f, 0f), Space.Self);

        // While drifting, the rear wheels use a fixed 50 degrees per frame whatever carStartLerp
        // is, and the front wheels keep the value computed above.
        if (isDrifting) spinSpeed = 50f;

        wheel_RearLeft.transform.Rotate(new Vector3(spinSpeed * Time.timeScale, 0f, 0f), Space.Self);
        wheel_RearRight.transform.Rotate(new Vector3(spinSpeed * Time.timeScale, 0f, 0f), Space.Self);
    }

    public void switchOnWheelCollider(bool onOrOff)
    {
        wheelMesh_FrontLeft.enabled = onOrOff;
        wheelMesh_FrontRight.enabled = onOrOff;
        wheelMesh_RearLeft.enabled = onOrOff;
        wheelMesh_RearRight.enabled = onOrOff;
    }

    void checkWheelPos()
    {
        // Tilts the front of the body when the rear-right pivot rises above -0.3. Example: a
        // right-rear pivot at y = 0 gives 4 + 3 = 7 degrees of pitch.
        if (pivot_RearRight.localPosition.y > -0.3f)
        {
            body_FrontPivot.transform.localRotation = Quaternion.Slerp(body_FrontPivot.transform.localRotation, Quaternion.Euler(4f + ((pivot_RearRight.localPosition.y + 0.3f) * 10f), body_FrontPivot.transform.localEulerAngles.y, body_FrontPivot.transform.localEulerAngles.z), 10f * Time.deltaTime);
        }
        else
        {
            // localEulerAngles.x is reported in the range 0 to 360, so a small negative pitch
            // reads as about 353 and still passes this test; only an exact zero skips the reset.
            if (body_FrontPivot.transform.localEulerAngles.x > 0f)
            {
                body_FrontPivot.transform.localRotation = Quaternion.Slerp(body_FrontPivot.transform.localRotation, Quaternion.identity, 10f * Time.deltaTime);
            }
        }

        // This mirrors the front case with the opposite sign. A front-right pivot at y = 0 gives
        // -4 - 3 = -7 degrees on the rear pivot. Slerp with 10 * deltaTime covers about a sixth of
        // the remaining angle per frame at 60 fps.
        if (pivot_FrontRight.localPosition.y > -0.3f)
        {
            body_RearPivot.transform.localRotation = Quaternion.Slerp(body_RearPivot.transform.localRotation, Quaternion.Euler(-4f + ((pivot_FrontRight.localPosition.y + 0.3f) * -10f), body_RearPivot.transform.localEulerAngles.y, body_RearPivot.transform.localEulerAngles.z), 10f * Time.deltaTime);
        }
        else
        {
            if (body_RearPivot.transform.localEulerAngles.x > 0f)
            {
                body_RearPivot.transform.localRotation = Quaternion.Slerp(body_RearPivot.transform.localRotation, Quaternion.identity, 10f * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// The left emitter's active state decides for both emitters, so the pair is switched together
    /// only when the drift state changes.
    /// </summary>
    void checkIfDrifting()
    {
        if (allowPrints) print("drifting : " + isDrifting);

        if (isDrifting)
        {
            if (!rearLeft_driftParticles.gameObject.activeSelf)
            {
                rearLeft_driftParticles.gameObject.SetActive(true);
                rearRight_driftParticles.gameObject.SetActive(true);
            }
        }
        else
        {
            if (rearLeft_driftParticles.gameObject.activeSelf)
            {
                rearLeft_driftParticles.gameObject.SetActive(false);
                rearRight_driftParticles.gameObject.SetActive(false);
            }
        }
    }

    public void boxCrash()
    {
        if (crashed)
            return;

        crashed = true;

        // The box spawns 3 units above the car's parent, the car itself is hidden, and the box
        // gets an impulse of 500 on every axis before it is destroyed after 4 seconds.
        Rigidbody brokenBox = Instantiate(crashBoxesPrefab, new Vector3(carMainParent.transform.position.x, carMainParent.transform.position.y + 3f, carMainParent.transform.position.z), Quaternion.identity).GetComponent<Rigidbody>();
        carMainParent.SetActive(false);
        brokenBox.AddForce(Vector3.one * 500f, ForceMode.Impulse);
        Destroy(brokenBox.gameObject, 4f);

        // Cars not tagged Player respawn through the coroutine. The player instead gets the crash
        // audio: the driving background sound stops and the music drops to 0.1.
        if (!gameObject.CompareTag("Player"))
        {
            StartCoroutine(waitAndRespawn());
        }
        else
        {
            SoundManager.StopBgAudio("DriveBG");
            SoundManager.instance.fadeInSound = false;
            SoundManager.MusicVolume = 0.1f;
            SoundManager.PlayBgAudioOneShot("Fx_Crash");
            SoundManager.PlaySfx("Fx_CrashThud", 0.25f);
        }
    }

    /// <summary>
    /// After one second, a car that is no more than 0.05 behind the player moves back 0.025 (not
    /// below 0); otherwise it moves forward 0.025. With the player at 0.60, a car at 0.58 goes to
    /// 0.555, and a car at 0.50 goes to 0.525.
    /// </summary>
    IEnumerator waitAndRespawn()
    {
        yield return new WaitForSeconds(1f);

        crashed = false;

        if (tweenCar.pathPercentage >= TweenController.instance.playerCar.pathPercentage - 0.05f)
        {
            tweenCar.pathPercentage = tweenCar.pathPercentage - 0.025f > 0f ? tweenCar.pathPercentage - 0.025f : 0f;
        }
        else
        {
            tweenCar.pathPercentage = tweenCar.pathPercentage + 0.025f;
        }

        // crashed is false during this 0.1 s gap, so neither Update nor another boxCrash is
        // blocked. It is set again before the car is shown, keeping the car out of crash handling
        // for one more second.
        yield return new WaitForSeconds(0.1f);

        crashed = true;

        carMainParent.SetActive(true);

        yield return new WaitForSeconds(1f);

        tweenCar.carPos.allowMove = true;
        crashed = false;
    }

    void OnCollisionEnter(Collision collision)
    {
        // Rage mode makes the car immune. For the player, checking crashed before boxCrash means
        // the game-over UI is shown only once, and turning the obstacle's collider into a trigger
        // ends solid contact with it.
        if (collision.gameObject.CompareTag("dead") && !tweenCar.carPos.inRageMode)
        {
            if (gameObject.CompareTag("Player"))
            {
                if (crashed)
                    return;

                boxCrash();
                collision.gameObject.GetComponent<Collider>().isTrigger = true;
                UiManager.instance.showGameOverUI(1);
            }
            else
            {
                boxCrash();
            }
        }
    }

    /// <summary>
    /// This repeats the Enter logic on every physics step of contact, so a car still touching an
    /// obstacle when rage mode ends crashes at that point.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("dead") && !tweenCar.carPos.inRageMode)
        {
            if (gameObject.CompareTag("Player"))
            {
                if (crashed)
                    return;

                boxCrash();
                collision.gameObject.GetComponent<Collider>().isTrigger = true;
                UiManager.instance.showGameOverUI(1);
            }
            else
            {
                boxCrash();
            }
        }
    }
}
