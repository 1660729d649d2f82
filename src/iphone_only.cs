using UnityEngine;

public class iphone_only : MonoBehaviour {

	void Start () {
		// Removes its object as soon as it starts.
		Destroy(gameObject);
	}
	
	void Update () {
	
	}	
}
