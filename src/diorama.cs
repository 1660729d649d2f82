/*
 * Bobs an object up and down around a start point shifted by offset on x and sways its yaw by up
 * to 30 degrees, each instance phase-shifted by a random time offset.
 */
using UnityEngine;

public class diorama : MonoBehaviour {

	public float offset;

	Vector3 _start;

	float off_t;

	void Start () {
		_start = transform.localPosition;
		off_t = Random.value * 1000;
	}

	/// <summary>
	/// Moves the anchor; the motion continues around the new point.
	/// </summary>
	public void set_start(Vector3 p) {
		_start = p;
	}

	void Update () {
		float t = Time.realtimeSinceStartup + off_t;
		transform.localPosition = new Vector3(_start.x + offset, _start.y + Mathf.Sin(t / 2.5f) * Mathf.Cos(t / 1.7f) * 0.05f, _start.z);
		transform.rotation = Quaternion.Euler(0, Mathf.Sin(t / 5.5f) * Mathf.Cos(t / 3.7f) * 30, 0);
	}
}
