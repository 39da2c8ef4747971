/*
 * Makes a box trail a target, drifting toward random heights within one unit of it while its x
 * stays locked to the target's.
 */
using UnityEngine;


public class BoxesMoveScripts : MonoBehaviour {
	public Transform target;
	public Vector3 TargetPos;
	public float speed;
	// Use this for initialization
	void Start () {
		speed = 0.2f;
		TargetPos = transform.position;

	}
	public void ChangeValue(Transform newTarget){
		target = newTarget;
		TargetPos = new Vector3 (target.position.x,target.position.y+Random.Range(-1.0f,1.0f),target.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		if (target != null) {
			// Within 0.2 units a new random height is picked, so the box keeps wandering.
			if (Vector3.Distance (TargetPos, transform.position) < 0.2f) {
				TargetPos = new Vector3 (target.position.x,target.position.y+Random.Range(-1.0f,1.0f),target.position.z);
			}else{
				// Covers speed*deltaTime of the remaining gap per frame: at 60 fps, 0.2*0.0167 ≈
				// 0.3%.
				transform.position = Vector3.Lerp(transform.position,TargetPos,speed*Time.deltaTime);
			}

			if (transform.position.x != target.position.x) {
				transform.position = new Vector3 (target.position.x,transform.position.y,transform.position.z);
			}
		}
	}
}
