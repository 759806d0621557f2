/*
 * Connects a trap to its TrapStatus one second after start. It marks the trap perfect, gives the
 * two warning lights a single shared red material, and forwards near-miss and crossing events to
 * TrapStatus. Nothing here moves the trap or changes the light later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap7_Script : MonoBehaviour
{
	public TrapStatus statusRef;
	[Space]
	public TrapCrossedScript trapCrossedTrigger;
	public NearMissScript[] nearMissTriggers;
	public MeshRenderer [] warningLightMeshes;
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
            // A new Material copies redMat, so recolouring it leaves the shared asset untouched.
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

    void nearMissTriggered()
    {
        statusRef.nearMissTriggered();
    }

	// Update is called once per frame
	void LateUpdate () {
	}
}
