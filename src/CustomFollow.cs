/*
 * Acts as a chase camera that places itself behind and above target in LateUpdate, smoothing yaw
 * and height. Update eases the offset factors from the player car state held by TweenController:
 * drifting brings the camera 1 unit closer and 1.5 lower and narrows the field of view to 60 (80
 * otherwise), while being airborne raises it. All rates scale with carSpeed and use unscaled time,
 * so slow motion does not slow the camera. ascendFactor and descendFactor stay 0 within this
 * class.
 */
using UnityEngine;

public class CustomFollow : MonoBehaviour
{
    [SerializeField] public Transform target;
    [SerializeField] public float distance = 10.0f;
    [SerializeField] public float height = 5.0f;
    [SerializeField] private float rotationDamping;
    [SerializeField] private float heightDamping;
    public Camera cam;

    float jumpFactor;
    float ascendFactor;
    float descendFactor;
    float landingFactor;
    float driftingFactor;

    bool justLanded;
    float jumpTime;

    void Start()
    {
        jumpFactor = 0f;
        ascendFactor = 0f;
        descendFactor = 0f;
        landingFactor = 0f;
        driftingFactor = 0f;
    }

    void Update()
    {
        if (TweenController.instance.playerDrifting)
        {
            // With carSpeed 5 the step is 6 per second, so driftingFactor reaches -1 in about 0.17
            // s, while the field of view needs about 3.3 s to go from 80 to 60.
            driftingFactor = Mathf.MoveTowards(driftingFactor, -1f, TweenController.instance.playerCar.carSpeed * 1.2f * Time.unscaledDeltaTime);
            cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView, 60, TweenController.instance.playerCar.carSpeed * 1.2f * Time.unscaledDeltaTime);
        }
        else
        {
            driftingFactor = Mathf.MoveTowards(driftingFactor, 0, TweenController.instance.playerCar.carSpeed * 1.7f * Time.unscaledDeltaTime);
            cam.fieldOfView = Mathf.MoveTowards(cam.fieldOfView, 80, TweenController.instance.playerCar.carSpeed * 1.7f * Time.unscaledDeltaTime);
        }

        if (TweenController.instance.playerCar.carPos.carInAir)
        {
            jumpFactor = Mathf.MoveTowards(jumpFactor, 1f, TweenController.instance.playerCar.carSpeed * 0.05f * Time.unscaledDeltaTime);
        }
        else
        {
            jumpFactor = Mathf.MoveTowards(jumpFactor, 0f, TweenController.instance.playerCar.carSpeed * 0.5f * Time.unscaledDeltaTime);
        }

        // On the frame after landEffect, the flag is consumed and landingFactor does not decay; on
        // every other frame it lerps toward 0.
        if (justLanded)
        {
            justLanded = false;
            jumpTime = 0;
        }
        else
        {
            landingFactor = Mathf.Lerp(landingFactor, 0, TweenController.instance.playerCar.carSpeed * 1.25f * Time.unscaledDeltaTime);
        }
    }

    public void LateUpdate()
    {
        if (!target) return;

        float wantedRotationAngle = target.eulerAngles.y;
        // Height is added again at the lerp below. With target y 2 and height 5, a grounded camera
        // aims for 7 + 5 = 12, 10.5 while drifting, and 7 + 10 = 17 when jumpFactor is 1.
        float wantedHeight = target.position.y + height + descendFactor + ascendFactor * 0.66f;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.unscaledDeltaTime);
        // The lerp factor grows with carSpeed while airborne, so height tracks faster in the air;
        // being unclamped, a factor above 1 carries the height past the target.
        currentHeight = Mathf.LerpUnclamped(currentHeight, wantedHeight + (driftingFactor * 1.5f) + height * (1 + jumpFactor), heightDamping * (1 + (TweenController.instance.playerCar.carSpeed * jumpFactor)) * Time.unscaledDeltaTime);

        Quaternion wantedRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        transform.position = target.position;
        // The camera backs off along the smoothed yaw only, so pitch and roll of the target do not
        // move it.
        transform.position -= wantedRotation * Vector3.forward * (distance + ascendFactor + landingFactor + driftingFactor);
        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

        transform.LookAt(target);
    }

    /// <summary>
    /// Stores half the air time and flags the landing for the next Update.
    /// </summary>
    public void landEffect(float airTime)
    {
        jumpTime = airTime / 2f;
        justLanded = true;
    }
}
