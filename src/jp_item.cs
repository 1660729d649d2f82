/*
 * Wobbles the rotation: each frame every axis angle is nudged by a slow sine of real time times
 * angular_speed, applied only when angular_speed is nonzero.
 */
using UnityEngine;

public class jp_item : MonoBehaviour {
	
	public int type=0;

	public Vector3 angular_speed = new Vector3(0.0f,0.0f,0.0f);
	private Vector3 r;

	void Start () {
		r = transform.rotation.eulerAngles;
	}
	
	void Update () {	
		r.x+= Mathf.Sin(Time.realtimeSinceStartup / 5.0f) * angular_speed.x;
		r.y+= Mathf.Sin(Time.realtimeSinceStartup / 7.3f) * angular_speed.y;
		r.z+= Mathf.Sin(Time.realtimeSinceStartup / 9.2f) * angular_speed.z;
		
		if(angular_speed.magnitude>0) {
			transform.rotation = Quaternion.Euler(r.x, r.y, r.z); 
		}
	}
}
