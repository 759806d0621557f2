/*
 * Tracks whether the touch pad is held: touchPadDown sets the flag, touchPadUp clears it, and
 * Touching reads it.
 */
using UnityEngine;

public class TouchpadController : MonoBehaviour{

	private bool touching;

	public bool Touching{get{return touching;}}

	void Start(){
		touching = false;
	}

	public void touchPadDown(){
		touching = true;
	}

	public void touchPadUp(){
		touching = false;
	}

}
