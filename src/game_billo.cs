/*
 * Runs the floe-hopping minigame: a state machine (play, dead, pause, retry, restart, quit,
 * instructions) dispatched from Update, a ring of ice floes spawned ahead and destroyed behind, a
 * camera that follows offset_cam, and the HUD counters. Other scripts drive progress by setting
 * jump_time and calling add_distance, add_fruit and die, and floating buttons call button_click.
 * Restart and quit fade the shared white overlay up to 1 first, and play fades it back down;
 * button clicks are ignored until it clears.
 */
using UnityEngine;


public class game_billo : MonoBehaviour
{
	input input_class;

	Transform player;
	Transform minorca;
	game_data _gamedata;
	Transform lake;

	public new Camera camera;

	public Transform prefab_splash;
	public Transform[] ice_prefabs;

	public AudioClip music;
	public AudioClip snd_fruit;
	public AudioClip snd_land;
	public AudioClip snd_jump;
	public AudioClip snd_splash;
	public AudioClip snd_icebreak;
	public AudioClip sound_click;
	public AudioClip sound_select;

	public float jump_time;
	public Vector2 lake_uv_speed;

	float speed = 1.0f;

	// 0 - PLAY
	// 1 - DEAD
	// 2 - PAUSE
	// 3 - RETRY SCREEN
	// 4 - RESTART
	// 5 - QUIT

	// 10 - starting instructions
	int state = 10;
	/// <summary>
	/// Counts down in Update after a state change; other scripts read it through get_inactive_time.
	/// </summary>
	float inactive_time = 0.25f;

	Vector2 lake_uv;
	Vector3 cam_pos;
	float cam_spd;
	float cam_spd_y;

	Transform pause;
	Transform hud;

	public Transform[] prefab_fruits;

	float wait_dead;

	Transform death_cue;

	int distance;

	float offset_cam;
	float temp_offset_cam;

	/// <summary>
	/// Ring buffer written at current_block % 64; a slot is nulled whenever its floe is destroyed.
	/// </summary>
	Transform[] blocks;

	int current_block;

	public float get_speed() { return speed; }
	public float get_inactive_time() { return inactive_time; }
	public int get_state() { return state; }

	public void die()
	{
		// Player data is saved first, then a two-second wait runs before the retry screen, and a
		// splash appears 0.125 below the player and toward the camera.
		_gamedata.save_player_stuff();
		state = 1;
		wait_dead = 2.0f;

		Vector3 v = player.position;
		Transform splash = Instantiate(prefab_splash, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1));
		v.z -= 0.125f;
		v.y -= 0.125f;
		splash.transform.localPosition = v;
		splash.transform.rotation = prefab_splash.rotation;

		GetComponent<AudioSource>().PlayOneShot(snd_splash);
	}

	public float get_offset_cam() { return offset_cam; }



	// Use this for initialization
	void Start ()
	{
		input_class = gameObject.GetComponent<input>();
		_gamedata = game_data.Instance();
		_gamedata.set_music(music, true);

		pause = GameObject.Find("PAUSE").transform;
		hud = GameObject.Find("HUD").transform;
		pause.gameObject.SetActive(false);

		player = GameObject.Find("billo").transform;
		minorca = transform.Find("minorca");
		lake = GameObject.Find("lake").transform;

		blocks = new Transform[64];

		distance = 0;

		restart();

		// restart() leaves state at 0, so this puts the game back on the instructions screen until
		// the first click.
		state = 10;

		hud.transform.Find("instructions").transform.Find("text").GetComponent<UnityEngine.UI.Text>().text = _gamedata.get_string("str_inst_billo");
	}

	void state_pause()
	{
	}

	void state_instructions()
	{
		if (_gamedata.fade_white > 0)
		{
			_gamedata.fade_white -= Time.deltaTime;
			if (_gamedata.fade_white <= 0)
			{
				_gamedata.fade_white = 0;
			}
		}
		
		if (_gamedata.fade_white <= 0)
		{
			if (Input.GetKeyDown(KeyCode.Space) || (input_class.get_click(0) == true))
			{
				state = 0;
				inactive_time = 0.25f;
				hud.transform.Find("instructions").gameObject.SetActive(false);
			}
		}
	}


	public void button_click(int[] fn)
	{
		// Clicks during a fade are ignored, which also stops a second restart or quit while one is
		// running.
		if (_gamedata.fade_white > 0) { return; }
		
		GetComponent<AudioSource>().PlayOneShot(sound_click);
		// Ids come from the button's function_id: 1 pauses (only during play), 2 quits, 3 resumes
		// when paused and otherwise starts a restart, as from the retry screen. The click sound
		// plays for every id, even ones that change nothing.
		switch (fn[0])
		{
		case 2:
			state = 5;
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;
		case 3:
			if (state == 2)	// UNPAUSE GAME
			{
				state = 0;
				pause.gameObject.SetActive(false);
				inactive_time = 0.25f;
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			else	// PAUSE GAME AND SHOW RESTART BUTTONS
			{
				state = 4;
				pause.gameObject.SetActive(false);
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			break;
		case 1:
			if (state == 0)
			{
				state = 2;
				pause.transform.Find("canvas").transform.Find("txt").GetComponent<UnityEngine.UI.Text>().text = _gamedata.get_string("str_paused");
				pause.gameObject.SetActive(true);
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			break;
		default:
			break;
		}
	}





	// Update is called once per frame
	void Update ()
	{
		if (inactive_time > 0)
		{
			inactive_time -= Time.deltaTime;
		}

		if (state == 0)
		{
			// Camera z eases toward 1.5 units behind offset_cam, which grows by 2 per jump, so
			// each jump slides the camera forward with a 0.5 s smoothing time.
			cam_pos.z = Mathf.SmoothDamp(cam_pos.z, -1.5f + offset_cam, ref cam_spd, 0.5f, 500.0f);
		}

		// Once the fade has cleared, Escape pauses play, as the pause button does.
		if ((_gamedata.fade_white <= 0) && (Input.GetKeyDown(KeyCode.Escape)) && (state == 0))
		{
			state = 2;
			pause.transform.Find("canvas").transform.Find("txt").GetComponent<UnityEngine.UI.Text>().text = _gamedata.get_string("str_paused");
			pause.gameObject.SetActive(true);
			GetComponent<AudioSource>().PlayOneShot(sound_select);
		}

		// CAMERA APPLY
		Camera.main.transform.position = cam_pos;

		// STATE
		switch(state)
		{
		case 0: state_play(); break;
		case 1: state_dead(); break;
		case 2: state_pause(); break;
		case 3: state_retry(); break;
		case 4: state_restart(); break;
		case 5: state_quit(); break;
		case 10: state_instructions(); break;
		default:
			break;
		}

		// LAKE
		if (state != 2)
		{
			lake_uv.x += lake_uv_speed.x * Time.deltaTime;
			lake_uv.y += lake_uv_speed.y * Time.deltaTime;
			// Wrapping at 100 keeps the offsets small; the y offset also subtracts an eighth of
			// camera z so the water scrolls along with the camera.
			lake_uv.x %= 100.0f;
			lake_uv.y %= 100.0f;
			lake.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(lake_uv.x, lake_uv.y - cam_pos.z * 0.125f);
		}

		// HUD
		Transform panel_txt = null;

		panel_txt = hud.transform.Find("Panel_m").transform.Find("txt");
		panel_txt.gameObject.GetComponent<UnityEngine.UI.Text>().text = distance.ToString();

		panel_txt = hud.transform.Find("Panel_f").transform.Find("txt");
		panel_txt.gameObject.GetComponent<UnityEngine.UI.Text>().text = _gamedata.fruits.ToString();

		panel_txt = hud.transform.Find("Panel_h").transform.Find("txt");
		panel_txt.gameObject.GetComponent<UnityEngine.UI.Text>().text = _gamedata.hiscore_billo.ToString();
		// The best distance is raised after its text is set, so the displayed best catches up one
		// frame later.
		if (distance > _gamedata.hiscore_billo)
		{
			_gamedata.hiscore_billo = distance;
		}
	}

	void restart()
	{
		speed = 1.0f;
		cam_pos = new Vector3(0, 3.0f, -1.5f);

		// Clears every floe left from the previous run; current_block keeps counting and % 64 maps
		// it back into the ring.
		for (int i=0; i<blocks.Length; i++)
		{
			if (blocks[i] != null)
			{
				Destroy(blocks[i].gameObject);
				blocks[i] = null;
			}
		}

		Transform first_floe;
		first_floe = blocks[((current_block++) % 64)] = Instantiate(ice_prefabs[0], new Vector3(0, 0, 0), Quaternion.Euler(0, 0.0f, 0));
		first_floe.transform.parent = transform;
		first_floe.GetComponent<ice_float>().player_over = true;

		// PLAYER!
		player.transform.parent = first_floe;
		player.transform.localPosition = new Vector3(0, 0.2f, 0);
		player.gameObject.GetComponent<player_billo>().respawn();


		// Three more floes at z 2, 4 and 6 with random x in [-3, 3) and random yaw; each has a 75%
		// chance of a fruit child, with its run_object component removed.
		for (int i=0; i<3; i++)
		{
			Transform floe;
			
			floe = blocks[((current_block++) % 64)] = Instantiate(ice_prefabs[0], new Vector3(-3 + Random.value * 6, 0, 2 + i * 2), Quaternion.Euler(0, Random.value * 360.0f, 0));
			if (Random.value < 0.75f)
			{
				Transform fruit = Instantiate(prefab_fruits[(int)(Random.value * prefab_fruits.Length)], new Vector3(0, 0.5f, 0), Quaternion.Euler(0, 0.0f, 0));
				Destroy(fruit.gameObject.GetComponent<run_object>());
				fruit.transform.parent = floe.transform;
				fruit.transform.localPosition = new Vector3(0, 0, 0);
				fruit.name = "fruit";
				floe.gameObject.GetComponent<ice_float>().enable_fruit();
			}
			floe.transform.parent = transform;
			floe.GetComponent<ice_float>().enter_time = 0;
		}

		first_floe.GetComponent<ice_float>().touch_timer = 2.0f;

		distance = 0;

		jump_time = 0;
		offset_cam = 0;
		temp_offset_cam = 0;
		
		state = 0;
	}

	void state_retry()
	{
	}

	void state_restart()
	{
		if (_gamedata.fade_white < 1)
		{
			_gamedata.fade_white += Time.deltaTime;
			if (_gamedata.fade_white >= 1)
			{
				_gamedata.fade_white = 1;
				// restart runs once, on the frame the fade reaches full white; it sets state 0,
				// and state_play then drains the fade.
				restart();
			}
		}
	}

	void state_quit()
	{
		if (_gamedata.fade_white < 1)
		{
			_gamedata.fade_white += Time.deltaTime;
			if (_gamedata.fade_white >= 1)
			{
				Application.LoadLevel("room");
			}
		}
	}

	void state_dead()
	{
		if (wait_dead > 0)
		{
			wait_dead -= Time.deltaTime;
		}
		// After the two seconds set in die, the pause panel is reused as the retry screen; its
		// buttons then drive restart or quit through button_click.
		if (wait_dead <= 0)
		{
			state = 3;
			pause.transform.Find("canvas").transform.Find("txt").GetComponent<UnityEngine.UI.Text>().text = _gamedata.get_string("str_retry");
			pause.gameObject.SetActive(true);
		}
	}

	void state_play()
	{
		// speed rises by 1/15 per second, so from 1.0 it reaches about 4 after 45 seconds and then
		// stops.
		if (speed < 4.0f)
		{
			speed += (Time.deltaTime * (1.0f / 15.0f));
		}

		if (_gamedata.fade_white > 0)
		{
			_gamedata.fade_white -= Time.deltaTime;
			if (_gamedata.fade_white <= 0)
			{
				_gamedata.fade_white = 0;
			}
		}

		// The minorca object is recycled once it is more than one unit behind offset_cam: it moves
		// to 1, 3 or 5 units ahead, 10 units down, and spawn() is called.
		if ((minorca.transform.localPosition.z - offset_cam) < -1.0f)
		{
			Vector3 pos = minorca.transform.localPosition;
			pos.z = offset_cam + 1 + (int)(Random.value * 3) * 2;
			pos.y = -10.0f;
			minorca.transform.localPosition = pos;
			minorca.gameObject.GetComponent<minorca_float>().spawn();
				
		}

		for (int i=0; i<blocks.Length; i++)
		{
			if (blocks[i] != null)
			{
				// Floes more than 4 units behind offset_cam are destroyed and their slot nulled,
				// so restart skips them.
				if ((blocks[i].transform.localPosition.z - offset_cam) < -4.0f)
				{
					Destroy(blocks[i].gameObject);
					blocks[i] = null;
				}
			}
		}

		// JUMP TIMER
		if (jump_time > 0)
		{
			// jump_time drains at twice real time, so 0.5 lasts a quarter second. The frame it
			// crosses zero finishes the jump: offset_cam moves 2 forward and a floe spawns at
			// offset_cam + 6, keeping three floes ahead at the 2-unit spacing restart uses, with a
			// 50% fruit chance.
			jump_time -= Time.deltaTime * 2;
			if (jump_time <= 0)
			{
				offset_cam += 2.0f;
				temp_offset_cam = 0;
				Transform floe;
				floe = blocks[((current_block++) % 64)] = Instantiate(ice_prefabs[0], new Vector3(0, 0, 6 + get_offset_cam()), Quaternion.Euler(0, Random.value * 360.0f, 0f));
				if (Random.value < 0.5f)
				{
					Transform fruit = Instantiate(prefab_fruits[(int)(Random.value * prefab_fruits.Length)], new Vector3(0, 0.5f, 0), Quaternion.Euler(0, 0.0f, 0));
					fruit.transform.parent = floe.transform;
					fruit.transform.localPosition = new Vector3(0, 0, 0);
					fruit.name = "fruit";
					Destroy(fruit.gameObject.GetComponent<run_object>());
					floe.gameObject.GetComponent<ice_float>().enable_fruit();
				}
				floe.transform.parent = transform;
				floe.GetComponent<ice_float>().enter_time = 1.0f;
			}
		}

	}

	public void add_distance()
	{
		distance++;
		
		GetComponent<AudioSource>().PlayOneShot(snd_land);
	}

	public void add_fruit()
	{
		_gamedata.fruits++;
		GetComponent<AudioSource>().PlayOneShot(snd_fruit);
	}
}
