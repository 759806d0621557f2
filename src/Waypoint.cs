/*
 * Draws a yellow wire sphere of radius 1 at this object in the Scene view.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour
{

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere (transform.position, 1f);
	}
}
