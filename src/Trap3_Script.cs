/*
 * Drives a trap's warning light from the height of its moving part. Start records the starting y
 * as shutPoint. After one second it wires up scoring and sets openPoint moveDistance higher.
 * LateUpdate toggles between shut and open. While shut, the light goes green within 2.5 of
 * openPoint and fades toward yellow once above shutPoint + 4.5. While open, it snaps red below
 * shutPoint + 4.5 and fades toward yellow below openPoint − 2.5. Each change is written to
 * TrapStatus.currentTrapStage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap3_Script : MonoBehaviour {

	public TrapStatus statusRef;
	[Space]
	public TrapCrossedScript trapCrossedTrigger;
	public NearMissScript[] nearMissTriggers;
	public MeshRenderer[] warningLightMeshes;
	public TrapTweenScript movingPart;

    float shutPoint;
    float openPoint;

    bool trapShut;
    bool trapOpen;

	// Use this for initialization
	IEnumerator Start ()
    {
        shutPoint = movingPart.transform.localPosition.y;
        
        trapShut = false;
        trapOpen = true;

        yield return new WaitForSeconds(1);
		statusRef.perfect = true;

		warningLightMeshes[0].material = new Material(statusRef.redMat);
        warningLightMeshes[1].material = warningLightMeshes[0].material;

		if (nearMissTriggers.Length > 0) {
			foreach (NearMissScript n in nearMissTriggers) {
				n.nearMissTrigger += nearMissTriggered;
            }
		}
		trapCrossedTrigger.trapCrossed += statusRef.trapCrossed;

        // Open lies moveDistance above shut, as the light thresholds below test.
        openPoint = shutPoint + movingPart.moveDistance;

    }
   
	void nearMissTriggered(){
		statusRef.nearMissTriggered();
	}
	
	// Update is called once per frame
	void LateUpdate () {
        if (trapShut)
        {
            // With shutPoint 0 and moveDistance 10, openPoint is 10, so green starts above y 7.5
            // and red starts below y 4.5.
            if (movingPart.transform.localPosition.y > openPoint - 2.5f)
            {
                trapOpen = true;
                trapShut = false;
                warningLightMeshes[0].material.CopyPropertiesFromMaterial(statusRef.greenMat);
                statusRef.currentTrapStage = TrapStatus.trapStage.GREEN;
            }
            else if (movingPart.transform.localPosition.y > shutPoint + 4.5f)
            {
                // Lerp moves the shared material toward yellow by 3 × deltaTime each frame instead
                // of snapping.
                warningLightMeshes[0].material.Lerp(warningLightMeshes[0].material, statusRef.yellowMat, 3f * Time.deltaTime);
                statusRef.currentTrapStage = TrapStatus.trapStage.YELLOW;
            }
        }

        if (trapOpen)
        {
            if (movingPart.transform.localPosition.y < shutPoint + 4.5f)
            {
                trapOpen = false;
                trapShut = true;
                warningLightMeshes[0].material.CopyPropertiesFromMaterial(statusRef.redMat);
                statusRef.currentTrapStage = TrapStatus.trapStage.RED;
                // The return ends this frame's work right after the switch to shut.
                return;
            }
            else if (movingPart.transform.localPosition.y < openPoint - 2.5f)
            {
                warningLightMeshes[0].material.Lerp(warningLightMeshes[0].material, statusRef.yellowMat, 3f * Time.deltaTime);
                statusRef.currentTrapStage = TrapStatus.trapStage.YELLOW;
            }
        }
    }
}
