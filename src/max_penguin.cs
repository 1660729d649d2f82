/*
 * Drives one pop-up character for game_max: it rises while out_time is positive, then sinks and
 * frees its slot once out_time passes -0.25. A fruit, the object named minorca and the main
 * character share this logic; for the main character, freeze calls game.die. A frozen fruit or
 * minorca stays up until break_time runs out, then its ice breaks. A fruit then spins toward the
 * camera and is counted by add_fruit, while minorca counts a hit and drops. Every update pauses
 * while the game's state is nonzero.
 */
using UnityEngine;

public class max_penguin : MonoBehaviour {


	public bool fruit=false;
	bool is_minorca=false;
	
	public int slot; //greater than -1 if it's in use
								
	float collect_time; // > 0 if it's being collected
	float out_time;
	float activate_time;
	float freeze_time; 
	float break_time; //> 0 if it's freezed but can be broken at the breaktime
	
	
	Vector3 _pos;
	/// <summary>
	/// Per-axis SmoothDamp velocities, kept between frames.
	/// </summary>
	Vector3 _pos_dmp;
	
	bool freezed;
	
	game_max game;
	
	
	// Use this for initialization
	void Start () {
		game = GameObject.Find("game").GetComponent<game_max>();
		
	
		_pos = transform.localPosition;
		
		if(this.name == "minorca") {
			is_minorca=true;
		}
		
		AudioSource audio_source = GetComponent<AudioSource>();
		if(audio_source == null) {
			audio_source = gameObject.AddComponent<AudioSource>();
		}
		
		audio_source.spatialBlend = 0;
	}	
	
	public bool get_freezed() {
		return freezed;
	}
	
	public void freeze () {
		freezed = true;
		// Gives a quarter second of jitter; after half a second a frozen fruit or minorca breaks
		// free.
		freeze_time = 0.25f;
		break_time = 0.5f;
		Animator animator = GetComponent<Animator>();
		if(animator != null) {
			animator.Play("Freezed");
		}
		game.gameObject.GetComponent<AudioSource>().PlayOneShot(game.sound_freeze);
		
		if((fruit == false) && (is_minorca==false)) {
			game.die();
		}
		//this is the main penguin !! kill
	}
	
	public bool get_active() {
		// An example: exit(1.0) makes it active 0.25 s later, and it stays active until out_time
		// falls to 0.25.
		if((out_time > 0.25f) && (activate_time <= 0.0f)) {
			return true;
		}
		return false;
	}
	
	//reset to be reused
	public void reset() {
		out_time=0.0f;
		freeze_time=0.0f;
		freezed=false;
		
		break_time = 0.0f;
		collect_time = 0.0f;
		activate_time=0.0f;
	}
	
	public float get_out_time() {
		return out_time;
	}
	
	/// <summary>
	/// Restarts the character: it replays Idle from the start, sets how long it stays out, and
	/// removes any ice child.
	/// </summary>
	public void exit (float _t) {
		Animator animator = GetComponent<Animator>();
		if(animator != null) {
			animator.Play("Idle",-1,0.0f);
		}		
		out_time = _t;
		activate_time = 0.25f;
		freezed = false;
		
		Transform _ice = transform.Find("ice");
		if(_ice != null) {
			Destroy(_ice.gameObject);
		}		
	}	
	
	// Update is called once per frame
	void Update () {
		
		Vector3 p = transform.localPosition;
		
		if(game.get_state() != 0) {
			return;
		}
		
		//is being collected
		if(collect_time > 0.0f) {			
			collect_time -= Time.deltaTime;
			
			Vector3 r = transform.rotation.eulerAngles;
			r.y += Time.deltaTime * 135.0f;
			transform.rotation = Quaternion.Euler(r.x, r.y, r.z); 			
			
			// The collected fruit, now under the camera, is damped toward local
			// (0.125,0.125,0.125) while spinning 135 degrees per second, and is counted after 0.25
			// s.
			p.x = Mathf.SmoothDamp(p.x,0.125f, ref _pos_dmp.x, 0.125f,500.0f);
			p.y = Mathf.SmoothDamp(p.y,0.125f, ref _pos_dmp.y, 0.125f,500.0f);
			p.z = Mathf.SmoothDamp(p.z,0.125f, ref _pos_dmp.z, 0.125f,500.0f);			
			
			if(collect_time <= 0.0f) {
				game.add_fruit();
				game.kill_fruit(transform);
				return;
			}
		}
		
		// A frozen fruit or minorca keeps its out_time so it stays up, but the main character's
		// out_time keeps running.
		if(freezed && ((fruit == true) || (is_minorca==true))) {
			//freezed, this one hit the ice block, keep it in place;
		} else {
			out_time -= Time.deltaTime;
		}
		
		if(out_time > 0.0f) {
			p.y = Mathf.SmoothDamp(p.y,fruit ? -0.125f : -0.25f,ref _pos_dmp.y, 0.125f,500.0f);
		} else {
			// The slot is freed a quarter second after out_time ends; setting slot to -1 stops
			// this branch from running again.
			if((out_time <= -0.25f) && (slot != -1)) {			
				
				game.free_slot(slot);
				slot=-1;
				
				if(fruit==true) {
					//kill fruit
					game.kill_fruit(transform);
					return;
				}							
			}
			// The hidden height is -1.25, and minorca sinks with a slower 0.5 s smoothing.
			p.y = Mathf.SmoothDamp(p.y,-1.25f,ref _pos_dmp.y,is_minorca ? 0.5f : 0.125f,500.0f);
		}
		
		
		// When break_time reaches zero a fruit is collected or minorca is freed; the main
		// character gets no break.
		if(break_time > 0.0f) {
			break_time -= Time.deltaTime;
			
			if(break_time <= 0.0f) {

				if(fruit == true) {
					//collect
					
					Transform icebreak = Transform.Instantiate(game.prefab_icebreak,new Vector3(0.0f,0.0f,0.0f),new Quaternion(0.0f,0.0f,0.0f,1.0f));
					// p changes too, so the character moves to the effect's spot when the position
					// is written back below.
					p.z-= 0.125f;
					p.y = 0.125f;
					icebreak.transform.localPosition = p;
					icebreak.transform.rotation = game.prefab_icebreak.rotation;
					
					game.gameObject.GetComponent<AudioSource>().PlayOneShot(game.sound_icebreak);


					Transform _ice = transform.Find("ice");
					if(_ice != null) {
						Destroy(_ice.gameObject);
					}					
					
					// Camera parenting makes the collect damping work in camera-local coordinates.
					transform.parent = game.camera.transform;
					collect_time = 0.25f;			
					
					game.free_slot(slot);
					slot=-1;
					
					game.gameObject.GetComponent<AudioSource>().PlayOneShot(game.sound_fruit_collect);
				} else if(is_minorca == true) {
					Transform icebreak = Transform.Instantiate(game.prefab_icebreak,new Vector3(0.0f,0.0f,0.0f),new Quaternion(0.0f,0.0f,0.0f,1.0f));
					p.z-= 0.125f;
					p.y = 0.125f;
					icebreak.transform.localPosition = p;
					icebreak.transform.rotation = game.prefab_icebreak.rotation;
					
					game.gameObject.GetComponent<AudioSource>().PlayOneShot(game.sound_icebreak);

					
					Transform _ice = transform.Find("ice");
					if(_ice != null) {
						Destroy(_ice.gameObject);
					}
					
					freezed = false;
					
					game.add_hit();
					
					Animator animator = GetComponent<Animator>();
					if(animator != null) {
						animator.Play("Hit");
					}
					
					// With out_time at 0, minorca starts to sink, and its slot frees 0.25 s later.
					out_time = 0.0f;
				}
			}
		}

		
		
		if(freeze_time > 0.0f) {
			freeze_time -= Time.deltaTime;
			// Adds a random offset of up to ±0.0125 per axis each frame while freeze_time lasts.
			p.x += (-1.0f + Random.value * 2.0f) * 0.0125f;
			p.y += (-1.0f + Random.value * 2.0f) * 0.0125f;
			p.z += (-1.0f + Random.value * 2.0f) * 0.0125f;
		}
		
		
		transform.localPosition = p;
		
		// The activation delay stops counting while the character is frozen.
		if(!freezed) {
			if(activate_time > 0.0f) {
				activate_time -= Time.deltaTime;
			}
		}
	}
	
	void LateUpdate() {
	}
}
