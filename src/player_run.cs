using UnityEngine;

// SWIPES DESCRIPTION
// SWIPE RIGHT: go right / SWIPE LEFT: go left 
// DOUBLE TAP: power-ups
// SWIPE UP: jump / SWIPE DOWN: dash

public class player_run : MonoBehaviour
{
	// Game states
	private const int STATE_RUN = 0;
	private const int STATE_PAUSE = 5;
	private const int STATE_READY_TO_PLAY = 10;
	private const int STATE_AUTO_RUN = 11;
	private const int STATE_FLY_UP = 20;

	// Player actions
	private const int ACTION_SWIPE_LEFT = 0;
	private const int ACTION_SWIPE_RIGHT = 1;
	private const int ACTION_SWIPE_UP = 2;
	private const int ACTION_SWIPE_DOWN = 3;
	private const int ACTION_USE_POWER = 4;

	// Object types
	private const int OBJ_POST_POWER = 0;
	private const int OBJ_BARRICADE_POWER = 1;
	private const int OBJ_POST = 2;
	private const int OBJ_BARRICADE = 3;
	private const int OBJ_TUTORIAL = 10;
	private const int OBJ_FRUIT = 100;
	private const int OBJ_LETTER = 101;
	private const int OBJ_MAGNET = 102;
	private const int OBJ_SUPER = 103;
	private const int OBJ_COIN_BONUS = 104;
	private const int OBJ_SCORE_BONUS = 105;
	private const int OBJ_DOUBLE_JUMP = 107;

	private input input_class;

	private Vector3 _pos;				// player position
	private float f_spd;
	private int slot;					// current lane
	private int prev_slot;
	private float h_pos = 0.5f;
	private float h_spd;
	private float ground;
	private bool on_ground = true;
	private bool double_jumped = false;
	public bool inside_tunnel = false;

	private float jump_time = 0;		// progress of jump in the range 0..1
	private float jump_start_ground;
	private float local_frame = 0;		// internal frame counter
	private float double_click_time = 0;
	private Vector3 delta;
	private int ogcounter = 0;

	public float plr_z = 0;
	private float roll = 0;				// screen roll of player
	private float roll_tgt_spd;
	private float roll_side;
	private float look_back;
	private float look_back_wait = 5f;
	private float star_time = 0;
	private Vector2 swipe;
	private Vector2 prev_pos;
	private bool pressed;
	private bool swiped;
	private parameters_run parms;

	public Transform[] prefab_shields;	// a prefab for every playable character
	public Transform prefab_double_jump;// double jump prefab content to attach
	public Transform prefab_dust;		// dust prefab to perform a dust smoke effect when hitting ground
	public Transform prefab_destroy;
	public Transform prefab_magnet;		// magnet prefab to attach to the player's hand

	private runner _game;
	private game_data _gamedata;
	private Animator animator;
	private int ht_run;
	private int ht_dash;
	private bool dead;
	public bool dynamic_dead;
	private bool any_ground;
	protected CharacterController control;
	private float shadow_y;

	private bool book_dash;
	private bool book_jump;

	private Transform hand;
	private Transform magnet;
	private Transform doublejump;
	private Transform shield;

	private AudioSource audio_source;

	public float get_shadow_y() {

		return shadow_y;
	}

	void Start()
	{	_game = GameObject.Find("game").GetComponent<runner>();
		_gamedata = game_data.Instance();
		parms = _game.prefab_parameters.gameObject.GetComponent<parameters_run>();
		plr_z = transform.localPosition.z;
		control = gameObject.GetComponent<CharacterController>();
		input_class = gameObject.GetComponent<input>();
		audio_source = gameObject.GetComponent<AudioSource>();
	}

	public bool get_dead() {

		return dead;
	}

	void go_pull_back()
	{	slot = prev_slot;
	}

	public void set_z_pos(float z) {	// Set local coordinate Z with value z

		_pos.z = plr_z = z;
		transform.localPosition = _pos;
	}

	void go_left()						// Go to the 1st left lane (World)
	{	
		if(slot > -1)
		{	if(_game.get_flying_time() <= 0) {
				animator.Play("Shift Left", -1, 0);
			}
			prev_slot = slot;
			slot--;
			// Effect
			audio_source.PlayOneShot(_game.sound_swoosh);
		}
		book_jump = false;
		book_dash = false;
	}

	void go_right()						// Go to the 1st right lane (World)
	{	
		if(slot < 1)
		{	if(_game.get_flying_time() <= 0) {
				animator.Play("Shift Right", -1, 0);
			}
			prev_slot = slot;
			slot++;
			// Effect
			audio_source.PlayOneShot(_game.sound_swoosh);
		}
		book_jump = false;
		book_dash = false;
	}

	void go_jump()						// Go to the 1st jump in the air sequence
	{	if(jump_time <= 0 || (book_jump && on_ground))
		{	if(on_ground) {
				animator.SetBool("jumping", true);
				animator.Play("Jump", -1, 0);
				
				jump_time = 1;
				jump_start_ground = transform.localPosition.y + 0.08f;
				prev_slot = slot;
				book_jump = false;
				on_ground = false;

				// Effect
				audio_source.PlayOneShot(_game.sound_jump);
			}
		} else {
			book_jump = true;
		}
	}

	public bool get_on_ground() {
		
		return on_ground;
	}

	void go_dash()						// Go to the 1st dash sequence
	{	if(animator.GetCurrentAnimatorStateInfo(0).fullPathHash != ht_dash || book_dash)	// Ignore if already dashing
		{	audio_source.PlayOneShot(_game.sound_roll);
			animator.Play("Dash", -1, 0);
			jump_time = 0;				// Forces to skip the jump sequence
			book_dash = false;
		} else {
			book_dash = true;
		}
	}

	public void restart()
	{	swipe = prev_pos = new Vector2(0, 0);
		pressed = true;
		swiped = true;
	}

	void LateUpdate()
	{	any_ground = false;
	}

	void end_super() {

		animator.Play("Jump", -1, 0);
	}

	void end_doublejump() {

		if(doublejump != null) {
			Destroy(doublejump.gameObject);
			doublejump = null;
		}
	}

	void end_magnet() {

		if(magnet != null) {
			Destroy(magnet.gameObject);
			magnet = null;
		}
	}

	void OnPostRender() {

		inside_tunnel = false;
	}

	void Update ()
	{	float lane;
		if(transform.Find("man") == null) {
			return;
		}
		Vector3 pos = transform.localPosition;
		animator = transform.Find("man").gameObject.GetComponent<Animator>();
		if(animator.GetCurrentAnimatorStateInfo(0).fullPathHash == ht_run)
		{	if(book_dash) {
				go_dash();
			}else if(book_jump) {
				go_jump();
			}
			if(dead == false && look_back_wait > 0) {
				look_back_wait -= Time.deltaTime;
				if(look_back_wait <= 0) {
					look_back_wait = 3 + Random.value*3;
					animator.Play("Run2");
				}
			}
		}
	
		// Find shadow Y
		Ray r = new Ray(pos, new Vector3(0, -1, 0));
		RaycastHit[] hits = Physics.RaycastAll(r, 50);
		bool hit_something = false;
		float min_y = 100;
		shadow_y = 0;
		for(int n = 0; n < hits.Length; n++) {
			RaycastHit it = hits[n];
			if(it.collider.transform != transform) {
				if(Mathf.Abs(it.point.y - pos.y) < min_y) {
					min_y = Mathf.Abs(it.point.y - pos.y);
					shadow_y = it.point.y;
				}
			}
		}

		if(_game.get_state() == STATE_PAUSE) {
			animator.speed = 0f;
			return;
		}

		if(_game.get_state() == STATE_FLY_UP) {
			animator.speed = 0f;
		}else {
			animator.speed = parms.player_anim_speed_min * _game.get_speed_factor();
		}

		Vector2 swipe_dimensions = new Vector2(parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);

		local_frame += Time.deltaTime;
		float sstar_time = Mathf.Sin(star_time * 3.14f) * 0.5f + 0.5f;
		if(star_time > 0)
		{	star_time -= Time.deltaTime * 4f;
		}else
		{	star_time = 0;
		}
		AnimatorStateInfo st = animator.GetCurrentAnimatorStateInfo(0);
		if(double_click_time > 0) {	double_click_time -= Time.deltaTime; }
		bool double_click = false;

		// Prevent character from go down too much
		Vector3 pp = transform.localPosition;
		if(pp.y < -0.125f) {
			pp.y = 0.125f;
			transform.localPosition = pp;
		}

		if(dead == false && _game.get_pause_time() <= 0f && _game.get_state() != STATE_READY_TO_PLAY && _game.get_state() != STATE_AUTO_RUN)	// Input control
		{
			bool use_touchscreen = false;
#if UNITY_WEBPLAYER || UNITY_WEBGL
			use_touchscreen = true;
#elif UNITY_ANDROID
			use_touchscreen = true;
#elif UNITY_IOS
			use_touchscreen = true;
#endif
			if(use_touchscreen)
			{	// TOUCHSCREEN controls
				if(input_class.get_click(0))
				{	Vector2 p = input_class.get_click_pos();	// Current
					if(pressed == false)
					{	if(double_click_time > 0) {	// Double tap
							double_click = true;
							activate_power();
						}else {
							double_click_time = 0.25f;
						}
						pressed = true;
						prev_pos = p;
						swipe = new Vector2(0, 0);
						swiped = false;
					}else
					{	swipe.x += (prev_pos.x - p.x);
						swipe.y += (prev_pos.y - p.y);
						if(swiped == false)
						{	Vector2 centisw = swipe;
							centisw.x /= Screen.width;
							centisw.y /= Screen.height;
							float centiw = Screen.width / Screen.dpi * 2.54f;
							float centih = Screen.height / Screen.dpi * 2.54f;
							if(Screen.dpi != 0) {
								centisw.x *= centiw; centisw.y *= centih;
								swipe_dimensions = new Vector2(parms.player_swipe_h_threshold_cm, parms.player_swipe_v_threshold_cm);
							}else {
								swipe_dimensions = new Vector2(parms.player_swipe_h_threshold, parms.player_swipe_v_threshold);
							}
							if(_game.get_flying_time() <= 0) {
                            	if(centisw.y < -swipe_dimensions.y)
                            	{
									_game.plr_action(ACTION_SWIPE_UP);
									if(_game.get_state() != STATE_FLY_UP) {
                                		go_jump();
									}
                                	swiped = true;
                            	}
                            	if(centisw.y > swipe_dimensions.y)
                            	{	
									_game.plr_action(ACTION_SWIPE_DOWN);
									if(_game.get_state() != STATE_FLY_UP) {
                                		go_dash();
									}
                                	swiped = true;
                            	}
							}
                            if(centisw.x < -swipe_dimensions.x)
                            {
								_game.plr_action(ACTION_SWIPE_RIGHT);
								if(_game.get_state() != STATE_FLY_UP) {
                                	go_right();
								}
                                swiped = true;
                            }
                            else if(centisw.x > swipe_dimensions.x)
                            {
								_game.plr_action(ACTION_SWIPE_LEFT);
								if(_game.get_state() != STATE_FLY_UP) {
                                	go_left();
								}
                                swiped = true;
                            }
						}
						prev_pos = p;
					}
				}else
				{	pressed = false;
					swipe = new Vector2(0, 0);
					swiped = false;
				}
			}else
			{	if(Input.GetKeyDown(KeyCode.Space))
				{	activate_power();
				}
				if(Input.GetKeyDown(KeyCode.LeftArrow))
				{	
					_game.plr_action(ACTION_SWIPE_LEFT);
					if(_game.get_state() != STATE_FLY_UP) {
						go_left();
					}
				}else if(Input.GetKeyDown(KeyCode.RightArrow))
				{	
					_game.plr_action(ACTION_SWIPE_RIGHT);
					if(_game.get_state() != STATE_FLY_UP) {
						go_right();
					}
				}
				if(_game.get_flying_time() <= 0) {
					if(Input.GetKeyDown(KeyCode.UpArrow))
					{	
						_game.plr_action(ACTION_SWIPE_UP);
						if(_game.get_state() != STATE_FLY_UP) {
							go_jump();
						}
					}
					if(Input.GetKeyDown(KeyCode.DownArrow))
					{	_game.plr_action(ACTION_SWIPE_DOWN);
						if(_game.get_state() != STATE_FLY_UP) {
							go_dash();
						}
					}
				}
			}
		}

		if(_game.get_state() != STATE_FLY_UP)
		{	lane = slot;

			if(_game.get_flying_time() <= 0) {
				_game.get_camera().gameObject.GetComponent<camera_run>().roll_side = (lane - h_pos);
			}else {
				_game.get_camera().gameObject.GetComponent<camera_run>().roll_side = lane * 1f;
			}

			h_pos = Mathf.SmoothDamp(h_pos, lane, ref h_spd, parms.player_x_damp, 500);
			roll = Mathf.SmoothDamp(roll, (lane - h_pos)*-parms.player_roll, ref roll_tgt_spd, parms.player_roll_damp, 500);

			_pos.z = plr_z;
			_pos.x = h_pos;

			if(_game.get_flying_time() <= 0) {
				_pos.y = Mathf.Sin(jump_time*3.14f) * (_game.get_doublejump_time() > 0 ? parms.player_double_jump_height : parms.player_jump_height) + 0.001f + jump_start_ground;
			}else {
				_pos.y = Mathf.SmoothDamp(_pos.y, parms.fly_height, ref f_spd, 0.125f, 500);
			}

		}

		if(dead == false)
		{	if(_game.get_state() == STATE_AUTO_RUN) {

				float prev_z = transform.position.z;

				delta = _pos - transform.localPosition;
				delta.z = Time.deltaTime * parms.ground_speed * (parms.game_speed_min*_game.get_speed_factor());
				if(_game.get_flying_time() <= 0 && jump_time <= 0) {
					delta.y = -(10f) * Time.deltaTime;
				}

				control.Move(delta);
			}
			if(_game.get_state() == STATE_RUN) {

				float prev_z = transform.position.z;

				delta = _pos - transform.localPosition;
				delta.z = Time.deltaTime * parms.ground_speed * (parms.game_speed_min*_game.get_speed_factor());
				if(_game.get_flying_time() <= 0 && jump_time <= 0) {
					delta.y = -(10f) * Time.deltaTime;
				}

				control.Move(delta);
				_game.move_forward(transform.position.z-prev_z);
			}
		}else {
			delta.x = delta.z = 0;
			delta.y = (-2f) * Time.deltaTime;
			control.Move(delta);
		}

		if(jump_time > 0)
		{	if(dead == false) {
				jump_time -= Time.deltaTime * (1f/parms.player_jump_time);
				if(jump_time <= 0) {
					end_jump();
				}
			}
		}

		// Check collections
		Transform[] blocks = _game.get_blocks();
		if(dead == false) {
		
			for(int n = 0; n < blocks.Length; n++) { 
				if(blocks[n] == null) {
					continue;
				}

				run_object ro = blocks[n].gameObject.GetComponent<run_object>();
				if(ro != null && ro.type >= OBJ_FRUIT && ro.collect_time <= 0f) {
					if(Vector3.Distance(blocks[n].transform.position, transform.position) < 0.5f) {

						blocks[n].gameObject.transform.parent = _game.get_camera().transform;
						ro._pos = blocks[n].gameObject.transform.localPosition;
						ro._start = ro._pos;
						ro.off = 0;
						ro.collect_time = 0.2f;

						switch(ro.type) {
							case OBJ_FRUIT:
								_game.collect_fruit();
								break;
							case OBJ_LETTER:
								_game.collect_letter(ro.sub_type);
								break;
							case OBJ_MAGNET:
								if(magnet == null) {
									_game.collect_magnet();

									Transform[] children = transform.Find("man").gameObject.GetComponentsInChildren<Transform>();
									foreach(Transform child in children) {
										if(child.name.Contains("L Hand")) {
											hand = child;
											break;
										}
									}

									magnet = Instantiate(prefab_magnet, hand.transform.position, Quaternion.Euler(0,0,0));
									magnet.parent = hand.transform;
									magnet.transform.rotation = Quaternion.Euler(0,0,0);
								}
								break;
							case OBJ_SUPER:
								_game.collect_super();
								jump_time = 0;
								book_jump = false;
								book_dash = false;
								animator.Play("Fly", -1, 0);
								break;
							case OBJ_COIN_BONUS:
								switch(ro.sub_type)
								{
									case 0:
										_game.collect_bonus_coin_double();
										break;
									case 1:
										_game.collect_bonus_coin_triple();
										break;
									case 2:
										_game.collect_bonus_coin_quad();
										break;
								}
								break;
							case OBJ_SCORE_BONUS:
								switch(ro.sub_type)
								{
									case 0:
										_game.collect_bonus_score_double();
										break;
									case 1:
										_game.collect_bonus_score_triple();
										break;
									case 2:
										_game.collect_bonus_score_quad();
										break;
								}
								break;
							case OBJ_DOUBLE_JUMP:
								if(doublejump != null) Destroy(doublejump.gameObject);
								doublejump = Instantiate(prefab_double_jump, new Vector3(0, 0, 0), Quaternion.Euler(0,0,0));
								doublejump.transform.parent = transform;
								doublejump.transform.localPosition = prefab_double_jump.transform.localPosition;
								doublejump.transform.rotation = prefab_double_jump.rotation;
								doublejump.gameObject.GetComponent<ParticleSystem>().Play();
								_game.collect_doublejump();
								break;
						}
						star_time = 1f;
					}
				}
			}
		}
	}

	void OnDestroy()
	{	int i = 1;
		i++;
	}

	void end_jump()						// Clear-up jump sequence
	{	animator.SetBool("jumping", false);
		animator.Play("Run", -1, 0);
		jump_time = 0;
	}

	void activate_power() {

		if(_game.get_power_on() <= 0 || _game.get_state() == STATE_FLY_UP) {
			if(_game.consume_power()) {
				if(shield != null) {
					Destroy(shield.gameObject);
					shield = null;
				}

				_game.plr_action(ACTION_USE_POWER);

				// Activate
				shield = Instantiate(prefab_shields[_gamedata.current_runner], new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 1));
				shield.parent = transform;
				shield.transform.localPosition = prefab_shields[_gamedata.current_runner].localPosition;
				shield.transform.rotation = prefab_shields[_gamedata.current_runner].rotation;
			}
		}
	}

	public void deactivate_power() {

		if(shield != null) {
			Destroy(shield.gameObject);
			shield = null;
		}
	}

	void OnTriggerStay(Collider c) {

		inside_tunnel = true;
	}

	void OnTriggerExit(Collider c) {

		inside_tunnel = false;
	}

	void OnControllerColliderHit (ControllerColliderHit hit)
	{	if(_game.get_flying_time() > 0) {
			return;
		}
		run_object ro = hit.collider.gameObject.GetComponent<run_object>();

		if(hit.normal.y > 0.95f)
        {	if(ro) {
				_game.touching_pattern = ro.pattern;
			}
            if(dead == false && jump_time > 0 && jump_time < 0.5f) {
				end_jump();
			}
			// Dust
			if(jump_time <= 0)
			{	if(on_ground == false) {
					_game.get_camera().GetComponent<camera_run>().handy_time = 1f;
					if(prefab_dust != null) {
						Vector3 dust_pos = transform.position;
						dust_pos.z += 1f;
						Instantiate(prefab_dust, dust_pos, Quaternion.Euler(0,0,0));
					}
				}
				on_ground = true;
				animator.SetBool("jumping", false);
				double_jumped = false;
			}
        }
		if(Mathf.Abs(hit.normal.x) > 0.95f || Mathf.Abs(hit.normal.z) > 0.95f)
        {	if(hit.normal.z < -0.95f)
			{	if(ro == null) {
					die(false);// player dies
				}else {
					switch(ro.type)
					{	case OBJ_TUTORIAL:
							animator.speed = 0f;
							_game.start_tutorial(ro.sub_type);
							Destroy(ro.gameObject);
							break;
						case OBJ_POST_POWER:
						case OBJ_BARRICADE_POWER:
							if(_game.get_power_on() > 0 && ro.undestroyable == false) {
								_game.destroy_obstacle(ro.transform);
								Destroy(ro.gameObject);
							}else {
								die(ro.movement > 0 ? true : false);
								ro.stop();
							}
							break;
						case OBJ_POST:
							if(_game.get_power_on() > 0 && ro.undestroyable == false) {
								_game.destroy_obstacle(ro.transform);
								Destroy(ro.gameObject);
							}else {
                                AnimatorStateInfo inf = animator.GetCurrentAnimatorStateInfo(0);
							    if(inf.nameHash != ht_dash && jump_time <= 0)
							    {	die(false); // player dies
							    }else {
								    hit.collider.enabled = false;
							    }
							}
							break;
						case OBJ_BARRICADE:
							if(_game.get_power_on() > 0 && ro.undestroyable == false) {
								_game.destroy_obstacle(ro.transform);
								Destroy(ro.gameObject);
							}else {
                                AnimatorStateInfo inf = animator.GetCurrentAnimatorStateInfo(0);
								if(inf.nameHash != ht_dash)
								{	die(false); // player dies
								}else {
									hit.collider.enabled = false;
								}
							}
							break;
						default:
							ro.stop();
							die(false); // player dies
							break;
					}
				}
            }
			else if(Mathf.Abs(hit.normal.x) > 0.95f)
			{	if((slot > prev_slot && hit.normal.x < 0) || (slot < prev_slot && hit.normal.x > 0))
				{	if(prefab_dust != null) {
						Vector3 dust_pos = hit.point;
						dust_pos.z += 1f;
						Instantiate(prefab_dust, dust_pos, Quaternion.Euler(0,0,0));
					}
					go_pull_back();
				}
			}
        }
	}

	public void spawn()
	{	control = gameObject.GetComponent<CharacterController>();
		input_class = gameObject.GetComponent<input>();
		inside_tunnel = false;
		on_ground = true;
		double_jumped = false;
		animator = transform.Find("man").gameObject.GetComponent<Animator>();
		animator.SetBool("jumping", false);
		ht_run = Animator.StringToHash("Base Layer.Run");
		ht_dash = Animator.StringToHash("Base Layer.Dash");
		dead = false;
		look_back_wait = 3 + Random.value*3;
		look_back = 0f;

		if(magnet != null) {
			Destroy(magnet.gameObject);
			magnet = null;
		}

		slot = 0;
		h_pos = 0;			// player position
		h_spd = 0;
		jump_time = 0 ;		// progress of jump in the range 0..1
		local_frame = 0;	// internal frame counter
		roll = 0;			// screen roll of player
		roll_tgt_spd = 0;
		roll_side = 0;
		star_time = 0;
		swipe = prev_pos = new Vector2(0,0);
		pressed = false;
		swiped = false;

		Transform[] children = transform.Find("man").gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform child in children) {
			if(child.name.Contains("L Hand")) {
				hand = child;
				break;
			}
		}

		animator.Play("Run", -1, 0);
		double_click_time = 0;
		jump_start_ground = 0.08f;	// Jump start Y (before jump sequence executes)
		transform.localPosition = new Vector3(0, jump_start_ground, plr_z);
	}

	public void die(bool moving)
	{	if(dead == true) {
			return;
		}

		// Disable possible power-up protection
		deactivate_power();

		// Remove magnet
		if(magnet != null) {
			Destroy(magnet.gameObject);
			magnet = null;
		}
		// Move
		if(moving) {
			animator.Play("Air Die");
			dynamic_dead = true;
		}else {
			dynamic_dead = false;
			animator.Play("Die");
		}

		// Start death sequence
		dead = true;
		_game.tremble_cam();
		_game.die();
	}
}
