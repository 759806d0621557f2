/*
 * Drives a trap's warning light from the local z position of its moving part. Start records the
 * starting z as shutPoint. After one second it wires up scoring and derives openPoint as
 * moveDistance less than shutPoint. Each LateUpdate runs a two-state toggle. While shut, it turns
 * green near the open point or fades toward yellow past the shut band. While open, it snaps red
 * once the part returns near shutPoint. Every stage is published to TrapStatus.currentTrapStage,
 * which the crossing check reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap1_Script : MonoBehaviour
{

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
        shutPoint = movingPart.transform.localPosition.z;
        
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

        // With shutPoint 10 and moveDistance 6, openPoint is 4, so green fires below z 4.5 and red
        // fires above z 8.5.
        openPoint = shutPoint - movingPart.moveDistance;

    }

	void nearMissTriggered(){
		statusRef.nearMissTriggered();
	}
	
	// Update is called once per frame
	void LateUpdate ()
    {
        if (trapShut)
        {
            if (movingPart.transform.localPosition.z < openPoint + 0.5f)
            {
                trapOpen = true;
                trapShut = false;
                warningLightMeshes[0].material.CopyPropertiesFromMaterial(statusRef.greenMat);
                statusRef.currentTrapStage = TrapStatus.trapStage.GREEN;
            }
            else if (movingPart.transform.localPosition.z < shutPoint - 1.5f)
            {
                // Lerp moves the shared material a fraction 3 × deltaTime toward yellow each
                // frame, so the colour fades in over several frames rather than snapping.
                warningLightMeshes[0].material.Lerp(warningLightMeshes[0].material, statusRef.yellowMat, 3f * Time.deltaTime);
                statusRef.currentTrapStage = TrapStatus.trapStage.YELLOW;
            }
        }

        if (trapOpen)
        {
            // Opening is tested after the shut branch, so a part that turned green this frame can
            // still be caught here only if it is already back inside the red band.
            if (movingPart.transform.localPosition.z > shutPoint - 1.5f)
            {
                trapOpen = false;
                trapShut = true;
                warningLightMeshes[0].material.CopyPropertiesFromMaterial(statusRef.redMat);
                statusRef.currentTrapStage = TrapStatus.trapStage.RED;
                return;
            }
            else if (movingPart.transform.localPosition.z > openPoint + 0.5f)
            {
                warningLightMeshes[0].material.Lerp(warningLightMeshes[0].material, statusRef.yellowMat, 3f * Time.deltaTime);
                statusRef.currentTrapStage = TrapStatus.trapStage.YELLOW;
            }
        }
    }
}
