using UnityEngine;

public class spin_moro_fruit : MonoBehaviour {
	Vector3 rot;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Three different frequencies keep the wobble from repeating visibly; amplitude is 5
		// degrees per axis.
		transform.rotation = Quaternion.Euler(Mathf.Sin(Time.realtimeSinceStartup * 3.5f) * 5, Mathf.Sin(Time.realtimeSinceStartup * 2.7f) * 5, Mathf.Sin(Time.realtimeSinceStartup * 4.2f)* 5);
	}
}
