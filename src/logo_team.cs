using UnityEngine;

public class logo_team : MonoBehaviour {

	public float range=10.0f;
	public float speed=1.0f;
	
	float y,ystart,zstart,drop_time,spin_time;
	Vector3 _pos;
	Vector3 _scale;
	
	void Start () {
		_pos = transform.localPosition;
		_scale = transform.localScale;
		
		ystart = _pos.y;
		zstart = _pos.z;
		// drop_time and spin_time fall from 1 to 0; sin(drop_time * 1.57) eases the offset from full
		// range down to zero.
		drop_time=1.0f;
		spin_time=1.0f;
		
		_pos.y = ystart + Mathf.Sin(drop_time * 1.57f) * range;
		transform.localPosition = _pos;
	}
	
	void Update () {
	
		if(drop_time > 0.0f) {
			drop_time-=Time.deltaTime * speed;
		} else {
			drop_time=0.0f;
		}
		
		if(spin_time > 0.0f) {
			// spin_time falls at half the speed, so the spin settles after the drop has finished.
			spin_time-=Time.deltaTime * speed/2.0f;
		} else {
			spin_time=0.0f;
		}
		
		
		_pos.y = ystart + Mathf.Sin(drop_time * 1.57f) * range;
		_pos.z = zstart + Mathf.Sin(drop_time * 1.57f) * range;
		// The spin starts at range * 50 degrees, so changing range changes both the drop and the
		// spin.
		transform.rotation = Quaternion.Euler(0.0f,Mathf.Sin(spin_time * 1.57f) * range * 50.0f,0.0f); 
		transform.localPosition = _pos;
		transform.localScale = _scale;
	}
}
