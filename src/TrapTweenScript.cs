using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrapTweenScript : MonoBehaviour {
	public enum TweenType //To select what kind of tween the object should do
	{
		move,
		rotate,
		scale
	}
	public enum MoveType //To determine if the object is going to move to a certain position via path or just move a certain Distance
	{
		up,
		down,
		right,
		left,
		forward,
		reverse,
		onPath
	}
	public enum RotateType //To Determine the way the script should tween during rotation
	{
		constantRotation,
		toAnAngle,
		fromAnAngle,
		RotateBy
	}

	[SerializeField]
	public TweenType tweenType;

	[SerializeField]
	public float tweenTime;
	[SerializeField]
	public float tweenSpeed;
	[SerializeField]
	public float startDelay;
	[SerializeField]
	public float tweenDelay;

	[SerializeField]
	public float pingDelay;
	[SerializeField]
	public float pongDelay;

	[SerializeField]
	public iTween.LoopType loopTween;
	[SerializeField]
	public iTween.EaseType tweenEaseType = iTween.EaseType.linear;
	[SerializeField]
	public Transform tweenPathParent;
	[SerializeField]
	public bool orientToPath;
	[SerializeField]
	public MoveType moveType;
	[SerializeField]
	public float moveDistance;
	[SerializeField]
	public bool IsLocal = true;
	[SerializeField]
	public RotateType rotationType;
	[SerializeField]
	public float x_RotateBy;
	[SerializeField]
	public float y_RotateBy;
	[SerializeField]
	public float z_RotateBy;
	[SerializeField]
	public float xRotationSpeed;
	[SerializeField]
	public float yRotationSpeed;
	[SerializeField]
	public float zRotationSpeed;
	[SerializeField]
	public float angle_X;
	[SerializeField]
	public float angle_Y;
	[SerializeField]
	public float angle_Z;
	[SerializeField]
	public float targetAngle;
	[SerializeField]
	public bool IsLocal_Rotation = true;
	[SerializeField]
	public float scale_X;
	[SerializeField]
	public float scale_Y;
	[SerializeField]
	public float scale_Z;
	/// <summary>
	/// Start as a coroutine lets startDelay run before any tween is made. tweenDelay is added on
	/// top inside most tweens, so the first motion waits for both.
	/// </summary>
	IEnumerator Start()
	{
		// waits for the start delay, then plays the tween chosen by the tween type
		yield return new WaitForSeconds(this.startDelay);
		this.playTween ();
	}

	public void playTween()
	{
		// These are separate ifs rather than else-ifs, but tweenType holds one value, so only one
		// block runs per call. Each call to playTween adds another iTween, and calling it again
		// while one is running stacks tweens on the same object.
		if (tweenType == TweenType.move) 
		{
			//this if statement checks if the loop type has been set to pingpong, if it has, it overrides the loop tween type from the inspector
			if (moveType != MoveType.onPath && loopTween == iTween.LoopType.pingPong)
			{
				pingPongMoveTween (moveType);
				return;
			}
			// The offset is taken in the space the tween runs in: local, or world when IsLocal is false.
			Vector3 startPos = IsLocal ? this.transform.localPosition : this.transform.position;
			switch (moveType) {
			case MoveType.up://for objects that move upwards
				// MoveFrom starts the object at the offset spot and tweens it back to where it
				// sits now, so "up" with moveDistance 3 and y 5 starts at y 2 and ends at 5.
				iTween.MoveFrom (this.gameObject, iTween.Hash ("y", startPos.y - moveDistance, //this number determines how much it moves up
					"time", tweenTime, //this number has already been predefined by what was inputed from the inspector
					"delay", tweenDelay, //how long to wait before executing tween, you've inputed this from the inspector
					"islocal", IsLocal, //if it contains a true value then it basically do a local tween within in space, if its false it a global tween in worldspace
					"easetype", tweenEaseType, //this determines the speed at which the tween does its thing, you've input this in the inspector
					"looptype", loopTween  //this number determines how it loops, you've input this on the inspector. loop type help is show below *see summary at bottom
				));
				break;
			case MoveType.down:
				iTween.MoveFrom (this.gameObject, iTween.Hash ("y", startPos.y + moveDistance, 
					"time", tweenTime,
					"delay", tweenDelay,
					"islocal", IsLocal,
					"easetype", tweenEaseType,
					"looptype", loopTween
				));
				break;
			case MoveType.right:
				iTween.MoveFrom (this.gameObject, iTween.Hash ("x", startPos.x - moveDistance, 
					"time", tweenTime,
					"delay", tweenDelay,
					"islocal", IsLocal,
					"easetype", tweenEaseType,
					"looptype", loopTween
				));
				break;
			case MoveType.left:
				iTween.MoveFrom (this.gameObject, iTween.Hash ("x", startPos.x + moveDistance, 
					"time", tweenTime,
					"delay", tweenDelay,
					"islocal", IsLocal,
					"easetype", tweenEaseType,
					"looptype", loopTween
				));
				break;
			case MoveType.forward:
				iTween.MoveFrom (this.gameObject, iTween.Hash ("z", startPos.z - moveDistance, 
					"time", tweenTime,
					"delay", tweenDelay,
					"islocal", IsLocal,
					"easetype", tweenEaseType,
					"looptype", loopTween
				));
				break;
			case MoveType.reverse:
				iTween.MoveFrom (this.gameObject, iTween.Hash ("z", startPos.z + moveDistance, 
					"time", tweenTime,
					"delay", tweenDelay,
					"islocal", IsLocal,
					"easetype", tweenEaseType,
					"looptype", loopTween
				));
				break;
			case MoveType.onPath:
				{	/* it creates an array from a list, so if you have orient to path checked, the object turns to face the
			direction it moves along the path, if you have it off, then the object moves and keeps its own rotation.
			
			The array is created with a list of all child objects in the parent path, you can see them in the inspector once you've
			set a parent with any number of child objects. Each child object acts like a checkpoint to where the
			object should move towards.
		
			*/
				List<Transform> tweenpath = new List<Transform> (); //denotes a list of transforms
				// GetComponentsInChildren includes the parent and all deeper descendants, in
				// hierarchy order, so grandchildren of path points also become points.
				tweenPathParent.GetComponentsInChildren<Transform> (tweenpath);//to read children components on the path
				// This assumes the parent is active and comes first in the list. An empty parent
				// leaves an empty path, and a null tweenPathParent throws here.
				tweenpath.RemoveAt (0);//the first entry is the path parent itself, so it gets removed and the object doesn't move to it
				iTween.MoveTo (this.gameObject, iTween.Hash ("path", tweenpath.ToArray (), //the path points are all the children of the path parent
					"speed", tweenSpeed, //it moves at this speed in one second
					"delay", tweenDelay, //how long to wait before executing tween, you've inputed this from the inspector
					"movetopath", true, //this needs to be true for it to work, since it acts like a checkpoint
					"easetype", tweenEaseType, //this determines the speed at which the tween does its thing, you've input this in the inspector
					"looptype", loopTween, //this number determines how it loops, you've input this on the inspector. loop type help is showen below *see summary at bottom* 
					"orienttopath", orientToPath //if this is set to true the object turns to face the direction of the path
					));
					break;
				}
			}
		}
		if (tweenType == TweenType.rotate)
		{
			switch(rotationType)//we're basically going to use switch for what kind of rotation we wanna use for now, we could also use if and else if to better achieve this
			{
			case RotateType.RotateBy:
					// tweenDelay is not passed here either, and the ease is forced to linear
					// whatever tweenEaseType is set to.
					iTween.RotateBy (this.gameObject, iTween.Hash ("x", x_RotateBy, //this number determines how much it rotates in the x axis
						"y", y_RotateBy, //this number determines how much it rotates in the y axis
						"z", z_RotateBy, //this number determines how much it rotates in the z axis
						"space", Space.Self, //you can also use space.world
						"islocal", IsLocal_Rotation, //if it contains a true value then it is a local based rotation tween, if its false its a global based one
						"time", tweenTime, //this has already been predefined by what was inputed from the inspector
						"easetype", iTween.EaseType.linear, //the rotation always uses a linear ease
						"looptype", loopTween  //If set this will cause the tween to start over after the time has been exceeded. none is default
					));
				break;
			case RotateType.constantRotation:
					// RotateBy values are taken as fractions of a full turn, so over the fixed
					// 50-second cycle a speed of 1 gives one turn every 50 seconds. Looping
					// restarts each cycle from the current angle, so the spin never resets.
					iTween.RotateBy (this.gameObject, iTween.Hash ("x", xRotationSpeed, //x_rotation, this number determines how slow or fast it rotates in the x axis 
						"y", yRotationSpeed, //y_rotation, this number determines how slow or fast it rotates in the y axis 
						"z", zRotationSpeed, //z_rotation, this number determines how slow or fast it rotates in the z axis 
						"space", Space.Self,//you can also use space.world
						"islocal", IsLocal_Rotation,//if it contains a true value then it is a local based rotation tween, if its false its a global based one
						"time", 50,  //a fixed cycle time, this function works in a cyclical pattern because its based on looping
						"easetype", iTween.EaseType.linear, //a linear ease keeps the rotation speed constant
						"looptype", iTween.LoopType.loop  //this will cause the tween to start over after the time has been exceeded
					));
				break;
			case RotateType.fromAnAngle:
					iTween.RotateFrom (this.gameObject, iTween.Hash ("x", angle_X, //x_Angle, this is the angle it starts at 
						"y", angle_Y, //y_Angle, this is the angle it starts at 
						"z", angle_Z, //z_Angle, this is the angle it starts at
						"islocal", IsLocal_Rotation, //if it contains a true value then it is a local based rotation tween, if its false its a global based one
						"time", tweenTime,//this has already been predefined by what was inputed from the inspector
						"delay", tweenDelay, //how long to wait before executing tween, you've inputed this from the inspector
						"easetype", tweenEaseType, //this determines the speed at which the tween does its thing, you've input this in the inspector
						"looptype", loopTween  //this number determines how it loops, you've input this on the inspector. loop type help is showen below *see summary at bottom
					));
				break;
			case RotateType.toAnAngle:
					iTween.RotateTo (this.gameObject, iTween.Hash ("x", angle_X, //x_Angle, this is the angle it ends at 
						"y", angle_Y,//y_Angle, this is the angle it ends at 
						"z", angle_Z, //z_Angle, this is the angle it ends at
						"islocal", IsLocal_Rotation, //if it contains a true value then it is a local based rotation tween, if its false its a global based one
						"time", tweenTime, //this has already been predefined by what was inputed from the inspector
						"delay", tweenDelay, //how long to wait before executing tween, you've inputed this from the inspector
						"easetype", tweenEaseType, //this determines the speed at which the tween does its thing, you've input this in the inspector
						"looptype", loopTween  //this number determines how it loops, you've input this on the inspector. loop type help is shown below *see summary at bottom
					));
				break;
			}
		}
		if (tweenType == TweenType.scale) {
				// ScaleFrom starts at these values and grows or shrinks back to the current scale.
				// Leaving all three at 0 makes the object start invisible.
				iTween.ScaleFrom (this.gameObject, iTween.Hash ("x", scale_X, //denotes the scale it starts at in the x axis
					"y", scale_Y, //denotes the scale it starts at in the y axis
					"z", scale_Z, //denotes the scale it starts at in the z axis
					"islocal", true,	//if it contains a true value then it functions are local based scaling tween, if its false its a world space based scaling structure
					"time", tweenTime, //this has already been predefined by what was inputed from the inspector
					"delay", tweenDelay, //how long to wait before executing tween, you've inputed this from the inspector
					"easetype", tweenEaseType, //this determines the speed at which the tween does its thing, you've input this in the inspector
					"looptype", loopTween  //this number determines how it loops, you've inputed this on the inspector. loop type help is shown below *see summary at bottom
				));
		}
	}

	/// <summary>
	/// The offset sign is the opposite of the direction name (up gives -moveDistance). movePing
	/// therefore goes against the named direction first, and movePong comes back along it.
	/// </summary>
	private void pingPongMoveTween(MoveType moveType)
	{
		Vector3 movementVector;
		movementVector = new Vector3 ();
		switch (moveType) 
		{
			case MoveType.up://for objects that move upwards
				movementVector.x = 0;
				movementVector.y = -moveDistance;
				movementVector.z = 0;
				break;

			case MoveType.down:
				movementVector.x = 0;
				movementVector.y = moveDistance;
				movementVector.z = 0;
				break;

			case MoveType.right:
				movementVector.x = -moveDistance;
				movementVector.y = 0;
				movementVector.z = 0;
				break;

			case MoveType.left:
				movementVector.x = moveDistance;
				movementVector.y = 0;
				movementVector.z = 0;
				break;

			case MoveType.forward:
				movementVector.x = 0;
				movementVector.y = 0;
				movementVector.z = -moveDistance;
				break;

			case MoveType.reverse:
				movementVector.x = 0;
				movementVector.y = 0;
				movementVector.z = moveDistance;
				break;
		}
		// A default MoveType (such as onPath) leaves the vector at zero. movePing would then tween
		// in place forever, cycling only through the delays.
		movePing(movementVector);
	}

	private void movePing(Vector3 movementVector)
	{
		// Each half of the ping-pong is a separate MoveTo chained by "oncomplete", so pingDelay
		// and pongDelay apply at their own ends, which one iTween pingPong loop could not do. Each
		// half takes tweenTime/2, so a tweenTime of 4 gives 2 seconds out and 2 seconds back, plus
		// the two pauses.
		iTween.MoveTo(this.gameObject, iTween.Hash ("x", this.transform.localPosition.x + movementVector.x,
			"y", this.transform.localPosition.y + movementVector.y,
			"z", this.transform.localPosition.z + movementVector.z,
			"delay", pingDelay,
			"oncomplete", "movePong",
			"oncompleteparams", movementVector,
			"time", tweenTime/2,
			"islocal",true,
			"easetype",tweenEaseType
		));
	}

	private void movePong(Vector3 movementVector)
	{
		// The target is read from the current local position when this leg starts, so it subtracts
		// what movePing added. Any drift from an unfinished leg carries into the next round
		// instead of snapping back to the start.
		iTween.MoveTo(this.gameObject, iTween.Hash ("x", this.transform.localPosition.x - movementVector.x,
			"y", this.transform.localPosition.y - movementVector.y,
			"z", this.transform.localPosition.z - movementVector.z,
			"delay", pongDelay,
			"oncomplete", "movePing",
			"oncompleteparams", movementVector,
			"time", tweenTime/2,
			"islocal",true,
			"easetype",tweenEaseType
		));
	}
}

/*
	loop type options for the loop tween type in the inspector
	none 		
	loop 		
	pingPong 		
	
*/
