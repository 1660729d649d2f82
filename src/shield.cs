using UnityEngine;

public class shield : MonoBehaviour {
	Vector3 angles;
	public Vector3 angular_speed = new Vector3(1, 1, 1);
	
	// Use this for initialization
	void Start () {
		angles = new Vector3(0, 0, 0);
	}
	
	// Update is called once per frame
	void Update () {
		// Speed 1 gives 4 * 50 = 200 degrees per second on each axis.
		angles.x += angular_speed.x * 4 * Time.deltaTime * 50;
		angles.y += angular_speed.y * 4 * Time.deltaTime * 50;
		angles.z += angular_speed.z * 4 * Time.deltaTime * 50;
		transform.rotation = Quaternion.Euler(angles.x, angles.y, angles.z);
	}
}
