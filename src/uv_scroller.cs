using UnityEngine;

public class uv_scroller : MonoBehaviour {
	Vector2 uv;
	public Vector2 uv_spd;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Offset grows without bound; the texture's wrap mode decides how it repeats.
		uv += uv_spd * Time.deltaTime;
		GetComponent<Renderer>().material.mainTextureOffset = uv;
	}
}
