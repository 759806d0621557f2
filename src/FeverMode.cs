/*
 * Fills a UI bar while the player car holds rank 1 and drains it otherwise. When the bar is full
 * it turns on rage mode on the player's CarPositionStatus, then empties the bar at a rising rate
 * and turns rage mode off near empty. Nothing changes while the player car has crashed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeverMode : MonoBehaviour
{
    public Image fillBar;
    bool ragingNow;
    float rageUseDelta;

    void Start()
    {
        fillBar.fillAmount = 0f;

        rageUseDelta = 0f;

        ragingNow = false;
    }

    void LateUpdate()
    {
        if (TweenController.instance.playerCar.carBody.crashed)
            return;

        if (!TweenController.instance.playerCar.carPos.inRageMode)
        {
            if (TweenController.instance.playerCar.carRank == 1f)
            {
                // From empty, holding first place fills the bar in 5 seconds, and losing it drains
                // 0.1 per second. Image.fillAmount is clamped to the range 0 to 1.
                fillBar.fillAmount += 0.2f * Time.deltaTime;
            }
            else
            {
                fillBar.fillAmount -= 0.1f * Time.deltaTime;
            }

            if (fillBar.fillAmount >= 0.995f)
            {
                ragingNow = true;
                fillBar.fillAmount = 1f;
                TweenController.instance.playerCar.carPos.inRageMode = true;
            }
        }
        else
        {
            // Only rage mode started here drains the bar; if inRageMode is set elsewhere, the bar
            // holds its value.
            if(ragingNow)
            {
                // rageUseDelta starts at 0 and grows by 0.75% of its remaining gap per second, so
                // draining starts almost still and speeds up; at 60 fps the first step is about
                // 0.000125.
                fillBar.fillAmount = Mathf.LerpUnclamped(fillBar.fillAmount, 0f, rageUseDelta);
                rageUseDelta = Mathf.LerpUnclamped(rageUseDelta, 1f, 0.0075f * Time.deltaTime);

                if (fillBar.fillAmount <= 0.01f)
                {
                    TweenController.instance.playerCar.carPos.inRageMode = false;
                    ragingNow = false;
                    rageUseDelta = 0f;
                }
            }
        }
    }
}
