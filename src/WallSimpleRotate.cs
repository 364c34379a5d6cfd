/*
 * Rotates its object at a randomized rate, starting after a random delay. SetSpinAngle picks each
 * axis rate within rotationAngle plus or minus angleRandom and flips each axis sign with even
 * odds. It runs again on every enable. Start schedules StartRotation up to delayRange seconds
 * later, and from then on FixedUpdate turns the object by that rate times the step time.
 */
using UnityEngine;

public class WallSimpleRotate: MonoBehaviour
{
	private Vector3 curRotationAngle;

	public Vector3 rotationAngle = Vector3.zero;
	public Vector3 angleRandom = Vector3.zero;
	public bool randomizeDirection = true;
	public float delayRange;
	
	bool rotStarted;
	
	void Start () {	
		Invoke("StartRotation", Random.value * delayRange);
		SetSpinAngle();
	}
	
	void OnEnable(){
		SetSpinAngle();	
	}
	
	void SetSpinAngle (){
		// For example, rotationAngle.y 90 with angleRandom.y 10 gives a Y rate between 80 and 100,
		// which may then be negated.
		curRotationAngle = new Vector3(Random.Range(rotationAngle.x - angleRandom.x, rotationAngle.x +  angleRandom.x),Random.Range(rotationAngle.y - angleRandom.y, rotationAngle.y +  angleRandom.y),Random.Range(rotationAngle.z - angleRandom.z, rotationAngle.z +  angleRandom.z));
		
		float randX = 1;
		float randY = 1;
		float randZ = 1;
		
		if (Random.value < 0.5)
			randX = -1;
		if (Random.value < 0.5)
			randY = -1;
		if (Random.value < 0.5)
			randZ = -1;
	
			curRotationAngle = new Vector3(curRotationAngle.x *randX, curRotationAngle.y *randY, curRotationAngle.z *randZ);
	}
	
	void StartRotation()
	{
		rotStarted = true;
	}
	
	void FixedUpdate ()
	{
		if(rotStarted)
			transform.Rotate (curRotationAngle * Time.deltaTime);
	}
}
