using UnityEngine;
using UnityEngine.UI;


public class game_moro : MonoBehaviour
{
	// ****

	public Transform prefab_moro;
	public Transform[] prefab_fruits;
	public Transform prefab_splash;

	public AudioClip music;
	public AudioClip sound_release;
	public AudioClip sound_teleport;
	public AudioClip sound_saved;
	public AudioClip sound_splash;
	public AudioClip sound_score;
	public AudioClip sound_fruit_add;
	public AudioClip sound_click;
	public AudioClip sound_select;

	// ****

	input input_class;
	game_data _gamedata;

	Transform pause;
	Transform hud;

	// 0 - PLAY
	// 2 - PAUSE
	// 5 - QUIT

	// 10 - starting instructions
	int state = 10;

	float speed_max = 4.0f;
	float speed_max_time = 240.0f;
	float time;

	float wait_time = 1.0f;
	int[] slots_state;
	int saved;

	moro_float captured;
	bool last_click;


	public float get_speed()
	{
		float time = this.time;
		if(time > speed_max_time) time = speed_max_time;
		// Speed rises linearly from 1 at time 0 to speed_max at speed_max_time, then stays there.
		return 1.0f + ((speed_max - 1.0f)/speed_max_time) * time;
	}

	public int get_state()
	{
		return state;
	}

	// ***

	void Start ()
	{
		// One slot a lane; a creature keeps its slot until it leaves the screen or is saved.
		slots_state = new int[4];

		input_class = gameObject.GetComponent<input>();

		_gamedata = game_data.Instance();
		_gamedata.set_music(music, true);

		hud = GameObject.Find("HUD").transform;
		pause = GameObject.Find("PAUSE").transform;
		pause.gameObject.SetActive(false);

		// INSTRUCTIONS

		hud.transform.Find("instructions").transform.Find("text").GetComponent<Text>().text = _gamedata.get_string("str_inst_moro");
	}

	// ****

	void Update ()
	{
		// Escape pauses play once the screen has fully faded in.
		if(_gamedata.fade_white <= 0)
		if(Input.GetKeyDown(KeyCode.Escape))
		if(state == 0)
		{
			pause_game();
		}

		switch(state)
		{
		case 0: state_play(); break;
		case 5: state_quit(); break;
		case 10: state_instructions(); break;
		}

		last_click = input_class.get_click(0);


		// *** HUD

		Transform htemp = null;

		htemp = hud.transform.Find("Panel_m").transform.Find("txt");
		htemp.gameObject.GetComponent<Text>().text = saved.ToString();

		htemp = hud.transform.Find("Panel_f").transform.Find("txt");
		htemp.gameObject.GetComponent<Text>().text = _gamedata.fruits.ToString();

		htemp = hud.transform.Find("Panel_h").transform.Find("txt");
		htemp.gameObject.GetComponent<Text>().text = _gamedata.hiscore_moro.ToString();

		if(saved > _gamedata.hiscore_moro) _gamedata.hiscore_moro = saved;
	}

	// *****

	void pause_game()
	{
		// A creature held when the game pauses is let go.
		if(captured != null)
		{
			captured.release();
			captured = null;
		}

		state = 2;
		pause.gameObject.SetActive(true);
		pause.transform.Find("canvas").transform.Find("txt").GetComponent<Text>().text = _gamedata.get_string("str_paused");
		GetComponent<AudioSource>().PlayOneShot(sound_select);
	}

	public void button_click(int[] fn)
	{
		// Buttons are ignored during any fade.
		if(_gamedata.fade_white >0) return;

		GetComponent<AudioSource>().PlayOneShot(sound_click);

		switch(fn[0])
		{
		case 2: // back to the room

			_gamedata.save_player_stuff();
			state = 5;
			GetComponent<AudioSource>().PlayOneShot(sound_select);
			break;

		case 3: // continue

			if(state == 2)
			{
				state = 0;
				pause.gameObject.SetActive(false);
				GetComponent<AudioSource>().PlayOneShot(sound_select);
			}
			break;

		case 1: // pause

			if(state == 0) pause_game();
			break;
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
				Application.LoadLevel("room");
			}
		}
	}

	// ***

	void state_instructions()
	{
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
			if(_gamedata.fade_white <= 0) _gamedata.fade_white = 0;
		}

		time += Time.deltaTime;


		// ** SLOTS **
		wait_time -= Time.deltaTime * get_speed();

		if(wait_time <= 0)
		{
			int slot = (int)(Random.value * slots_state.Length);

			// The first free slot from a random start is used; if all are busy nothing comes.
			for(int i2=0;i2 < slots_state.Length; i2++)
			{
				int i = (slot + i2) % slots_state.Length;

				if(slots_state[i] == 0)
				{
					// Each slot is a lane across the water, beyond the safe ground at z 0 where the
					// saved ones rest.
					Transform t = (Transform)Instantiate(prefab_moro, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1));
					t.transform.parent = transform;
					t.transform.localPosition = new Vector3(0, 0, 1.0f + i * 0.75f);

					if(Random.value < 0.5f)
					{
						Transform tmp = (Transform)Instantiate(prefab_fruits[(int)(Random.value * prefab_fruits.Length)], new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1));
						tmp.transform.parent = t.transform;
						tmp.transform.localPosition = new Vector3(0, 0.5f, 0);
						tmp.name = "fruit";
					}

					t.GetComponent<moro_float>().slot = i;
					// A random direction, and a pace from 0.35 to 0.6 scaled by the game speed.
					float spd = 0.35f + Random.value * 0.25f;
					t.GetComponent<moro_float>().spawn((Random.value < 0.5f) ? spd : -spd);

					slots_state[i] = 1;
					break;
				}
			}

			wait_time = 1.0f + Random.value * 2.0f;
		}


		// ** DRAG **
		bool click = input_class.get_click(0);
		Vector2 click_pos = input_class.get_click_pos();
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(click_pos.x, click_pos.y, 0.1f));

		if(click && !last_click && captured == null)
		{
			// A press picks the nearest creature under the pointer that is not saved yet.
			RaycastHit[] hits = Physics.RaycastAll(ray, 500);
			float dist = 500;

			foreach(RaycastHit hit in hits)
			{
				moro_float m = hit.collider.gameObject.GetComponent<moro_float>();

				if(m != null && !m.saved && hit.distance < dist)
				{
					captured = m;
					dist = hit.distance;
				}
			}
		}

		if(captured != null)
		{
			if(click)
			{
				// Follows the pointer's point on the water.
				Plane plane = new Plane(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(-10.0f, 0.0f, 10), new Vector3(10, 0.0f, 10.0f));
				float dist = 0.0f;

				if(plane.Raycast(ray, out dist))
				{
					captured.capture(ray.GetPoint(dist));
				}
			}
			else
			{
				captured.release();
				captured = null;
			}
		}
	}

	// ***

	public void free_slot(int slot)
	{
		slots_state[slot] = 0;
	}

	public void add_penguin()
	{
		saved++;

		GetComponent<AudioSource>().PlayOneShot(sound_score);
	}

	public void add_fruit()
	{
		_gamedata.fruits++;

		GetComponent<AudioSource>().PlayOneShot(sound_fruit_add);
	}

	public void splash(Vector3 position)
	{
		Transform new_splash = (Transform)Instantiate(prefab_splash, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1));
		new_splash.transform.localPosition = position;
		new_splash.transform.rotation = prefab_splash.rotation;

		GetComponent<AudioSource>().PlayOneShot(sound_splash);
	}
}
