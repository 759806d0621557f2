/*
 * During a race, once the player's carStartLerp passes 0.25, places a coin at the player car's
 * position every seventh counted frame, parented under coinParent.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour
{
    public GameObject coinPrefab;
    public Transform coinParent;
    public Transform playerCar;

    int frameCounter;

    void Start()
    {
        frameCounter = 0;
    }

    void LateUpdate()
    {
        if (TweenController.instance.race)
        {
            if (TweenController.instance.playerCar.carStartLerp > 0.25f)
            {
                // The counter only advances while spawning is allowed, so coins appear on counted
                // frames 0, 7, 14 and so on.
                if (frameCounter % 7 == 0)
                {
                    Instantiate(coinPrefab, playerCar.position, coinPrefab.transform.rotation).transform.parent = coinParent;
                }
                frameCounter++;
            }
        }
    }
}
