/*
 * Hooks a trap into scoring one second after start. It sets TrapStatus.perfect, gives the warning
 * lights one new red material, forwards each near-miss trigger to TrapStatus and subscribes
 * TrapStatus.trapCrossed to the crossing trigger. The light colour is not changed after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap6_Script : MonoBehaviour
{
	public TrapStatus statusRef;
	[Space]
	public TrapCrossedScript trapCrossedTrigger;
	public NearMissScript[] nearMissTriggers;
	public MeshRenderer [] warningLightMeshes;
	public GameObject trapTrigger;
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
            // Both lights share one material instance, so a change through either shows on both.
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
