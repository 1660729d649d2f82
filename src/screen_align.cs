using UnityEngine;

public class screen_align : MonoBehaviour {
	Vector3 scale;
	Vector3 pos;
	Vector3 wpos;
	
	// Use this for initialization
	void Start () {
		scale = transform.localScale;
		pos = transform.localPosition;
		
		// Local position is read as -1..1 per axis and mapped to 0..1, then to pixels; e.g. x = 0
		// lands at half the screen width.
		Vector3 v = pos;
		v.x *= 0.5f;
		v.x += 0.5f;
		v.y *= 0.5f;
		v.y += 0.5f;
		
		v.x *= Screen.width;
		v.y *= Screen.height;
		
		wpos = Camera.main.ScreenToWorldPoint(v);
		
		transform.position = wpos;
	} // Start
	
	// Update is called once per frame
	void Update () {

	} // Update
} // screen_align
