using UnityEngine;

public class iphone_only : MonoBehaviour {

	void Start () {
		// Removes its object as soon as it starts, except on an iPhone.
		if (Application.platform != RuntimePlatform.IPhonePlayer)
			Destroy(gameObject);
	}
	
	void Update () {
	
	}	
}
