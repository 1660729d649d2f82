/*
 * Places an object at a position derived from a world point's screen projection and, once active,
 * fades its material colour from transparent to opaque black.
 */
using UnityEngine;

public class death_cue : MonoBehaviour {
	public Camera camera;

	float fade_in;

	public void reset(Vector3 _wp, bool start = false) {
		Vector3 screenPoint = camera.WorldToScreenPoint(_wp);
		// Screen y is negated before unprojecting, and the result is moved into the camera's local
		// frame at a fixed depth of 0.012.
		Vector3 screenPointUnProject = camera.ScreenPointToRay(new Vector3(screenPoint.x, -screenPoint.y, camera.nearClipPlane)).origin;

		screenPointUnProject.z = 0;
		screenPointUnProject -= camera.transform.localPosition;
		screenPointUnProject.z = 0.012f;

		transform.localPosition = screenPointUnProject;
		
		fade_in = 0;
		// start decides whether the fade begins; Start calls reset at the origin with the fade
		// inactive.
		active = start;
	}
	
	// Use this for initialization
	void Start () {
		reset(new Vector3(0, 0, 0));
	}
	
	// Update is called once per frame
	void Update () {
		if (active) {
			GetComponent<Renderer>().material.color = new Color(0, 0, 0, fade_in);
	
			if (fade_in< 1) {
				// fade_in rises with elapsed time and is clamped at 1, so the fade takes about one
				// second.
				fade_in += Time.deltaTime;
				if (fade_in >= 1) {
					fade_in = 1;
				}
			}
		}
	}

	bool active;
}
