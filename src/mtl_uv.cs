using UnityEngine;

public class mtl_uv : MonoBehaviour {

	public Vector2 uv_speed;
	private Vector2 uv;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		uv.x += uv_speed.x * Time.deltaTime;
		uv.y += uv_speed.y * Time.deltaTime;
		// Wraps the offset to keep the float small and precise; the sign is kept for negative
		// speeds.
		uv.x %= 100;
		uv.y %= 100;
		GetComponent<Renderer>().material.mainTextureOffset = uv;
	}
}
