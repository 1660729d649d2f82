/*
 * Moves one floating character that drifts across the screen, bobbing and swaying, until the
 * player captures it. When released, it either drops back into the water and resumes drifting, or,
 * if the last downward raycast found a collider named with "safe", it reports a save to game_moro,
 * blinks and destroys itself. spawn sets the speed, edge limit and start position, and Start looks
 * up the "game" object. The slot given by the game is handed back through free_slot when the body
 * leaves the screen or is saved.
 */
using UnityEngine;

public class moro_float : MonoBehaviour {

	public int slot;
	private float speed = 1;
	private float angle = 0;
	private float lmx = 0;

	private bool visible = true;
	private float enter_time = 0;
	private float hide_y = 0;
	private float hide_y_spd = 0;
	private float timer = 0;
	private float _start_y = 0;
	private float dmp_pos_y = 0;
	private float dmp_pos_z = 0;

	private Vector3 _pos;
	private Vector3 _rot;
	private Vector3 fpos_dmp = Vector3.zero;
	private float target_angle = 0;
	private float ang_spd = 0;

	private bool captured = false;
	private float released = 0;
	private game_moro game;

	private float shadow_y = 0;
	private Animator animator;
	private bool onsafe = false;
	public bool saved = false;
	public bool hostage = false;
	private float saved_time = 0;
	private float safe_ground = 0;
	private Transform shadow;
	private Transform water;
	private Transform fruit;

	private float lim_x;

	void Start () {
		game = GameObject.Find("game").GetComponent<game_moro>();
		shadow = transform.Find ("shadow");
		water = transform.Find ("water");
		animator = transform.GetComponent<Animator> ();
	}

	public void fear() {
		// Reverses direction and triples speed, so 1 becomes -3 and target_angle flips to 90,
		// turning the body around.
		speed *= -3f;
		target_angle = speed > 0 ? -90 : 90;
	}

	public void catched() {
		hostage = true;
		animator.Play ("Captured");
	}

	public void release() {
		// The 0.25 s timer lets Update ease the body back down before captured clears. onsafe
		// comes from the previous frame's raycast.
		released = 0.25f;
		animator.Play ("Idle");
		game.gameObject.GetComponent<AudioSource> ().PlayOneShot (game.sound_release);
		if (onsafe) {
			saved_time = 2;
			saved = true;
			captured = false;
			game.add_penguin ();
			fruit = transform.Find ("fruit");
			if (fruit != null) {
				game.add_fruit ();
				// After reparenting to the camera, Update eases the fruit toward (0.25, 0, 1) in
				// camera space.
				fruit.transform.parent = Camera.main.transform;
			}
			game.free_slot (slot);
		} else {
			target_angle = speed > 0 ? -90 : 90;
		}
	}

	public void capture(Vector3 _p) {
		if (saved) {
			return;
		}
		if (!captured) {
			game.gameObject.GetComponent<AudioSource> ().PlayOneShot (game.sound_teleport);
		}
		// Lifts the body 0.25 above the given point. The teleport sound plays only on the first
		// capture call, not on repeated ones.
		_p.y += 0.25f;
		captured = true;
		released = 0;
		transform.localPosition = _p;
		if (animator != null) {
			animator.Play ("Captured");
		}
		target_angle = 0;
	}

	public void spawn(float _spd) {
		// Projects the screen's top-right corner at this object's depth into world space, and its
		// absolute x becomes the edge limit.
		Vector3 screen_lim = new Vector3 (Screen.width, Screen.height, transform.localPosition.z-Camera.main.transform.localPosition.z);
		Vector3 corner = Camera.main.ScreenToWorldPoint (screen_lim);
		lim_x = Mathf.Abs (corner.x);
		speed = _spd;
		// Starts at the edge opposite to travel: with lim_x 8, a speed of 2 starts at x = -8,
		// while a speed of -2 starts at 8.
		_pos.x = -lim_x * Mathf.Abs(speed)/speed;
		_rot = transform.rotation.eulerAngles;
		target_angle = speed > 0 ? -90 : 90;
		_pos.y = transform.localPosition.y;
		_start_y = _pos.y;
		_pos.z = transform.localPosition.z;
		visible = true;
		timer = 4f + Random.value*5f;
		hide_y = 0;
		transform.localPosition = _pos;
		saved = false;
	}

	void Update () {
		// A hostage is pinned at y 0.25 with its water pushed out of view, skipping everything
		// else. Nothing in this class clears hostage.
		if (hostage) {
			_pos.y = 0.25f;
			Vector3 pos = transform.localPosition;
			pos.y = Mathf.SmoothDamp (pos.y, _pos.y, ref dmp_pos_y, 0.125f, 500f);
			transform.localPosition = pos;
			water.transform.localPosition = new Vector3 (0, -5f-transform.localPosition.y, 0f);
			return;
		}

		if (!saved) {
			Vector3 origin = transform.position;
			origin.y = 20f;
			Ray r = new Ray (origin, new Vector3 (0f, -1f, 0f));
			shadow_y = 0.01f;

			// Casts straight down from y 20 on every layer and takes the first hit whose collider
			// name contains "safe". RaycastAll returns hits in no set order.
			RaycastHit[] hits = Physics.RaycastAll(r,500f,-1);
			onsafe = false;
			foreach (RaycastHit hit in hits) {
				if (hit.collider.name.Contains ("safe")) {
					shadow_y = hit.point.y + 0.25f;
					onsafe = true;
					safe_ground = hit.point.y + 0.15f;
					break;
				}
			}

			// Shadow height: on safe ground it sits 0.25 above the hit, when captured it sits at
			// 0.1, and otherwise it is hidden at -5.15. Its z is staggered 0.05 per slot.
			shadow.transform.localPosition = new Vector3(0f,onsafe?(shadow_y-transform.localPosition.y):(captured?(0.1f-transform.localPosition.y):-5.15f),(onsafe?-0.25f:0f)+0.05f*slot);

			if (!captured) {
				if (timer > 0) {
					timer -= Time.deltaTime;
					if (timer <= 0) {
						visible ^= true;
						if (!visible) {
							timer = 1 + Random.value * 1f;
						} else {
							timer = 5f + Random.value * 5f;
						}
					}
				}
				if (speed > 0) {
					// Despawns a quarter of the limit past the far edge, so with lim_x 8 that is
					// beyond x = 10.
					if (_pos.x > lim_x*1.25f) {
						game.free_slot(slot);
						Destroy(gameObject);
					}
				} else if (speed < 0) {
					if (_pos.x < -lim_x*1.25f) {
						game.free_slot(slot);
						Destroy(gameObject);
					}
				}

				if (enter_time > 0) {
					enter_time -= Time.deltaTime;
				}
				enter_time = Mathf.Clamp (enter_time, 0, 1);
				angle += Time.deltaTime;
				// Drift runs only in game state 0 and is scaled by the game's speed, while the bob
				// continues regardless.
				if (game.get_state () == 0) {
					_pos.x += Time.deltaTime * speed *game.get_speed();
				}
				_pos.y = Mathf.Sin (angle * 1.5f) * 0.025f + _start_y;
			}
			_rot.y = Mathf.SmoothDampAngle(_rot.y,target_angle,ref ang_spd, 0.125f,500f);
			transform.rotation = Quaternion.Euler (_rot.x + 0.5f * Mathf.Cos (angle * 2.5f), _rot.y + 3f * Mathf.Cos (angle * 1.17f), _rot.z + 0.5f * Mathf.Sin (angle * 2.75f));
			if (!captured) {
				transform.localPosition = new Vector3 (_pos.x, _pos.y, _pos.z);
			} else {
				// After release, y and z ease back over 0.25 s while x stays where the body was
				// dragged. Drifting then resumes from that x, with a splash.
				if (released > 0) {
					released -= Time.deltaTime;
					Vector3 pos = transform.localPosition;
					pos.y = Mathf.SmoothDamp (pos.y, _pos.y, ref dmp_pos_y, 0.125f, 500f);
					pos.z = Mathf.SmoothDamp (pos.z, _pos.z, ref dmp_pos_z, 0.125f, 500f);
					transform.localPosition = pos;
					if (released <= 0) {
						_pos.x = pos.x;
						captured = false;
						game.splash (_pos);
					}
				}
			}

			if (!captured) {
				water.transform.localPosition = new Vector3 (0, -0.1f - transform.localPosition.y, 0f);
			} else {
				water.transform.localPosition = new Vector3 (0, -5f - transform.localPosition.y, 0f);
			}
		} else {
			if (released > 0) {
				released -= Time.deltaTime;
				if (released <= 0) {
					game.gameObject.GetComponent<AudioSource> ().PlayOneShot (game.sound_saved);
				}
			}
			if (fruit != null) {
				Vector3 ft = fruit.transform.localPosition;
				ft.x = Mathf.SmoothDamp (ft.x, 0.25f, ref fpos_dmp.x, 0.0625f, 500f);
				ft.y = Mathf.SmoothDamp (ft.y, 0f, ref fpos_dmp.y, 0.0625f, 500f);
				ft.z = Mathf.SmoothDamp (ft.z, 1f, ref fpos_dmp.z, 0.0625f, 500f);
				fruit.transform.localPosition = ft;
			}
			if (saved_time > 0) {
				saved_time -= Time.deltaTime;
				// The fruit is removed 0.25 s into the 2 s save sequence.
				if ((fruit != null) && (saved_time < 1.75f)) {
					Destroy (fruit.gameObject);
					fruit = null;
				}
				if (saved_time < 1) {
					// steps counts the remaining 60ths of a second. Bit 0x10 flips every 16 steps,
					// so in the last second the body toggles between hidden and shown about every
					// 0.27 s.
					int steps = Mathf.FloorToInt (saved_time * 60);
					if ((steps & 0x10) == 0) {
						transform.localScale = new Vector3 (0f, 0f, 0f);
					} else {
						transform.localScale = new Vector3 (1f, 1f, 1f);
					}
				}
				if (saved_time <= 0) {
					Destroy (gameObject);
					return;
				}
			}
			// Settles onto the ground height from the last raycast, at z 0.
			_pos.y = safe_ground;
			_pos.z = 0;
			Vector3 pos = transform.localPosition;
			pos.y = Mathf.SmoothDamp (pos.y, _pos.y, ref dmp_pos_y, 0.125f, 500f);
			pos.z = Mathf.SmoothDamp (pos.z, _pos.z, ref dmp_pos_z, 0.125f, 500f);
			transform.localPosition = pos;
			shadow.transform.localPosition = new Vector3(0f,safe_ground-pos.y+0.02f,-0.125f+0.05f*slot);
		}
	}
}
