using UnityEngine;

/// <summary>
/// The orca under the floes: after each spawn it waits a short random time, rises near the
/// surface, jumps once (get_jump_time runs from 1 down to 0 while it is in the air) and sinks
/// until its next spawn.
/// </summary>
public class minorca_float : MonoBehaviour {

	private float wait_time;
	private float rise_time;
	private float jump_time;

	private Vector3 _pos;
	private float dmp_pos_y;

	private game_billo game;

	void Start () {
		game = GameObject.Find("game").GetComponent<game_billo>();
		_pos = transform.localPosition;
	}

	public float get_jump_time() {
		// Only a jump during play kills; after a death the rest of the arc is harmless.
		if (game.get_state() != 0) {
			return 0;
		}
		return jump_time;
	}

	// game_billo has already placed it ahead of the camera, 10 below the water.
	public void spawn() {
		_pos = transform.localPosition;
		wait_time = 0.5f + Random.value * 1.5f;
		rise_time = 0;
		jump_time = 0;
		dmp_pos_y = 0;
	}

	void Update () {
		// Frozen in pause and on the other screens, and while play is inactive; after a death it
		// finishes its arc.
		if (game.get_state() != 0 && game.get_state() != 1) {
			return;
		}
		if (game.get_state() == 0 && game.get_inactive_time() > 0) {
			return;
		}

		if (wait_time > 0) {
			// The wait shortens as the game speeds up.
			wait_time -= Time.deltaTime * game.get_speed();
			if (wait_time <= 0) {
				rise_time = 1.0f;
			}
		} else if (rise_time > 0) {
			rise_time -= Time.deltaTime;
			_pos.y = Mathf.SmoothDamp(_pos.y, -0.25f, ref dmp_pos_y, 0.25f, 500f);
			if (rise_time <= 0) {
				jump_time = 1.0f;

				Transform ts = (Transform)Instantiate(game.prefab_splash, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1));
				ts.transform.localPosition = new Vector3(transform.position.x, 0, transform.position.z);
				ts.transform.rotation = game.prefab_splash.rotation;
				game.gameObject.GetComponent<AudioSource>().PlayOneShot(game.snd_splash);
			}
		} else if (jump_time > 0) {
			jump_time -= Time.deltaTime;
			if (jump_time <= 0) {
				jump_time = 0;
				dmp_pos_y = 0;
			}
			// The arc leaves the water at -0.25, peaks at 1.0 when jump_time is 0.5 and dives back.
			_pos.y = Mathf.Sin(jump_time * 3.14f) * 1.25f - 0.25f;
		} else {
			_pos.y = Mathf.SmoothDamp(_pos.y, -10.0f, ref dmp_pos_y, 1.0f, 500f);
		}

		_pos.x = transform.localPosition.x;
		_pos.z = transform.localPosition.z;
		transform.localPosition = _pos;
		// Nose up as it leaves the water, nose down as it dives.
		float pitch = (jump_time > 0) ? (0.5f - jump_time) * 90.0f : 0;
		transform.rotation = Quaternion.Euler(pitch, 0, 0);
	}
}
