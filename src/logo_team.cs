using UnityEngine;

public class logo_team : MonoBehaviour {

	public float range=10.0f;
	public float speed=1.0f;
	
	float y,ystart,zstart,t,tt;
	Vector3 _pos;
	Vector3 _scale;
	
	void Start () {
		_pos = transform.localPosition;
		_scale = transform.localScale;
		
		ystart = _pos.y;
		zstart = _pos.z;
		// t and tt fall from 1 to 0; sin(t * 1.57) eases the offset from full range down to zero.
		t=1.0f;
		tt=1.0f;
		
		_pos.y = ystart + Mathf.Sin(t * 1.57f) * range;
		transform.localPosition = _pos;
	}
	
	void Update () {
	
		if(t > 0.0f) {
			t-=Time.deltaTime * speed;
		} else {
			t=0.0f;
		}
		
		if(tt > 0.0f) {
			// tt falls at half the speed, so the spin settles after the drop has finished.
			tt-=Time.deltaTime * speed/2.0f;
		} else {
			tt=0.0f;
		}
		
		
		_pos.y = ystart + Mathf.Sin(t * 1.57f) * range;
		_pos.z = zstart + Mathf.Sin(t * 1.57f) * range;
		// The spin starts at range * 50 degrees, so changing range changes both the drop and the
		// spin.
		transform.rotation = Quaternion.Euler(0.0f,Mathf.Sin(tt * 1.57f) * range * 50.0f,0.0f); 
		transform.localPosition = _pos;
		transform.localScale = _scale;
	}
}
