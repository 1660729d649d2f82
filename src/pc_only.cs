using UnityEngine;

/// <summary>
/// Removes its object as soon as it starts, on every platform.
/// </summary>
public class pc_only : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Destroy(gameObject);	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
