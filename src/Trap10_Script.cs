/*
 * Wires a trap's triggers to its shared TrapStatus one second after start. It marks the trap
 * perfect, gives the warning lights a fresh red material, forwards near-miss events to TrapStatus
 * and subscribes TrapStatus.trapCrossed to the crossing trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap10_Script : MonoBehaviour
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
		trapShut = false;
		trapOpen = true;
        
		yield return new WaitForSeconds(1);
		statusRef.perfect = true;
        if (warningLightMeshes.Length != 0) {
		    // The second light is given the first light's new material instance, so any later
		    // colour change on one shows on both.
		    warningLightMeshes[0].material = new Material(statusRef.redMat);
            warningLightMeshes[1].material = warningLightMeshes[0].material;
        }

		if (nearMissTriggers.Length > 0) {
			foreach (NearMissScript n in nearMissTriggers) {
				n.nearMissTrigger += nearMissTriggered;
			}
		}
		trapCrossedTrigger.trapCrossed += statusRef.trapCrossed;
	}

	void nearMissTriggered(){
		statusRef.nearMissTriggered();
	}
	
	// Update is called once per frame
	void LateUpdate () {
	}
}
