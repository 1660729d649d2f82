/*
 * Runs a mini-game scene as a state machine that Update steps each frame. While Space or a click
 * is held, the player spends a power meter at a point on the play plane to revive flower pots that
 * have a malus and to collect falling fruit. Start gathers the pots (vasi) and fruit slots from
 * the children's names, and state_play spawns fruit and assigns maluses on timers that get_speed
 * shortens over time. The fade_white value shared through game_data blocks input while it is above
 * zero and drives the fade-in, restart and quit transitions. The score is fixed_flowers, which is
 * mirrored into hiscore_cocca.
 */
using UnityEngine;
using UnityEngine.UI;

public class game_cocca : MonoBehaviour {

	/// <summary>
	/// Update picks a random entry from this array each time a fruit spawns, so it must not be
	/// empty.
	/// </summary>
	public Transform[] prefab_fruits;
	input input_class;
	public Transform prefab_revive;
	Transform player;
	game_data _gamedata;
	Transform circle;
	/// <summary>
	/// Smoothed 0..1 level of the power beam. Update uses it as the beam sound volume and
	/// state_play uses it as the scale of power_object.
	/// </summary>
	float power_on;
	/// <summary>
	/// SmoothDamp velocity, shared by every SmoothDamp call on power_on, whichever direction it is
	/// heading.
	/// </summary>
	float pw_dmp;
	Transform power_object;
	public Transform dummy;
	/// <summary>
	/// State codes used by Update: 10 instructions, 0 play, 1 dead, 2 pause, 3 retry prompt, 4 fade
	/// and restart, 5 fade and quit. The scene starts on the instructions.
	/// </summary>
	int state = 10;

	public AudioClip music;
	public AudioClip sound_death;
	public AudioClip sound_freeze;
	public AudioClip sound_fruit_collect;
	public AudioClip sound_fruit_add;
	public AudioClip sound_fruit_impact;
	public AudioClip sound_score;
	public AudioClip sound_click;
	public AudioClip sound_select;

	/// <summary>
	/// Speed rises linearly from 1 to speed_max over speed_max_time seconds of play and then holds.
	/// For example, at t=120 the result is 1+3/240*120 = 2.5, and from t=240 on it stays at 4.
	/// </summary>
	public float get_speed() {
		float t=time;
		if(t>speed_max_time) {
			t=speed_max_time;
		}
		return 1+(speed_max-1)/speed_max_time*t;
	}

	public int get_state() {
		return state;
	}

	/// <summary>
	/// Power meter from 0 to 1. It drains while the beam is held and refills when released, and is
	/// clamped once per play frame.
	/// </summary>
	float power=1;

	float inactive_time=0.25f;

	float speed_max=4;
	float speed_max_time=240;
	float speed=1;
	float wait_time=2;
	float fruit_time=2.5f;

	float time=0;

	/// <summary>
	/// Saves the persistent counters first, then gives the death animation two seconds in state 1
	/// before state_dead shows the retry prompt.
	/// </summary>
	public void die() {
		_gamedata.save_player_stuff();
		wait_dead=2;
		player.GetComponent<Animator>().Play("Die");
		state = 1;
		GetComponent<AudioSource>().PlayOneShot(sound_death);
	}

	public Transform camera;
	float wait_dead;
	Transform hud;
	/// <summary>
	/// Pots revived in the current run. It is the score shown on the HUD and compared with
	/// hiscore_cocca.
	/// </summary>
	int fixed_flowers;
	Transform pause;
	Transform p_shadow;

	void state_pause() {
	}

	void Start() {
		
		input_class = gameObject.GetComponent<input>();
		_gamedata = game_data.Instance();

		_gamedata.set_music(music, true);
		pause = GameObject.Find("PAUSE").transform;
		pause.gameObject.SetActive(false);

		hud = GameObject.Find ("HUD").transform;

		player = GameObject.Find("cocca").transform;

		power_object = GameObject.Find("power").transform;

		// Each array is built in two passes, one to count the matching children and one to fill
		// the array, so it has exactly that many entries, in child order.
		int flower_count = 0;
		for (int n=0; n<transform.childCount; n++) {
			if(transform.GetChild(n).name.Contains("flower")) {
				flower_count++;
			}
		}

		vasi = new Transform[flower_count];

		flower_count = 0;
		for (int n=0; n<transform.childCount; n++) {
			if(transform.GetChild(n).name.Contains("flower")) {
				vasi[flower_count++] = transform.GetChild(n);
			}
		}


		int fruit_slot_count = 0;
		for (int n=0; n<transform.childCount; n++) {
			if(transform.GetChild(n).name.Contains("_fruit")) {
				fruit_slot_count++;
			}
		}

		fruit_slots =  new Transform[fruit_slot_count];

		fruit_slot_count = 0;
		for (int n=0; n<transform.childCount; n++) {
			if(transform.GetChild(n).name.Contains("_fruit")) {
				fruit_slots[fruit_slot_count++] = transform.GetChild(n);
			}
		}

		// The localized instruction text is set here, and state_instructions hides the panel when
		// play begins.
		hud.transform.Find("instructions").transform.Find("text").GetComponent<Text>().text=_gamedata.get_string("str_inst_cocca");
	}

	Transform[] vasi;
	Transform[] fruit_slots;

	// Update is called once per frame
	void Update () {

		if(_gamedata.fade_white<=0) {

			if(Input.GetKeyDown(KeyCode.Escape)) {
				// Escape pauses play only, as the pause button does, since resuming from pause
				// always returns to play.
				if(state==0) {
					state =2;
					pause.transform.Find("canvas").transform.Find("txt").GetComponent<Text>().text=_gamedata.get_string("str_paused");
					pause.gameObject.SetActive(true);
					GetComponent<AudioSource>().PlayOneShot(sound_select);
				}
			}
		}

		// Only play, dead, restart, quit and instructions do work. Pause and retry do nothing and
		// wait for button_click to change the state.
		switch(state) {
			case 0: 
				state_play();
				break;
			case 1: 
				state_dead();
				break;
			case 2: 
				state_pause();
				break;
			case 3: 
				state_retry();
				break;
			case 4: 
				state_restart();
				break;
			case 5: 
				state_quit();
				break;
			case 10:
				state_instructions();
				break;
		}

		// The HUD panels and the high score below are refreshed every frame in every state, so a
		// new best shows even during death or pause.
		power_object.gameObject.GetComponent<AudioSource>().volume=power_on;

		Transform panel_txt;

		panel_txt = hud.transform.Find("Panel_m").transform.Find ("txt");
		panel_txt.gameObject.GetComponent<Text>().text = fixed_flowers.ToString();
		panel_txt = hud.transform.Find("Panel_f").transform.Find ("txt");
		panel_txt.gameObject.GetComponent<Text>().text = _gamedata.fruits.ToString();
		panel_txt = hud.transform.Find("Panel_h").transform.Find ("txt");
		panel_txt.gameObject.GetComponent<Text>().text = _gamedata.hiscore_cocca.ToString ();


		if(fixed_flowers>_gamedata.hiscore_cocca) {
			_gamedata.hiscore_cocca=fixed_flowers;
		}
	}

	/// <summary>
	/// fn[0] selects the action, and all buttons are ignored while a fade is running. Code 3
	/// resumes when paused, and in any other state (normally the retry prompt) it starts the
	/// restart fade.
	/// </summary>
	public void button_click(int[] fn) {
		if(_gamedata.fade_white>0) return;
		GetComponent<AudioSource>().PlayOneShot(sound_click);
		switch(fn[0]) {
		case 2:		// home
			state=5;
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 3:
			if(state==2) {		// resume play
				state=0;
				pause.gameObject.SetActive(false);
				inactive_time=0.25f;
			}else{				// restart play
				state=4;
				pause.gameObject.SetActive(false);
			}
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 1:		// pause
			if(state==0) {
				state=2;
				pause.transform.Find("canvas").transform.Find("txt").GetComponent<Text>().text=_gamedata.get_string("str_paused");
				pause.gameObject.SetActive(true);
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			break;
		}
	}

	/// <summary>
	/// Runs once the restart fade reaches full white. It resets the timer, so get_speed goes back
	/// to 1, then resets every pot and fruit slot and enters play, where state_play fades the
	/// screen back in.
	/// </summary>
	void restart() {
		time=0;
		speed=1;
		power=1.0f;
		power_on=0;
		fixed_flowers=0;

		player.GetComponent<Animator>().SetBool("power_off",true);
		player.GetComponent<Animator>().Play("Idle");
		for(int n=0; n<vasi.Length; n++) {
			vasi[n].GetComponent<vaso>().reset();
		}
		for(int n=0; n<fruit_slots.Length; n++) {
			fruit_slots[n].GetComponent<falling_fruit>().reset();
		}

		state = 0;

	}

	void state_retry() {
	}

	void state_restart() {
		// fade_white grows by deltaTime, so going from clear to full white takes about one second.
		if(_gamedata.fade_white<1) {
			_gamedata.fade_white+=Time.deltaTime;
			if(_gamedata.fade_white>=1) {
				_gamedata.fade_white=1;
				restart();
			}
		}

	}
	public void add_fruit() {
		_gamedata.fruits++;
		GetComponent<AudioSource>().PlayOneShot(sound_fruit_add);
	
	}
	void state_quit() {
		if(_gamedata.fade_white<1) {
			_gamedata.fade_white+=Time.deltaTime;
			if(_gamedata.fade_white>=1) {
				// The scene load happens only after the screen is fully white.
				Application.LoadLevel("room");
			}
		}
	}
	void state_dead() {

		// The beam sound and effect keep fading out during the death animation.
		power_on = Mathf.SmoothDamp(power_on, 0, ref pw_dmp, 0.25f, 500.0f); 
		if(wait_dead > 0) {
			wait_dead -= Time.deltaTime;
		}

		// When the countdown runs out, the shared pause panel is reused with the retry text. Its
		// resume/restart button then leads to state 4 through button_click.
		if(wait_dead<=0) {
			state=3;
			pause.transform.Find("canvas").transform.Find("txt").GetComponent<Text>().text=_gamedata.get_string("str_retry");
			pause.gameObject.SetActive(true);
		}
	}

	void state_instructions() {

		// Fades in from white first, and the tap to start is accepted only once the fade is
		// complete.
		if(_gamedata.fade_white > 0) {
			_gamedata.fade_white -= Time.deltaTime;
			if(_gamedata.fade_white<=0) {
				_gamedata.fade_white=0;
			}
		}


		if(_gamedata.fade_white<=0) {
			if(Input.GetKeyDown(KeyCode.Space) || input_class.get_click(0)) {
				state=0;
				inactive_time=0.25f;
				hud.transform.Find ("instructions").gameObject.SetActive(false);

			}				
		}

	}

	void state_play() {

		// This fade-in finishes the fade after a restart, since restart leaves fade_white at 1.
		if(_gamedata.fade_white > 0) {
			_gamedata.fade_white -= Time.deltaTime;
			if(_gamedata.fade_white<=0) {
				_gamedata.fade_white=0;
			}
		}

		time+=Time.deltaTime;


		// The spawn countdown runs in speed-scaled time. A busy slot simply skips this spawn, but
		// the timer is reset either way.
		if(fruit_time>0) {
			fruit_time -= Time.deltaTime*get_speed();
		
			if(fruit_time<=0) {

				int slot;
				// Random.value can return exactly 1.0, so the index wraps to stay below Length. The
				// same pattern is used for the prefab and pot picks.
				slot = (int)(Random.value * fruit_slots.Length) % fruit_slots.Length;
				
				if(!fruit_slots[slot].gameObject.GetComponent<falling_fruit>().get_busy()) {
					Vector3 v = fruit_slots[slot].transform.localPosition;
					v.y = 5;
					Transform f = Instantiate(prefab_fruits[(int)(Random.value *prefab_fruits.Length) % prefab_fruits.Length], new Vector3(0,0,0) , Quaternion.Euler(0,0,0));
					// run_object is removed from the spawned fruit, and the fruit is placed six
					// units above its slot before falling_fruit.enter starts the fall.
					Destroy(f.gameObject.GetComponent<run_object>());
					f.transform.parent = fruit_slots[slot].transform;
					f.transform.localPosition = new Vector3(0,6,0);
					f.name = "fruit";

					fruit_slots[slot].gameObject.GetComponent<falling_fruit>().enter();
				}

				// The next spawn is 1.5 to 3.5 scaled seconds away.
				fruit_time=1.5f+Random.value*2.0f;

			}
		}

		if(wait_time>0) {
			wait_time -= Time.deltaTime*get_speed();
			if(wait_time<=0) {
				
				int pot;
				pot = (int)(Random.value * vasi.Length) % vasi.Length;
				// The malus lasts 3 to 6 seconds divided by the current speed. At full speed 4
				// that is 0.75 to 1.5 seconds, so pots must be reached faster as play goes on.
				vasi[pot].GetComponent<vaso>().malus((3+Random.value*3.0f)/get_speed());
				wait_time=1+Random.value*1.0f;
			}
		}

		if(Input.GetKey(KeyCode.Space) || input_class.get_click (0)) {

			player.transform.Find("_power").GetComponent<ParticleSystem>().enableEmission=true;
			player.transform.Find("_power").GetChild(0).GetComponent<ParticleSystem>().enableEmission=true;

			// A full meter drains at 0.5 per second, so it lasts two seconds of holding. If the
			// input stays held at zero, the meter does not refill.
			if(power>0) {


				player.GetComponent<Animator>().SetBool("power_off",false);
				player.GetComponent<Animator>().Play("Power");

				power_on = Mathf.SmoothDamp(power_on, 1, ref pw_dmp, 0.125f, 500.0f); 

				power-=(Time.deltaTime/2.0f);

				Vector2 click_pos = input_class.get_click_pos();

				Vector3 click_pos_n3d = Camera.main.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, Camera.main.nearClipPlane));
				Vector3 click_pos_f3d = Camera.main.ScreenToWorldPoint(new Vector3(click_pos.x, click_pos.y, Camera.main.farClipPlane));

				float plh = 0.5f;
				// The three points all lie at y=0.5, so the plane is horizontal at that height.
				// The pointer ray runs from the near clip plane to the far clip plane through the
				// pointer.
				Plane playPlane = new Plane(
					new Vector3(0,plh,0),
					new Vector3(-10,plh,10), 
					new Vector3(10,plh,10)
					);
				Ray ray = new Ray(click_pos_n3d, click_pos_f3d-click_pos_n3d);
				float dist = 0;
				if (playPlane.Raycast(ray, out dist)==true){
					Vector3 trp = ray.GetPoint(dist);
					power_object.transform.localPosition = trp;
					// The beam effect is turned toward the camera. The player gets a rotation
					// built from the vector from the hit point to the player, flattened to the
					// ground.
					Vector3 direction = Camera.main.transform.position - trp;
					power_object.transform.rotation=Quaternion.LookRotation(direction);
					power_object.Find("ptc").GetComponent<ParticleSystem>().enableEmission=true;

					direction = player.transform.localPosition - trp;
					direction.y=0;
					player.transform.rotation=Quaternion.LookRotation(direction);

					// Only horizontal distance counts. The first slot within 0.5 units ends the
					// search whether or not its fruit could be collected.
					for(int n=0; n<fruit_slots.Length; n++) {
						Vector2 v1;
						v1 = new Vector2(fruit_slots[n].transform.position.x, fruit_slots[n].transform.position.z);
						Vector2 v2 = new Vector2(trp.x, trp.z);

						if(Vector2.Distance(v1, v2)<0.5f ) {
							falling_fruit ff = fruit_slots[n].GetComponent<falling_fruit>();
							if(ff.get_busy() && ff.get_collectible()) {

								GetComponent<AudioSource>().PlayOneShot(sound_fruit_collect);

								ff.collect();

							}
							break;
						}
					}

					
					// A pot revives only while its malus_time is positive, and each revive adds
					// one to the score.
					for(int n=0; n<vasi.Length; n++) {
						Vector2 v1;
						v1 = new Vector2(vasi[n].transform.position.x, vasi[n].transform.position.z);
						Vector2 v2 = new Vector2(trp.x, trp.z);
						
						if(Vector2.Distance(v1, v2)<0.5f) {
							if(vasi[n].GetComponent<vaso>().malus_time>0) {
								Transform ptc=Instantiate(prefab_revive, trp, new Quaternion(0,0,0,1));
								ptc.transform.rotation=prefab_revive.rotation;
								vasi[n].GetComponent<vaso>().revive();
								fixed_flowers++;
							}
							break;
						}
					}

				}


			} else {
				player.GetComponent<Animator>().SetBool("power_off",true);
				power_on = Mathf.SmoothDamp(power_on, 0, ref pw_dmp, 0.25f, 500.0f); 
				player.transform.Find("_power").GetComponent<ParticleSystem>().enableEmission=false;
				player.transform.Find("_power").GetChild(0).GetComponent<ParticleSystem>().enableEmission=false;
				power_object.Find("ptc").GetComponent<ParticleSystem>().enableEmission=false;
			}

		}else{
			player.GetComponent<Animator>().SetBool("power_off",true);
			// Releasing refills the meter at 1 per second, twice as fast as it drains.
			if(power<1) {
				power+=(Time.deltaTime/1.0f);
			}
			power_on = Mathf.SmoothDamp(power_on, 0, ref pw_dmp, 0.25f, 500.0f); 
			player.transform.Find("_power").GetComponent<ParticleSystem>().enableEmission=false;
			player.transform.Find("_power").GetChild(0).GetComponent<ParticleSystem>().enableEmission=false;
			power_object.Find("ptc").GetComponent<ParticleSystem>().enableEmission=false;
		}

		power_object.transform.localScale=new Vector3(power_on,power_on,power_on);

		power=Mathf.Clamp(power,0,1);

		RectTransform rt = hud.transform.Find("Panel_r").transform.Find("rainbow").GetComponent<RectTransform>();
		
		// The bar shrinks with power and shifts left to match. For example, power 0.5 gives scale
		// 0.45 and x = -80*0.5/2 = -20.
		rt.localScale=new Vector3(power*0.9f,1,1);
		rt.anchoredPosition3D=new Vector3(-80.0f*(1-power)/2,20,0);

		GameObject go = hud.transform.Find("Panel_r").transform.Find("icn_pow").gameObject;
		// With the meter empty, the icon blinks: bit 16 of a 60-per-second tick count flips every
		// 16 ticks, about 0.27 seconds on and then off.
		if(power<=0) {
			int v= (int)(Time.realtimeSinceStartup*60);
			if((v&16)==0) {
				go.GetComponent<Image>().enabled=false;
			}else{
				go.gameObject.GetComponent<Image>().enabled=true;
			}
		}else{
			go.GetComponent<Image>().enabled=true;
		}

	}
}
