/*
 * Runs a whack-a-mole style minigame as a state machine driven from Update: instructions (10),
 * play (0), dead (1), pause (2), waiting on the retry screen (3), fading out to restart (4) and
 * fading out to quit (5). During play, timed ticks pop penguins, a fruit or the minorca out of
 * free slots, while holding Space or the pointer charges a power beam that freezes any active
 * target under it. The per-slot busy flags in slots_state are set here on spawn and cleared
 * through free_slot; scores and UI buttons come back in through the other public methods.
 */
using UnityEngine;
using UnityEngine.UI;


public class game_max : MonoBehaviour 
{	
	// ****	

	public Transform camera;

	/// <summary>
	/// Fruit prefabs are picked at random for fruit spawns; prefab_ice is parented onto each frozen
	/// target.
	/// </summary>
	public Transform[] prefab_fruits;
	public Transform prefab_ice;



	
	// ****

	input input_class;

	Transform player;
	Transform minorca;
	game_data _gamedata;
	Transform circle;
	/// <summary>
	/// Beam strength from 0 to 1, eased with SmoothDamp; it also sets the beam's scale and sound
	/// volume, and freezing only works at 0.25 or above.
	/// </summary>
	float power_on;
	/// <summary>
	/// SmoothDamp velocity shared by play and death easing, so the beam keeps its momentum across
	/// the switch.
	/// </summary>
	float pw_dmp;

	/// <summary>
	/// Seconds the beam input has been held, reset to 0 on release.
	/// </summary>
	float click_time;

	Transform power_object;

	Transform pause;
	
	public Transform prefab_splash;
	public AudioClip sound_freeze;
	public AudioClip sound_splash;
	public AudioClip sound_icebreak;
	public AudioClip sound_fruit_collect;
	public AudioClip sound_fruit_add;
	public AudioClip sound_score;
	public AudioClip sound_death;
	public AudioClip sound_click;
	public AudioClip sound_select;
	public Transform prefab_icebreak;

	public AudioClip music;

	/// <summary>
	/// Starts at 10 so the instructions show first.
	/// </summary>
	int state = 10;
	float power = 1;
	float inactive_time = 0.25f;
	
	/// <summary>
	/// Countdown to the next spawn tick, drained faster as get_speed rises.
	/// </summary>
	float wait_time = 1.5f;
	int hits;
	
	/// <summary>
	/// Spawn ticks left before the minorca may appear; wait_fruit does the same for fruit.
	/// </summary>
	int wait_minorca = 3;
	int wait_fruit = 2;
	
	float speed_max = 4.0f;
	float speed_max_time = 240.0f;
	float speed = 1.0f;

	/// <summary>
	/// Up to 8 children named "penguin", found in Start.
	/// </summary>
	Transform[] slots;
	/// <summary>
	/// Ring of the last 16 spawned fruits; current_fruit counts spawns and is taken modulo 16 for
	/// the index.
	/// </summary>
	Transform[] fruits;
	int current_fruit = 0;
	/// <summary>
	/// Per-slot flag: 0 free, 1 occupied.
	/// </summary>
	int[] slots_state;
	
	Transform hud;
	float time;
	float wait_dead;

	
	/// <summary>
	/// Rises linearly from 1 to speed_max over speed_max_time seconds of play and then holds; at
	/// 120 s it gives 1 + (3/240)*120 = 2.5.
	/// </summary>
	public float get_speed()
	{
		float time = this.time;
		if(time > speed_max_time) time = speed_max_time;
		return 1.0f + ((speed_max - 1.0f)/speed_max_time) * time;
	}

	public int get_state()
	{
		return state;
	}
	
	
		
	/// <summary>
	/// Saves progress, plays the death animation and gives the dead state 2 seconds before the
	/// retry screen.
	/// </summary>
	public void die()
	{
		_gamedata.save_player_stuff();
		wait_dead = 2.0f;
		player.GetComponent<Animator>().Play("Die");
		state = 1;
		gameObject.GetComponent<AudioSource>().PlayOneShot(sound_death);
	}
	
	// ***

	void Start () 
	{
		// Each slot index is set to the order in which its penguin child turns up; more than 8
		// such children would overrun slots.
		slots_state = new int[16];
	
		input_class = gameObject.GetComponent<input>();
	
		_gamedata = game_data.Instance();
		_gamedata.set_music(music, true);

		
		hud = GameObject.Find("HUD").transform;
		pause = GameObject.Find("PAUSE").transform;
		pause.gameObject.SetActive(false);
		
		player = GameObject.Find("max").transform;
		minorca = transform.Find("minorca").transform;
		power_object = GameObject.Find("power").transform;
		
		// SLOTS 
		
		slots = new Transform[8];
		fruits = new Transform[16];
		
		int slot_count=0;
		
		for(int i=0;i<transform.childCount;i++)
		{
			if(transform.GetChild(i).name == "penguin")
			{
				slots[slot_count] = transform.GetChild(i);
				slots[slot_count].GetComponent<max_penguin>().slot = slot_count;
				slot_count++;
			}
		}
		
		
		
		// INSTRUCTIONS
		
		hud.transform.Find("instructions").transform.Find("text").GetComponent<Text>().text = _gamedata.get_string("str_inst_max");
	}

		
	
	// ****
	
	void restart()
	{
		// Puts counters, slots and tracked fruits back to a fresh round and returns to play, where
		// the white fade eases back down.
		speed = 1;
		time = 0;
		hits =0;
		state =0;
		
		player.GetComponent<Animator>().Play("Idle");
		power_on =0;


		// free all slots/fruits
		for(int i=0;i<slots.Length;i++)
		{
			slots_state[i] = 0;
			if(slots[i] != null)
			{
				slots[i].GetComponent<max_penguin>().reset();
			}
		}
		
		// Only fruits still held in the ring are destroyed.
		for(int i=0;i<fruits.Length;i++)
		{
			if(fruits[i] != null)
			{
				Destroy(fruits[i].gameObject);
				fruits[i]=null;
			}
		}
	}
		
		
		

	// ****
	
	void state_restart()
	{
		// Fades to white at one unit per second and restarts once fully white, so the reset is
		// hidden behind the fade.
		if(_gamedata.fade_white < 1.0f) 
		{
			_gamedata.fade_white += Time.deltaTime;
			
			if(_gamedata.fade_white >= 1.0f) 
			{	
				_gamedata.fade_white =1.0f;
				restart();
			}
		}
	}

	// ****
	
	void Update () 
	{
		// Escape only pauses play, once the screen has fully faded in; in the pause state (2)
		// Update runs no state handler, so play is frozen.
		if(_gamedata.fade_white <= 0)
		if(Input.GetKeyDown(KeyCode.Escape))
		if(state == 0)
		{
			state = 2;
			pause.gameObject.SetActive(true);
			pause.transform.Find("canvas").transform.Find("txt").GetComponent<Text>().text = _gamedata.get_string("str_paused");
			GetComponent<AudioSource>().PlayOneShot(sound_select);
		}
		
		switch(state)
		{

		case 0: state_play(); break;
		case 1: state_dead(); break;
		
		case 3: state_retry(); break;
		case 4: state_restart(); break;
		case 5: state_quit(); break;
		
		case 10: state_instructions(); break;
		}
		
		
		// Beam sound follows power_on in every state, so it dies away after death or release.
		power_object.gameObject.GetComponent<AudioSource>().volume = power_on;
		
		
		
		
		
		// *** HUD
		
		Transform panel_txt = null;
		
		panel_txt = hud.transform.Find("Panel_m").transform.Find("txt");
		panel_txt.gameObject.GetComponent<Text>().text = hits.ToString();
		
		panel_txt = hud.transform.Find("Panel_f").transform.Find("txt");
		panel_txt.gameObject.GetComponent<Text>().text = _gamedata.fruits.ToString();
		
		panel_txt = hud.transform.Find("Panel_h").transform.Find("txt");
		panel_txt.gameObject.GetComponent<Text>().text = _gamedata.hiscore_max.ToString();
		
		// The record is raised after the HUD is written, so a new high score shows on the next
		// frame.
		if(hits > _gamedata.hiscore_max) _gamedata.hiscore_max = hits;
	}
	
	// *****
	
	public void button_click(int[] fn)
	{
		// Buttons do nothing while any fade is in progress.
		if(_gamedata.fade_white >0) return;

		GetComponent<AudioSource>().PlayOneShot(sound_click);
		
		switch(fn[0])
		{
		case 2: // back
		
			state = 5;
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
			
		case 3: // continue
		
			// From pause it resumes play; from any other state, such as the retry screen, it
			// starts the restart fade.
			if(state == 2)
			{
				state = 0;
				pause.gameObject.SetActive(false);
				inactive_time = 0.25f;
			}
			else // game over
			{
				state = 4;
				pause.gameObject.SetActive(false);
			}
			
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
			
		case 1: // pause
		
			if(state == 0)
			{
				state = 2;
				pause.gameObject.SetActive(true);
				pause.transform.Find("canvas").transform.Find("txt").GetComponent<Text>().text = _gamedata.get_string("str_paused");
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			break;
		}
	}
	
	
	
	// ****
	
	void state_retry()
	{
		
	}
	
	// ****
	
	void state_dead()
	{
		// After death the beam eases off until the 2-second wait ends and the retry panel appears.
		power_on = Mathf.SmoothDamp(power_on,0,ref pw_dmp, 0.25f, 500.0f);
			
		if(wait_dead > 0) wait_dead -= Time.deltaTime;
		
		if(wait_dead <= 0)
		{
			state = 3;
			pause.transform.Find("canvas").transform.Find("txt").GetComponent<Text>().text = _gamedata.get_string("str_retry");
			pause.gameObject.SetActive(true);
		}
	}
	
	// ****
	
	void state_quit()
	{
		if(_gamedata.fade_white < 1.0f) 
		{
			_gamedata.fade_white += Time.deltaTime;
			
			if(_gamedata.fade_white >= 1.0f)
			{
				// Only reached on the frame the fade first reaches 1, so the "room" scene is
				// loaded once.
				Application.LoadLevel("room");
			}
		}
	}
	
	// ***
	
	void state_instructions()
	{
		// Fades in first; the start input is only read once the screen is fully clear.
		if(_gamedata.fade_white > 0)
		{
			_gamedata.fade_white -= Time.deltaTime;
			if(_gamedata.fade_white <= 0) _gamedata.fade_white = 0;
		}
		
		if(_gamedata.fade_white <= 0)
		{
			if(Input.GetKeyDown(KeyCode.Space) || input_class.get_click(0))
			{
				state = 0;
				inactive_time = 0.25f;
				hud.transform.Find("instructions").gameObject.SetActive(false);
			}
		}
	}
	
	// ***
	
	void state_play()
	{
		
		
		if(_gamedata.fade_white > 0)
		{
			_gamedata.fade_white -= Time.deltaTime;
			if(_gamedata.fade_white <= 0) _gamedata.fade_white = 0
			;
		}
		
		
		
		time += Time.deltaTime;
		
		
		// ** SLOTS **
		if(wait_time > 0)
		{
			// Scaled by get_speed, so at speed 2 a 1.5 s wait lasts 0.75 s of real time.
			wait_time -= Time.deltaTime * get_speed();
			
			if(wait_time <= 0)
			{
				// new...
				int slot = (int)(Random.value * slots.Length);
				
				// Both counters count down on every tick, even when no slot is free.
				wait_minorca--;
				wait_fruit--;
				
				// Scans every slot once, starting from a random one and wrapping; from slot 5 of 8
				// it checks 5, 6, 7, 0 … 4 and uses the first free one.
				for(int i2=0;i2 < slots.Length; i2++)
				{
					int i = (slot + i2) % slots.Length;
					
					if(slots_state[i] == 0) 
					{
						// Fruit wins over the minorca when both are due; the minorca is also
						// skipped while it is still out of a slot.
						if(wait_fruit <=0) // fruit
						{
							// The fruit gets a max_penguin and a small sphere collider at runtime,
							// so the beam raycast and the slot logic treat it like a penguin.
							Transform new_fruit =  Instantiate(prefab_fruits[(int)(Random.value*prefab_fruits.Length)], new Vector3(0,0,0), new Quaternion(0,0,0,1));
							fruits[(current_fruit++)%16] = new_fruit;
							
							new_fruit.gameObject.AddComponent(typeof( max_penguin ));
							new_fruit.gameObject.AddComponent(typeof(SphereCollider ));
							
							new_fruit.GetComponent<SphereCollider>().center = new Vector3(0.0f, 0.25f, 0.0f);
							new_fruit.GetComponent<SphereCollider>().radius = 0.25f;
							
							new_fruit.transform.localPosition = slots[i].transform.localPosition;
							new_fruit.GetComponent<max_penguin>().slot = i;
							new_fruit.GetComponent<max_penguin>().fruit = true;
							new_fruit.GetComponent<max_penguin>().exit(1.5f + Random.value*1.5f);
							new_fruit.name = "fruit";
							wait_fruit = 2 + (int)(Random.value*3.0f);
							
							slots_state[i] = 1;
						}
						else if(wait_minorca <= 0 && minorca.GetComponent<max_penguin>().get_out_time() <= 0) // minorca
						{
							minorca.transform.localPosition = slots[i].transform.localPosition;
							minorca.GetComponent<max_penguin>().slot = i;
							minorca.GetComponent<max_penguin>().fruit = false;
							minorca.GetComponent<max_penguin>().exit(1.5f + Random.value*1.5f);
							wait_minorca = 3 + (int)(Random.value*3.0f);
							minorca.GetComponent<max_penguin>().slot = i;
							
							slots_state[i] = 1;
						}
						else // normal
						{
							slots[i].GetComponent<max_penguin>().exit(1.5f + Random.value*1.5f);
							slots[i].GetComponent<max_penguin>().slot = i;
							slots[i].GetComponent<max_penguin>().fruit = false;
							slots_state[i] = 1;
						}
						

						Transform new_splash =  Instantiate(prefab_splash, slots[i].transform.localPosition, new Quaternion(0,0,0,1));
						new_splash.transform.localPosition = new Vector3(slots[i].transform.position.x, 0, slots[i].transform.position.z);
						new_splash.transform.rotation = prefab_splash.rotation;
						
						
						GetComponent<AudioSource>().PlayOneShot(sound_splash);
						
						break;
					}
				}
				
				// Next tick comes 0.5 to 2 unscaled seconds later, whether or not anything
				// spawned.
				wait_time = 0.5f + Random.value*1.5f;
			}
		}
		
		Vector2 click_pos = input_class.get_click_pos();
		
		if(Input.GetKey(KeyCode.Space)|| input_class.get_click(0))
		{
			player.transform.Find("_power").GetComponent<ParticleSystem>().enableEmission = true;
			player.transform.Find("_power").GetChild(0).GetComponent<ParticleSystem>().enableEmission = true;

			Ray ray = Camera.main.ScreenPointToRay(new Vector3(click_pos.x, click_pos.y, 0.1f));
			
			// RaycastAll hits every collider on the ray, so one beam can freeze several targets in
			// a line.
			RaycastHit[] ray_hits = Physics.RaycastAll(ray, 500);
			
			
			if(power_on >= 0.25f)
			foreach(RaycastHit hit in ray_hits)
			{
				max_penguin p = hit.collider.gameObject.GetComponent<max_penguin>();
				
				// Skips targets that are inactive or already frozen, so each gets only one ice
				// block.
				if( p != null && p.get_active() && !p.get_freezed())
				{
					Transform new_ice = Instantiate(prefab_ice, p.transform.localPosition, new Quaternion(0,0,0,1));
					new_ice.transform.parent = p.transform;
	
					// The minorca's ice sits 0.25 higher than on the other targets.
					if( p.name == "minorca")
					{
						Vector3 v =new_ice.transform.localPosition;
						v.y += 0.25f;
						new_ice.transform.localPosition = v;
					}
					new_ice.name = "ice";
					
					p.freeze();
					Debug.Log("slot "+p.slot);
				}
			}
			

			player.GetComponent<Animator>().SetBool("power_off",false);
			
			// The Power animation plays on the frame Space is pressed or once the pointer has been
			// held longer than 0.025 s.
			if(click_time > 0.025f || Input.GetKeyDown(KeyCode.Space)) player.GetComponent<Animator>().Play("Power");
			
			power_on = Mathf.SmoothDamp(power_on,1,ref pw_dmp, 0.125f, 500.0f);
			
			
			Vector3 click_pos_n3d = Camera.main.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, Camera.main.nearClipPlane));
			Vector3 click_pos_f3d = Camera.main.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, Camera.main.farClipPlane));
			
			float h = 0.25f;
			// Horizontal plane at height h through three points; the pointer ray from the near to
			// the far clip plane is cast onto it to place the beam's end point.
			Plane plane = new Plane(new Vector3(0.0f, h, 0.0f), new Vector3(-10.0f, h, 10), new Vector3(10, h, 10.0f));
			Ray plane_ray = new Ray(click_pos_n3d, click_pos_f3d - click_pos_n3d);
			
			float dist = 0.0f;
			
			if(plane.Raycast(plane_ray, out dist))
			{
				Vector3 ppos = plane_ray.GetPoint(dist);
				power_object.transform.localPosition = ppos;
				
				Vector3 rot = Camera.main.transform.position - ppos;
				// The beam effect is turned to face the camera.
				power_object.transform.rotation = Quaternion.LookRotation(rot);
				power_object.transform.Find("ptc").GetComponent<ParticleSystem>().enableEmission=true;
				
				rot = player.transform.localPosition - ppos;
				// Zeroing y keeps the player's turn level, a pure yaw along the line from the beam
				// point.
				rot.y = 0;
				player.transform.rotation = Quaternion.LookRotation(rot);
			}
			
			click_time += Time.deltaTime;
		}
		else
		{
			click_time = 0;
			player.transform.Find("_power").GetComponent<ParticleSystem>().enableEmission = false;
			player.transform.Find("_power").GetChild(0).GetComponent<ParticleSystem>().enableEmission = false;

			player.GetComponent<Animator>().SetBool("power_off",true);
			
			power_on = Mathf.SmoothDamp(power_on,0,ref pw_dmp, 0.25f, 500.0f);
			
			power_object.transform.Find("ptc").GetComponent<ParticleSystem>().enableEmission=false;
		}
		
		
		//*** FINAL SCALE
		
		power_object.transform.localScale = new Vector3(power_on,power_on,power_on);
		
		power = Mathf.Clamp(power, 0.0f, 1.0f);
		
	}

	// ***
	
	public void free_slot(int slot)
	{
		// Frees the slot so spawn ticks can use it again.
		slots_state[slot] = 0;
	}

	public void add_hit()
	{
		hits++;
		
		GetComponent<AudioSource>().PlayOneShot(sound_score);
	}
	
	/// <summary>
	/// Fruit counts add to the shared game data rather than to this round's hits.
	/// </summary>
	public void add_fruit()
	{
		_gamedata.fruits++;
		
		GetComponent<AudioSource>().PlayOneShot(sound_fruit_add);
	}
	
	/// <summary>
	/// Only destroys the object if it is still in the ring; a transform not found there is left
	/// untouched.
	/// </summary>
	public void kill_fruit(Transform t)
	{
		for(int i=0;i<fruits.Length;i++)
		{
			if(fruits[i]==t)
			{
				fruits[i]=null;
				
				Destroy(t.gameObject);
				
				break;
			}
		}
	}
}
