/*
 * Moves this object's local z to -1.5 once the moving part's local z passes 6, and to 1.5 once it
 * passes -6.
 */
using UnityEngine;

using static TweenController;

public class LeftCutterTrigger : MonoBehaviour{

	public Transform movingPart;

    int dir;

    float zPoint;

    bool shifting;

    float movingPartZ;

	void Start(){
        dir = -1;

    }

	void LateUpdate () {
        // At 60 fps or slower, 60 × deltaTime reaches 1, so Lerp lands on zPoint at once.
        transform.localPosition = Vector3.Lerp(transform.localPosition,new Vector3(transform.localPosition.x,transform.localPosition.y,zPoint),60f*Time.deltaTime);
        if (movingPart.localPosition.z > 6f){
            zPoint = -1.5f;
        }
        else if (movingPart.localPosition.z < -6f){
            zPoint =  1.5f;

        }

    }
}
