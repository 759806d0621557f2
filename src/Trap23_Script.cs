/*
 * Scales a trap trigger and sets the warning light and a collider's tag from how far the moving
 * part has travelled from its starting z. Start records that z as shutPoint and notes the
 * trigger's x scale. After one second it wires up scoring and derives openPoint as shutPoint minus
 * moveDistance. The trapStarted flag keeps LateUpdate idle until then. LateUpdate recomputes the
 * state every frame from position alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trap23_Script : MonoBehaviour {

	public TrapStatus statusRef;
	[Space]
	public TrapCrossedScript trapCrossedTrigger;
	public NearMissScript[] nearMissTriggers;
	public MeshRenderer [] warningLightMeshes;
	public Transform trapTrigger;
	public TrapTweenScript movingPart;
    public GameObject invisibleCollider;

    float shutPoint;
    float openPoint;

    bool trapShut;
    bool trapOpen;

    float initialScaleX;
    float currentScaleX;
	bool trapStarted;

	private void Awake() {
		trapStarted = false;
	}

	// Use this for initialization
	IEnumerator Start () {
        shutPoint = movingPart.transform.localPosition.z;
        initialScaleX = trapTrigger.localScale.x;

        currentScaleX = initialScaleX;
        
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
		trapCrossedTrigger.trapCrossed += statusRef.trapCrossed;

        openPoint = shutPoint - movingPart.moveDistance;

		trapStarted = true;
    }

	void nearMissTriggered(){
		statusRef.nearMissTriggered();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (trapStarted) {
			float pathPosition = movingPart.transform.localPosition.z - shutPoint;
			// pathPosition is 0 at the shut point and 1 at the open point; with shutPoint 10 and
			// openPoint 4, z 7 gives (7 − 10) / (4 − 10) = 0.5.
			pathPosition /= openPoint - shutPoint;

			currentScaleX = initialScaleX * pathPosition;
			// The new z scale is the initial x scale times pathPosition, so the trigger shrinks as
			// the part nears shutPoint; x and y keep their current values.
			trapTrigger.localScale = new Vector3 (trapTrigger.localScale.x, trapTrigger.localScale.y, currentScaleX);

			if (currentScaleX < 0.25f) {
				trapTrigger.gameObject.SetActive (false);
			} else {
				trapTrigger.gameObject.SetActive (true);
			}
				
			// Below 0.25 the light is green, below 0.75 it is yellow, and otherwise it is red;
			// only the red band tags the invisible collider "dead".
			if (pathPosition < 0.25f) {
				warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.greenMat);
				invisibleCollider.tag = "Untagged";
			} else if (pathPosition < 0.75f) {
				warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.yellowMat);
				invisibleCollider.tag = "Untagged";
			} else {
				warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.redMat);
				invisibleCollider.tag = "dead";
			}
		}
    }
}
