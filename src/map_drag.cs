/*
 * Moves the object along a slow sine path in x and y at a fixed depth of 20.
 */
using UnityEngine;

public class map_drag : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
		Vector3 p;
			
		p.x = Mathf.Sin(Time.realtimeSinceStartup / 5.0f) * 12.0f;
		p.y = Mathf.Cos(Time.realtimeSinceStartup / 7.2f) * 3.0f;
		p.z = 20.0f;
		
		transform.localPosition = p;
	}
	
	
}
