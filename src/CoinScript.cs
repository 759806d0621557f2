/*
 * Acts as a coin that, on its first contact with the player, plays a sound and adds one to the
 * score. It then drifts toward a point 12 units above its start while spinning, hides its model
 * after 0.49 seconds and destroys itself two seconds after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinScript : MonoBehaviour
{
    public GameObject coinBurstParticle;
    public GameObject coin;
    bool isTriggered;
    bool collected;
    Vector3 finalPos;
    float lerpCount;

    void Start()
    {
        isTriggered = false;
        collected = false;
        finalPos = new Vector3(transform.position.x, transform.position.y + 12f, transform.position.z);
        lerpCount = 1f;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // isTriggered ensures a coin is counted once, even if several player colliders enter
            // it.
            if (isTriggered)
                return;

            isTriggered = true;
            StartCoroutine(coinTween());
        }
    }

    void LateUpdate()
    {
        if (collected)
        {
            transform.position = Vector3.Lerp(transform.position, finalPos, 5f * Time.deltaTime * lerpCount);
            // Rotate adds the current yaw minus 10 degrees each frame, so the turn per frame
            // depends on which way the coin is facing.
            transform.Rotate(new Vector3(0f, transform.eulerAngles.y - 10, 0f));

            lerpCount = Mathf.Lerp(lerpCount, 1f, 0.5f * Time.deltaTime);
        }
    }

    IEnumerator coinTween()
    {
        SoundManager.PlaySfx("Fx_CoinCollect", 0.25f);
        ScoreManager.instance.updateTotalScore(1);

        collected = true;

        yield return new WaitForSeconds(0.49f);

        coin.gameObject.SetActive(false);

        Destroy(this.gameObject, 2f);
    }
}
