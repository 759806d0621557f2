/*
 * Turns a static obstacle into a physics body on its first trigger contact. Start tags it and puts
 * it on layer 2, Unity's Ignore Raycast layer. The first OnTriggerEnter adds a Rigidbody and
 * knocks it away from the entering object with an upward bias, unless that object is another
 * obstacle. It then destroys the obstacle after 5 s. Once rig is set, later contacts do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObstacleScript : MonoBehaviour {

    Rigidbody rig;
    public float obstacle_mass = 1;

	// Use this for initialization
	void Start () {
		gameObject.tag = "obstacle";
        gameObject.layer = 2;
	}

    private void OnTriggerEnter(Collider other)
    {
        if (rig == null)
        {
            rig = gameObject.AddComponent<Rigidbody>();
            rig.mass = obstacle_mass;
            rig.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            Vector3 obstacleDirection = transform.position - other.transform.position;
			if(!other.CompareTag("obstacle")) {
				// The impulse is the offset plus 2 on y, times 2 and the mass. An offset of (1, 0,
				// 0) with mass 1 gives (2, 4, 0).
				rig.AddForce(new Vector3(obstacleDirection.x, obstacleDirection.y + 2f, obstacleDirection.z) * 2 * (obstacle_mass), ForceMode.Impulse);
			}
		
			Destroy(gameObject, 5);
        }


    }

	void OnCollisionEnter (Collision collision)
	{
		if(collision.gameObject.CompareTag("Player"))
		{
            int randValue = Random.Range(1, 4);
        }
		}
}
