/*
 * Steers an opponent sideways in local x. Each LateUpdate it moves away from any listed race car
 * between 0.2 and 4 units off, and on the main waypoint path it adds a side offset that grows as
 * the player closes in. Update stores the straight-line distance to the player in pathDiff for
 * LateUpdate to read later in the frame.
 */
using System;



using UnityEngine;

using static TweenController;

public class OppXmovementScript : MonoBehaviour{

	public TweenCar playerCar;

	public OppCar oppCar;

	float pathDiff;

	float xPos;

	float xDriftEffect;

	float xOppAvoidance;

	float initXpos;

	int dir;

	int initialDir;

	float count;

	float minX;

	public bool allowPrints;

	Vector3 toPoint;

	Vector3 initLocalPos;

	void Start(){
		initialDir = transform.localPosition.x >0 ? 1 : -1;
		dir = initialDir;
		count = 0;
		initXpos		= 	transform.localPosition.x;
		xPos 			= 	initXpos;
		xDriftEffect 	= 	0;
		minX 			= 	0;
		initLocalPos	=	transform.localPosition;
		toPoint 		= initLocalPos;

	}

	void Update(){
		if(playerCar.pathPercentage>0.005f){
			setXpos();
		}
	}

	void setXpos(){
		pathDiff = Vector3.Distance(oppCar.carBody.carMainParent.transform.position, playerCar.carBody.carMainParent.transform.position) ;
		pathDiff = pathDiff>0 ? pathDiff : pathDiff * -1;
	}

	void OnDrawGizmos1(){
		if(playerCar.pathPercentage>0.005f){
			for(int i=0 ;i<RankingManager.instance.raceCars.Count-1;i++){

				if(allowPrints)
					print(transform.parent.name+" distance from "+RankingManager.instance.raceCars[i].raceCar.car.name+" is :"+Vector3.Distance(RankingManager.instance.raceCars[i].raceCar.carBody.carMainParent.transform.position, transform.position));
				
				if(Vector3.Distance(RankingManager.instance.raceCars[i].raceCar.carBody.carMainParent.transform.position, transform.position) < 4f && Vector3.Distance(RankingManager.instance.raceCars[i].raceCar.carBody.carMainParent.transform.position, transform.position) >0.2f){

					Vector3 localTarg = transform.position - RankingManager.instance.raceCars[i].raceCar.carBody.carMainParent.transform.position;
					if(allowPrints)
						print ("Opp Side of "+RankingManager.instance.raceCars[i].raceCar.carBody.name+" : "+ AngleDir(oppCar.lookTargetTransform.position - oppCar.car.transform.position, localTarg ,Vector3.up ));

					if(allowPrints)
						Debug.DrawRay(transform.position,localTarg,Color.red);
					if(allowPrints)
						Gizmos.DrawSphere(transform.position + localTarg * 5f, 1f);
				}

			}
		}
	}

	void LateUpdate(){

		if(oppCar.carPos.trackFinished){
			return;
		}

		if(playerCar.pathPercentage>0.015f){
			// Count - 1 leaves out the last entry, which RankingManager fills with the player car;
			// each pass overwrites toPoint, so later cars in the list decide the result.
			for(int i=0 ;i<RankingManager.instance.raceCars.Count-1;i++){
				
				float disTargCar = Vector3.Distance(RankingManager.instance.raceCars[i].raceCar.carBody.carMainParent.transform.position,transform.position);
				float activationDis = 4f;

				if(disTargCar<activationDis && disTargCar >0.2f){

					Vector3 localTarg = transform.position - RankingManager.instance.raceCars[i].raceCar.carBody.carMainParent.transform.position;

					float dir = AngleDir(oppCar.lookTargetTransform.position - oppCar.car.transform.position, localTarg,Vector3.up );

					// The push is 4 divided by the distance along this object's right, signed by
					// AngleDir to point away from the nearby car: 2 units off gives 2, 1 unit off
					// gives 4.
					toPoint = transform.InverseTransformPoint(transform.position+ transform.right * ( dir * (activationDis/disTargCar)));
					if(allowPrints)
						Debug.DrawLine(transform.position,transform.TransformPoint(toPoint),Color.red);

				}
				else{
						// With int arguments Random.Range(0, 1) returns 0, so x eases back toward
						// 0.
						toPoint = Vector3.Lerp (toPoint,new Vector3(UnityEngine.Random.Range(0,1) * initialDir,initLocalPos.y,initLocalPos.z),2f * Time.deltaTime);
					
				}


			}

			if(oppCar.finalPath == TweenController.instance.waypoints){
				if(pathDiff<15f){
					// Closer than 15 units the offset is 5 - pathDiff / 3: 6 units gives 3, and
					// under 3 units it passes 4 and is clamped.
					minX = 5f-pathDiff/3f;
				}
				else{
					// minX was stored already signed, so multiplying by initialDir makes it
					// positive again before it eases toward 0.
					minX = Mathf.Lerp(minX*initialDir,0,Time.deltaTime);
				}
				// The size of the offset is eased and clamped, and initialDir then sets its side.
				minX = Mathf.Clamp(minX,0,4)*initialDir;
			}
			// Only the 0.3 term is scaled by deltaTime, so each frame covers about a quarter of
			// the gap: minX 4 at 0.02 s gives 0.256.
			transform.localPosition = Vector3.LerpUnclamped(transform.localPosition,new Vector3(toPoint.x+minX,transform.localPosition.y,initLocalPos.z),(0.25f+(0.3f*(minX/4f))*Time.deltaTime));

		}

	}

	/// <summary>
	/// In Unity's axes a positive cross product dotted with up means dir_ lies right of forward_;
	/// within ±0.05 it counts as straight ahead and gives 0.
	/// </summary>
	float AngleDir(Vector3 forward_,Vector3 dir_,Vector3 up){
		float perp = Vector3.Dot(Vector3.Cross(forward_, dir_),up);

		if(perp > 0.05f){
			return 1;
		}
		if(perp < -0.05f){
			return -1;
		}
		return 0;
	}

}
