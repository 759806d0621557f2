using System.Collections;

using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using static TweenController;

public class SlowMotion : MonoBehaviour{

	
	public float timeScale = 1f;
	public float speed  = 0.01f;
	public float duration = 1f;

	private bool slowedDown;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter(Collider other)
	{
		// slowedDown is never reset, so each trigger slows time only once.
		if (other.tag=="Player" && slowedDown==false )
		{
		   slowedDown = true;
			StartCoroutine (ChangeTimeScale());
		}
	}

	IEnumerator ChangeTimeScale()
	{
		while (Time.timeScale >timeScale)
		{
			// Lowers timeScale by a fixed step each frame, so the ramp's length depends on frame
			// rate; it may undershoot the target by up to one step.
			Time.timeScale -= speed;
			yield return null;
		}
		// WaitForSeconds uses scaled time, so at a low timeScale the real wait is longer than
		// duration.
		yield return new WaitForSeconds(duration);
		Time.timeScale = 1f;
	}
}
