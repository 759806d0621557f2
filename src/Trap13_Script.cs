/*
 * Hooks a trap into scoring one second after start by marking it perfect, giving both warning
 * lights one shared red material, and routing near-miss and crossing events to TrapStatus. The
 * light colour is not changed again here, and nothing moves the trap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap13_Script : MonoBehaviour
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
		    warningLightMeshes[0].material = new Material(statusRef.redMat);
            warningLightMeshes[1].material = warningLightMeshes[0].material;
        }

		if (nearMissTriggers.Length > 0) {
			foreach (NearMissScript n in nearMissTriggers) {
				n.nearMissTrigger += nearMissTriggered;
			}
		}
		
		// Crossing goes straight to TrapStatus, which checks the current stage and perfect flag
		// itself.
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
