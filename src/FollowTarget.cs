using UnityEngine;

public class FollowTarget : MonoBehaviour {

	public Transform target;
	public float DistValue;
	public Vector3 offset = new Vector3(0,0,0);

	// Use this for initialization
	void Start () {
		DistValue = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Ramps by 0.25 per frame from zero, reaching the cap of 3 after twelve frames.
		if(DistValue >= 3){
			DistValue = 3;
		}else{
			DistValue = DistValue + 0.25f;
		}
		// Lerp factor is DistValue*deltaTime, so 3 at 60 fps closes about 5% of the gap per frame.
		if(IxlaVel.Gaming.Engine.GameEngine.CurrentLayer != "GameOverScreen")
		transform.position = Vector3.Lerp(transform.position,new Vector3(0,target.position.y+5,transform.position.z),DistValue*Time.deltaTime);
	}
}
