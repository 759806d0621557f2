/*
 * Drives a trap whose moving part changes its x scale, and colours the light by how long the part
 * has sat idle. Start reads the x scale before and after the part's startDelay as openPoint and
 * shutPoint. After one more second it wires up scoring and caches the part's iTween. LateUpdate
 * normalizes the scale between those two points and flips between shut and open near each end.
 * While shut with the tween idle, it accumulates delayTimer to choose green or yellow. On reaching
 * open it turns red once and resets the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap26_Script : MonoBehaviour
{
	public TrapStatus statusRef;
	[Space]
	public TrapCrossedScript trapCrossedTrigger;
	public NearMissScript[] nearMissTriggers;
	public MeshRenderer[] warningLightMeshes;
	public Transform trapTrigger;
	public TrapTweenScript movingPart;
	
	float shutPoint;
	float openPoint;
	
	bool trapShut;
	bool trapOpen;
	
	float initialScaleX;
	float currentScaleX;
	bool trapStarted;
    iTween tweenOnTrap;
    [Space]
    public bool killOnlyOnRed = false;
    float delayTimer;

	private void Awake() {
		trapStarted = false;
	}

    IEnumerator Start ()
    {
        openPoint = movingPart.transform.localScale.x;
		yield return new WaitForSeconds (0.001f);
		yield return new WaitForSeconds (movingPart.startDelay);
        shutPoint = movingPart.transform.localScale.x;
        
        trapShut = true;
        trapOpen = false;
        
		yield return new WaitForSeconds(1);
		statusRef.perfect = true;
        if (warningLightMeshes.Length != 0) {
            warningLightMeshes[0].material = new Material(statusRef.redMat);
        }
        if (nearMissTriggers.Length > 0) {
            foreach (NearMissScript n in nearMissTriggers) {
                n.nearMissTrigger += nearMissTriggered;
            }
        }
		trapCrossedTrigger.trapCrossed += statusRef.trapCrossed;

		trapStarted = true;
        delayTimer = 0;
        tweenOnTrap = movingPart.GetComponent<iTween >();
    }
    
    void nearMissTriggered(){
        statusRef.nearMissTriggered();
    }
	
	// Update is called once per frame
	void LateUpdate () {
		if (trapStarted) {
			float pathPosition = movingPart.transform.localScale.x - openPoint;
			// pathPosition is 0 at openPoint's scale and 1 at shutPoint's; with openPoint 1 and
			// shutPoint 3, a scale of 2.9 gives (2.9 − 1) / 2 = 0.95.
			pathPosition /= shutPoint - openPoint;

			if (trapOpen) {
				if (pathPosition < 0.05f) {
					trapShut = true;
					trapOpen = false;
				}
			}

			if (trapShut) {
				if (pathPosition > 0.95f) {
					trapShut = false;
					trapOpen = true;
				}
			}
            
            if (trapShut) {
                // Green and yellow are chosen only while the tween is not running, so the light
                // does not change during a move.
                if(!tweenOnTrap.isRunning)
                {
                    delayTimer += Time.deltaTime;
                    
                    if(killOnlyOnRed)
                    	movingPart.tag = "Untagged";
                            
                    // Once 60% of tweenDelay has passed idle, the light goes yellow; with
                    // tweenDelay 2, that is after 1.2 seconds.
                    if ((delayTimer / movingPart.tweenDelay) > 0.6f)
                        warningLightMeshes[0].material.CopyPropertiesFromMaterial(statusRef.yellowMat);
                    else
                        warningLightMeshes[0].material.CopyPropertiesFromMaterial(statusRef.greenMat);
                }
            }
            else {
                // A zero timer means red was already applied since the last idle spell, so the red
                // branch's body runs once per switch.
                if(delayTimer == 0)
                    return;
                else
                    delayTimer = 0;

	            if (killOnlyOnRed)
		            movingPart.tag = "dead";
                
                warningLightMeshes[0].material.CopyPropertiesFromMaterial(statusRef.redMat);
            }
		}
    }
}
