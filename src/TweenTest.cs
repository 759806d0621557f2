using UnityEngine;

public class TweenTest : MonoBehaviour
{

	public Transform targetPos;

	// Use this for initialization
	void Start ()
	{
		// The target position is read once here, so moving targetPos later does not redirect the
		// 2-second linear move.
		iTween.MoveTo (gameObject, iTween.Hash ("position", targetPos.position, "time", 2, "easetype", iTween.EaseType.linear));
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
