/*
 * Runs several moving pipe parts, each with its own warning lights, under one TrapStatus. Start
 * records each part's starting y as its shutPoint and gives its lights one shared red material.
 * After one second it wires up scoring and sets each openPoint moveDistance below shutPoint.
 * trapStarted holds LateUpdate off until then. Each LateUpdate normalizes every part's y between
 * its two points and picks red, yellow or green, flipping the part's shut and open flags near the
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrapPipe_Script : MonoBehaviour
{
	public TrapStatus statusRef;
	[Space]
	public TrapCrossedScript trapCrossedTrigger;
	public NearMissScript[] nearMissTriggers;
	public movingPartAndThierWarningLights [] movingPartAndThierWarning;

	bool trapStarted;

	private void Awake() {
		trapStarted = false;
	}

	// Use this for initialization
	IEnumerator Start ()
	{
		for (int i = 0; i < movingPartAndThierWarning.Length; i++) {
			movingPartAndThierWarning[i].shutPoint = movingPartAndThierWarning[i].movingPart.transform.localPosition.y;

			if (movingPartAndThierWarning[i].warningLightMeshes.Length > 0) {
				movingPartAndThierWarning[i].warningLightMeshes[0].material = new Material(statusRef.redMat);
				// All three lights of a part share the first one's material instance, so
				// recolouring index 0 updates every light.
				movingPartAndThierWarning[i].warningLightMeshes[1].material = movingPartAndThierWarning[i].warningLightMeshes[0].material;
				movingPartAndThierWarning[i].warningLightMeshes[2].material = movingPartAndThierWarning[i].warningLightMeshes[0].material;
			}

			movingPartAndThierWarning[i].trapShut = false;
			movingPartAndThierWarning[i].trapOpen = true;
		}
		yield return new WaitForSeconds (1);
		statusRef.perfect = true;

		if (nearMissTriggers.Length > 0) {
			foreach (NearMissScript n in nearMissTriggers) {
				n.nearMissTrigger += nearMissTriggered;
			}
		}
		trapCrossedTrigger.trapCrossed += statusRef.trapCrossed;

		for (int i = 0; i < movingPartAndThierWarning.Length; i++) {
			movingPartAndThierWarning[i].openPoint = movingPartAndThierWarning[i].shutPoint - movingPartAndThierWarning[i].movingPart.moveDistance;
		}

		trapStarted = true;
	}

	void nearMissTriggered(){
		statusRef.nearMissTriggered();
	}

	// Update is called once per frame
	void LateUpdate () {
		if (trapStarted) {
			for(int i = 0; i<movingPartAndThierWarning.Length; i++)
			{
				float pathPosition = movingPartAndThierWarning[i].movingPart.transform.localPosition.y - movingPartAndThierWarning[i].shutPoint;
				// pathPosition is 0 at shutPoint and 1 at openPoint; with shutPoint 5 and
				// moveDistance 4, openPoint is 1, so y 3 gives (3 − 5) / (1 − 5) = 0.5.
				pathPosition/= movingPartAndThierWarning[i].openPoint - movingPartAndThierWarning[i].shutPoint;

				// While shut, the light is red below 0.25, yellow below 0.75 and green above that,
				// and reaching green sets trapOpen so the open branch also runs this frame.
				if (movingPartAndThierWarning[i].trapShut) {
					if (pathPosition < 0.25f) {
						movingPartAndThierWarning[i].warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.redMat);
						movingPartAndThierWarning [i].trapOpen = false;
					} else if (pathPosition < 0.75f) {
						movingPartAndThierWarning[i].warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.yellowMat);
					} else {
						movingPartAndThierWarning[i].warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.greenMat);
						movingPartAndThierWarning [i].trapOpen = true;
					}
				}

				// While open, yellow holds until pathPosition reaches 0.99995, so green shows only
				// at the fully open end; dropping below 0.25 sets trapShut again.
				if (movingPartAndThierWarning[i].trapOpen) {
					if (pathPosition < 0.25f) {
						movingPartAndThierWarning[i].warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.redMat);
						movingPartAndThierWarning [i].trapShut = true;
					} else if (pathPosition < 0.99995f) {
						movingPartAndThierWarning[i].warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.yellowMat);
					} else {
						movingPartAndThierWarning[i].warningLightMeshes [0].material.CopyPropertiesFromMaterial (statusRef.greenMat);
						movingPartAndThierWarning [i].trapOpen = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Holds each part's settings and state; the hidden fields are filled in by Start and updated
	/// each LateUpdate.
	/// </summary>
	[System.Serializable]
	public class movingPartAndThierWarningLights
	{
		public TrapTweenScript movingPart;
		public MeshRenderer [] warningLightMeshes;
		[HideInInspector]
		public float shutPoint;
		[HideInInspector]
		public float openPoint;
		[HideInInspector]
		public bool trapShut;
		[HideInInspector]
		public bool trapOpen;
	}
}
