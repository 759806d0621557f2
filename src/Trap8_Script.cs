/*
 * Sets up a trap's scoring one second after start. It marks TrapStatus perfect, shares one new red
 * material between both warning lights, forwards every near-miss trigger to TrapStatus and lets
 * the crossing trigger call TrapStatus.trapCrossed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap8_Script : MonoBehaviour {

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

    IEnumerator Start ()
    {
        trapShut = false;
        trapOpen = true;

		yield return new WaitForSeconds(1);
		statusRef.perfect = true;
        if (warningLightMeshes.Length != 0) {
            // Copying redMat into a new Material keeps recolouring local to these two lights.
            warningLightMeshes[0].material = new Material(statusRef.redMat);
            warningLightMeshes[1].material = warningLightMeshes[0].material;
        }
        if (nearMissTriggers.Length > 0) {
			foreach (NearMissScript n in nearMissTriggers) {
				n.nearMissTrigger += nearMissTriggered;
			}
        }
        trapCrossedTrigger.trapCrossed += statusRef.trapCrossed;

        print ("shut Point : " + shutPoint);
		print ("Open Point : " + openPoint);
	}

	void nearMissTriggered(){
		statusRef.nearMissTriggered();
	}
	
	// Update is called once per frame
	void LateUpdate () {
    }
}
