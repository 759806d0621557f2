/*
 * Nods the object this script sits on 20 degrees forward or back about local x with an elastic
 * iTween, then eases it back to the local rotation recorded in Start. Each bobble first stops any
 * running tween and any pending reset, so rapid calls restart the sequence instead of stacking.
 * delayResetRotation turns on the LateUpdate slerp after 0.55 s, just past the 0.5 s tween, lets
 * it run for 1 s, then snaps to the start rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NeckScript : MonoBehaviour {
    public static NeckScript instance;
    Transform neck;
    Quaternion initialLocalRotation;
    bool resetRotation;
    Coroutine resetRoutine;

	// Use this for initialization
	void Awake ()
    {
        instance = this;
        neck = transform;
	}

    void Start()
    {
        initialLocalRotation = neck.localRotation;
        resetRotation = false;
    }
	
	// Update is called once per frame
	void LateUpdate ()
    {
		if(resetRotation)
        {
            // Runs in LateUpdate, after animation has posed the neck; each frame it closes about 5
            // * deltaTime of the remaining angle.
            neck.localRotation = Quaternion.Slerp(neck.localRotation, initialLocalRotation, 5f * Time.deltaTime);
        }	
	}

    public void bobbleAhead()
    {
        stopReset();

        print("Bobbing Ahead");
        // The target is 20 degrees past the current local angle.
        iTween.RotateTo(neck.gameObject, iTween.Hash("x", neck.localEulerAngles.x + 20,
                                                      "islocal", true,
                                                      "time", 0.5f,
                                                      "easetype", iTween.EaseType.easeOutElastic));
        resetRoutine = StartCoroutine(delayResetRotation());
    }

    public void bobbleBehind()
    {
        stopReset();
        print("Bobbing Behind");
        iTween.RotateTo(neck.gameObject, iTween.Hash("x", neck.localEulerAngles.x - 20,
                                                      "islocal", true,
                                                      "time", 0.5f,
                                                      "easetype", iTween.EaseType.easeOutElastic));

        resetRoutine = StartCoroutine(delayResetRotation());
    }

    void stopReset()
    {
        // Stops the tween and the pending reset, so the new nod starts from wherever the neck is
        // now.
        iTween.Stop(neck.gameObject);
        if (resetRoutine != null)
            StopCoroutine(resetRoutine);
        resetRotation = false;
    }

    IEnumerator delayResetRotation()
    {
        yield return new WaitForSeconds(0.55f);
        resetRotation = true;
        yield return new WaitForSeconds(1f);
        resetRotation = false;
        neck.localRotation = initialLocalRotation;
        
    }


    
}
