using UnityEngine;

public class btn_squash : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The width swings between -1 and 1 about every 1.26 s (2π/5), and negative values mirror
		// it. It uses real time, so it keeps moving when timeScale is 0.
		transform.localScale =	new Vector3( Mathf.Sin( Time.realtimeSinceStartup * 5 ) , 1f, 1f ); 
	
	}
}
