/*
 * While the Animation plays, and on the frame it stops, LateUpdate adds the position taken in
 * Awake to the animated local position.
 */
using UnityEngine;

[RequireComponent (typeof (Animation))]

public class LocalAnimation : MonoBehaviour {

	private Vector3 localPos;
	private bool wasPlaying;
	
	void Awake () {
		localPos = transform.position;
		wasPlaying = false;
	}

	void LateUpdate () {
		if (!GetComponent<Animation>().isPlaying && !wasPlaying) {
			return;
		}
		transform.localPosition += localPos;
		wasPlaying = GetComponent<Animation>().isPlaying;
	}
}
