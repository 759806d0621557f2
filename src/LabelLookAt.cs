/*
 * Waits one second for the camera transform, then each frame slowly turns the label to face along
 * the camera-to-label direction, taking only the y component of that rotation.
 */
using System.Collections;
using UnityEngine;

public class LabelLookAt : MonoBehaviour 
{
	
	private Transform camRef;
	private bool lookAt;

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(1f);
		camRef = CamPathScript.instance.mainCamTransform;
		lookAt = true;
	}

	private void LateUpdate()
	{
		if(lookAt)
		{
			Quaternion lookRotation = Quaternion.LookRotation(transform.position - camRef.position);
			transform.rotation = Quaternion.Slerp(transform.rotation, new Quaternion(0f, lookRotation.y, 0f, transform.rotation.w), 3f * Time.deltaTime);
		}
	}

}
