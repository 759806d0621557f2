/*
 * Drives a nitro meter. Pickups raise fillValue, Update eases the visible bar toward it, and
 * LateUpdate starts a boost through TweenController once the bar reads nearly full. During the
 * boost it drains the fill and ends the boost when the fill drops under 0.05, hiding the meter
 * below that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostController : MonoBehaviour
{
    public static BoostController instance;
    public RawImage boostBG;
    public Image bar, nitroImg;
    [HideInInspector]
    public float fillValue;

    public bool boosting;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        fillValue = 0.0f;
        boosting = false;
    }

    void Update()
    {
        // Unscaled time keeps the bar animating while time scale is changed.
        bar.fillAmount = Mathf.Lerp(bar.fillAmount, fillValue % 1.0f, 5.0f * Time.unscaledDeltaTime);
    }

    void LateUpdate()
    {
        if(bar.fillAmount > 0.97f && !boosting)
        {
            boosting = true;
            TweenController.instance.boostPlayer(boosting);
        }
        if(boosting)
        {
            // The target sits below the 0.05 exit threshold, so the fill crosses it in finite
            // time; at 60 fps each frame removes 1.25% of the remaining gap.
            fillValue = Mathf.LerpUnclamped(fillValue, -0.05f, 0.75f * Time.deltaTime);
            if(fillValue < 0.05f)
            {
                boosting = false;
                TweenController.instance.boostPlayer(boosting);
            }
        }
        if(fillValue < 0.05f)
        {
            bar.enabled = false;
            boostBG.enabled = false;
            nitroImg.enabled = false;
        }
        else
        {
            bar.enabled = true;
            boostBG.enabled = true;
            nitroImg.enabled = true;
        }
    }

    public void fillBoost()
    {
        // Pickups are ignored while boosting so the draining bar is not refilled mid-boost, and
        // once the bar is full so the fill never wraps past 1.
        if (boosting || fillValue > 0.97f)
            return;
        // Three pickups reach 0.9967, past the 0.97 trigger; a fourth is refused by the check
        // above.
        fillValue += 0.33222592f;
    }
}
