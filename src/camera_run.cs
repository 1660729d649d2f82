/*
 * Follows the object named player each LateUpdate, placing the camera a set distance behind it on
 * z and easing x, y, pitch and roll toward targets read from the parameters_run component on the
 * runner's parameter prefab. Setting immediate snaps every value for one frame, after which it is
 * cleared. Roll eases four times slower while the runner reports flying time, and handy_time adds
 * a decaying shake.
 */
using UnityEngine;

public class camera_run : MonoBehaviour {

	public float handy_time;

	public float roll;
	public float roll_tgt_spd;

	public float roll_side;

	Transform plr;

	float h_spd;
	float a_spd;
	float a_angle;
	float v_spd;
	float h_angle;
	float h_pos = 0.5f;
	float v_pos = 0.5f;

    public bool immediate;

	runner _game;
	parameters_run parms;

	/// <summary>
	/// GameObject.Find returns null if the player or game object is missing, and the member access
	/// that follows would then throw.
	/// </summary>
	void Start () {
		plr = GameObject.Find("player").transform;
		_game = GameObject.Find("game").GetComponent<runner>();
		parms = _game.prefab_parameters.gameObject.GetComponent<parameters_run>();
	}
	
	void LateUpdate () {
		float px = plr.transform.localPosition.x;
		float py = plr.transform.localPosition.y + parms.cam_y;
		float ang = parms.cam_angle;

		// Inside a tunnel the camera height is capped at 3.
		if (plr.GetComponent<player_run>().inside_tunnel && (py > 3.0f)) {
			py = 3.0f;
		}
		
		// A damping time of zero or less, or immediate, puts the camera directly on the target.
		if (parms.cam_x_damp > 0.0f && !immediate) {
			h_pos = Mathf.SmoothDamp(h_pos, px, ref h_spd, parms.cam_x_damp, 500.0f);
		} else {
			h_pos = px;
		}
		if (parms.cam_y_damp > 0.0f && !immediate) {
			v_pos = Mathf.SmoothDamp(v_pos, py, ref v_spd, parms.cam_y_damp, 500.0f);
		} else  {
			v_pos = py;
		}
		
        if (immediate) {
            a_angle = ang;
        } else {
		    a_angle = Mathf.SmoothDamp(a_angle, ang, ref a_spd, 0.25f, 500.0f);
        }

		Vector3 pos = transform.localPosition;

		pos.x = h_pos;
		pos.y = v_pos;
		pos.z = plr.transform.position.z - parms.cam_distance;

		transform.localPosition = pos; 

        // h_angle only feeds the shake term below.
        h_angle += Time.deltaTime;

        if (immediate) {
            roll = roll_side;
        } else {
            roll = Mathf.SmoothDamp(roll, roll_side, ref roll_tgt_spd, (_game.get_flying_time() <= 0.0f) ? parms.cam_roll_damp : parms.cam_roll_damp * 4.0f, 500.0f);
        }

		// Roll is cam_roll times the eased roll; the shake is scaled by sin(handy_time * 1.57),
		// about 1 at handy_time 1 and 0 at 0.
		transform.rotation = Quaternion.Euler(a_angle, 0, -parms.cam_roll* roll + Mathf.Cos(h_angle * 7.5f * 2.0f) * Mathf.Sin(h_angle * 25.0f) * Mathf.Sin(handy_time * 1.57f));

		// handy_time falls at twice real time, so a value of 1 fades out in about half a second.
		if (handy_time > 0.0f) {
			handy_time -= Time.deltaTime * 2.0f;
		}

        immediate = false;
	}
}
