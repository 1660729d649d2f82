using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class btn_jump : MonoBehaviour {

    public float offset;

    Vector3 _start;

    public float range = 20;

    // Use this for initialization
    void Start () {
        _start = transform.localPosition;
    }
	
	// Update is called once per frame
	void Update () {
        Vector3 pos = _start;
        // Abs keeps the lift between 0 and range, never below start; real time ignores timeScale.
        pos.y += Mathf.Abs( Mathf.Sin(Time.realtimeSinceStartup * 5 + offset) )* range;
        transform.localPosition = pos;
	}
}
