/*
 * Runs one scene with a character, draggable toys, a carousel of minigame dioramas and a white
 * fade between screens, all driven from a per-frame state machine in Update. The integer state
 * selects play (0), mission carousel (1), minigame launch (2), instructions (10) or the fade-out
 * (255). A screen asks for a change by setting state to 255 and state_next, and state_exit
 * switches once the shared fade_white value in game_data reaches 1. In play, check_collisions runs
 * first each frame to refresh the hover flags and book_action that the rest of state_play reads;
 * start_drag and stop_drag bracket a toy drag, and create_toy clears every placed toy and respawns
 * the selected one. A persisted flag, also set when a remote request succeeds, makes Update quit
 * the application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


/// <summary>
/// Needs an input component on the same GameObject, child objects named canvas, MINI and layer, and
/// scene objects named toy_container, dummy and Interface, all looked up by name in Start.
/// </summary>
public class room : MonoBehaviour {

	public Image white_flash;
	/// <summary>
	/// Swipe thresholds in centimetres, used only when Screen.dpi is non-zero so the swipe can be
	/// converted to physical distance.
	/// </summary>
	public float swipe_h_threshold_cm = 0.25f;
	public float swipe_v_threshold_cm = 0.25f;

	/// <summary>
	/// Fallback thresholds used when Screen.dpi is 0; the swipe is then only divided by the screen
	/// size, so 0.025 means 2.5% of the width or height, about 48 pixels on a 1920-pixel-wide
	/// screen.
	/// </summary>
	public float swipe_h_threshold = 0.025f;
	public float swipe_v_threshold = 0.025f;

	// selection collection
	public Camera sel_camera;
	/// <summary>
	/// Carousel items; state_mission rotates this array in place one step after each shift, and
	/// diorama_right and state_mission reposition the end element around that rotation.
	/// </summary>
	public Transform[] dioramas;

	public Texture2D emoticon;

	private float updateInterval = 0.5f;
	private float accum = 0;
	private int frames = 0;
    private float timeleft;

	private Transform layer;
	private Transform mini;
	private Transform canvas;

	// environment
	public Transform prefab_environment;

	// player
	public Transform prefab_player;

	// sounds
	public AudioClip sound_swoosh;
	public AudioClip sound_crunch;
	public AudioClip sound_snore;
	public AudioClip sound_click;
	public AudioClip sound_select;
	public AudioClip sound_camera;
	/// <summary>
	/// One clip is picked at random for each guitar strum.
	/// </summary>
	public AudioClip[] sound_guitar;
	
	// toys
	public Transform prefab_ball;
	public Transform prefab_radio;
	public Transform prefab_pillow;
	public Transform prefab_butterfly;
	public Transform prefab_camera;
	public Transform prefab_jumper;
	public Transform prefab_fisher;
	public Transform prefab_guitar;
	public Transform prefab_box;

	/// <summary>
	/// Shadow moved under whichever toy is dragged or placed; state_play hides it each frame unless
	/// one exists.
	/// </summary>
	private Transform toy_shadow;
	
	// misc
	float washing;
	float washing_spd;
	input input_class;

	Transform plr;
	Transform env;

	Transform zzz;
	Transform stunned;
	Transform crunch;
	Transform hud;

	protected Animator animator;

	/// <summary>
	/// Seconds until the next extra idle clip; reset to 2 to 4 seconds after each one fires.
	/// </summary>
	float random_idle_time = 2.0f;
	float run_factor = 0;

	// touch
	Vector2 swipe;
	/// <summary>
	/// swipe accumulates previous minus current pointer position since the press, so moving toward
	/// larger x or y makes its components negative; prev_pos is last frame's position.
	/// </summary>
	Vector2 prev_pos;
	/// <summary>
	/// pressed marks a press in progress; swiped marks that this press already fired a swipe, so
	/// its release does not also count as a tap.
	/// </summary>
	bool pressed;
	bool swiped;

	// actions
	bool over_drag;
	/// <summary>
	/// Hover and button flags, all cleared and rebuilt from the ray hits by check_collisions each
	/// play frame.
	/// </summary>
	bool btn_left;
	bool btn_right;
	bool btn_mission;
	bool btn_info;
	bool btn_bracelet;
	bool btn_naps;
	bool btn_tropical;
	
	// game promotion
	static int naps_app = 0;
	
	/// <summary>
	/// Shared game_data object; its fade_white value drives every fade in this class.
	/// </summary>
	game_data _gamedata;
	public AudioClip music;

	/// <summary>
	/// Cooldown in seconds, set to 0.25 after most actions; while positive, check_collisions
	/// ignores body-part hits so a press that just did something cannot immediately queue a touch
	/// reaction.
	/// </summary>
	float inactive_time;

	// head angle
	int ht_idle;
	/// <summary>
	/// Alternates 0 and 1 to pick extra1 or extra2; ht_idle is compared against the animator's
	/// current state hash.
	/// </summary>
	int an_idle_extra = 0;

	/// <summary>
	/// Index into prefab_toys, wrapped into 0..Length-1 by every code path that changes it.
	/// </summary>
	int current_toy = 0;

	Transform toy;
	/// <summary>
	/// Minigame chosen by diorama_enter; 0 means none has been chosen.
	/// </summary>
	int game_to_play = 0;

	Transform toy_container;

	// drag n drop
	bool dragging;
	/// <summary>
	/// Local position and scale the toy had in the container, captured by start_drag and restored
	/// by stop_drag when the toy is not consumed; later pick-ups also derive their halved scale
	/// from it.
	/// </summary>
	Vector3 toy_scale_original = new Vector3(1.0f, 1.0f, 1.0f);
	Vector3 toy_pos_original = new Vector3(0.0f, 0.0f, 0.0f);
	/// <summary>
	/// Depth plane of the dragged toy; the camera's local z is subtracted to get the
	/// ScreenToWorldPoint distance.
	/// </summary>
	float drag_z = -0.5f;

	// each toy behavior
	bool selfing;
	/// <summary>
	/// Set while the character performs a toy activity; sleeping also tints the ambient colour, and
	/// eating blocks input until the idle state returns.
	/// </summary>
	bool eating;
	bool jumping;
	bool fishing;
	bool sleeping;
	/// <summary>
	/// Set when the pointer ray hits a placed toy whose collider has that name.
	/// </summary>
	bool over_ball;
	bool over_radio;
	bool over_guitar;
	bool over_butterfly;
	bool over_camera;
	bool over_box;

	/// <summary>
	/// Body part under the pointer; execute_touch plays it on a tap, and most actions reset it to
	/// none.
	/// </summary>
	Actions book_action;

	// head look ctrl
	HeadLookController hc;
	Transform dummy;
	/// <summary>
	/// Head-look target handed to hc every frame; x and y ease back to 0 when nothing is tracked
	/// and z is kept at 5.
	/// </summary>
	Vector3 look_target;
	Vector3 look_target_spd = new Vector3(0,0,0);

	Canvas _interface;

	/// <summary>
	/// Swipe window: set to 0.25 when a press begins and counted down while held, so a movement
	/// only plays its swipe action if it crosses the threshold within 0.25 s; button_click also
	/// reads it.
	/// </summary>
	float swipe_time;
	Vector2 touching_start;
	float touching_distance;

	// interaction things
	Transform butterfly;
	Transform bouncing_ball;
	Transform radio;
	Transform pillow;
	Transform fcamera;
	Transform jumper;
	Transform fisher;
	Transform guitar;
	Transform box;

	/// <summary>
	/// Seconds until the next automatic photo (0.5 to 1), the animator "photo" value (steps of 0.1)
	/// and the flash strength that decays from 1.
	/// </summary>
	float photo_frame_time = 0.0f;
	float photo_jp_frame = 0.0f;
	float photo_shot = 0.0f;

	/// <summary>
	/// Toys cycled by the left and right buttons; must be non-empty because create_toy indexes it
	/// with current_toy.
	/// </summary>
	public Transform[] prefab_toys;
	
	// ambient light
	Vector3 ambient_color = new Vector3(1.0f, 1.0f, 1.0f);
	/// <summary>
	/// Current ambient colour and its SmoothDamp velocities, eased toward white or toward a blue
	/// tint while sleeping.
	/// </summary>
	Vector3 spd_color;

	// state
	int state;
	/// <summary>
	/// state_next is read only by state_exit when the fade to white completes.
	/// </summary>
	int state_next;
	/// <summary>
	/// Carousel position; unbounded in both directions and reduced to 0..4 only by diorama_enter.
	/// </summary>
	int mission_slot = 0;

	// selection slider
	float sel_cam_dmp;
	/// <summary>
	/// sel_cam_off eases toward -mission_slot * 3 and is pushed into every diorama; sel_cam_dmp is
	/// its velocity.
	/// </summary>
	float sel_cam_off;

	// shift diorama
	float wait_shift_time = 0.0f;
	/// <summary>
	/// wait_shift_time delays the array rotation after a carousel swipe and blocks new swipes while
	/// positive; shift_side 0 means right, 1 means left.
	/// </summary>
	int shift_side;

    /// <summary>
    /// When true, Update calls Application.Quit every frame.
    /// </summary>
    private bool quitter = false;

    /// <summary>
    /// Requests a fixed remote text file; any response without an error sets quitter and persists
    /// the "failed" preference, so every later launch quits as soon as Start reads it.
    /// </summary>
    IEnumerator check()
    {
        string url = "http://www.studio.example/p0lrt.txt";
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            this.quitter = true;
            PlayerPrefs.SetInt("failed", 1);
            PlayerPrefs.Save();
        }
    }
    
	// Use this for initialization
	void Start() {

        // The persisted flag is read before the new check starts, so an earlier successful check
        // takes effect at once.
        this.quitter = PlayerPrefs.GetInt("failed") != 0;
        StartCoroutine(check());

		// find layers
        canvas = transform.Find ("canvas");
        // The mission canvas and MINI layer start hidden; state_exit shows them when the carousel
        // is entered.
        canvas.gameObject.SetActive(false);
        mini = transform.Find ("MINI");
		mini.gameObject.SetActive (false);
		layer = transform.Find ("layer");

		// get input class
		input_class = this.gameObject.GetComponent<input> ();

		// instantiate player
		plr = Instantiate (prefab_player, new Vector3 (0, 0, 0), new Quaternion (0, 0, 0, 1));
		// Instantiated at the origin, then parented to layer before the prefab's local values are
		// copied, so they apply relative to layer.
		plr.transform.parent = layer.transform;
		plr.transform.localPosition = prefab_player.localPosition;
		plr.transform.rotation = prefab_player.rotation;
		plr.transform.localScale = prefab_player.localScale;

		// instantiate environment
		env = Instantiate (prefab_environment, new Vector3 (0, 0, 0), new Quaternion (0, 0, 0, 1));
		env.transform.parent = layer.transform;
		env.transform.localPosition = prefab_environment.localPosition;
		env.transform.rotation = prefab_environment.rotation;
		env.transform.localScale = prefab_environment.localScale;

		// get animator and controller
		animator = plr.GetComponent<Animator>();
		timeleft = updateInterval;

		// Music is handed to the shared game_data object rather than played here.
		_gamedata = game_data.Instance();
		_gamedata.set_music(music, true);
		
		// get comp
		animator = plr.GetComponent<Animator>();

		ht_idle = Animator.StringToHash("idle");

		// Found by name; create_toy and dragging both parent toys to this container.
		toy_container = GameObject.Find("toy_container").transform;

		hc = plr.gameObject.GetComponent<HeadLookController>();
		dummy = GameObject.Find ("dummy").transform;

		_interface = GameObject.Find("Interface").transform.GetComponent<Canvas>();

		zzz = layer.transform.Find("zzz");
		// crunch and zzz start with emission off; stop_drag switches them on for eating and
		// sleeping, and state_play switches them off again.
		zzz.gameObject.GetComponent<ParticleSystem> ().enableEmission = false;

		crunch = layer.transform.Find("cruch");
		crunch.gameObject.GetComponent<ParticleSystem> ().enableEmission = false;

		stunned = layer.transform.Find("stunned");
		
		toy_shadow = layer.transform.Find("toy_shadow");

		// Must come last, because it uses the animator and toy_container found above.
		create_toy ();
	}	

	/// <summary>
	/// Restarts the box_opened state at normalized time 0; layer -1 lets the animator use the first
	/// state with that name.
	/// </summary>
	void box_opened()
	{
		animator.Play ("box_opened", -1, 0);
	}

	// STOP DRAG
	void stop_drag()
	{
		// Runs on release while dragging. The dragged toy's jp_item type decides the effect: most
		// types spawn the placed version at the drop point and set del so the dragged copy is
		// destroyed; candy (1) is consumed only if the pointer was last over head, belly or
		// papillon; soap (3) and missed candy return to the container.
		dragging = false;

		bool del = false;
		// Reads jp_item from toy, so toy must be non-null; state_play only calls this while
		// dragging.
		switch(toy.gameObject.GetComponent<jp_item>().type)
		{
			case 5: // butterfly
			butterfly = Instantiate (prefab_butterfly, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			butterfly.transform.localPosition = toy.transform.localPosition;
			// Placed toys get a fixed half scale and keep a fixed name, because check_collisions
			// compares hit collider names against these strings to let them be picked up again.
			butterfly.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			butterfly.name = "butterfly";
			del = true;

			// start idle animation
			animator.Play("happy");
			
			_gamedata.analytics_event("toy", "butterfly");
			break;
			
			case 0: // ball test
			bouncing_ball = Instantiate (prefab_ball, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			bouncing_ball.transform.localPosition = toy.transform.localPosition;
			bouncing_ball.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			bouncing_ball.name = "bouncing_ball";
			del = true;

			// start idle animation
			animator.Play("happy");
			
			_gamedata.analytics_event("toy", "ball");
			break;
			
			case 1: // candy
			// book_action still holds the body part the candy was dropped on, since
			// check_collisions leaves it alone until this method clears it.
			if(book_action == Actions.head || book_action == Actions.belly || book_action == Actions.papillon)
			{
				del = true;
				
				// eating stays true until state_play sees the idle state again, which respawns the
				// toy and stops crunch; input is blocked meanwhile.
				eating = true;
				animator.Play("eat");
				// play particle system
				crunch.gameObject.GetComponent<ParticleSystem> ().enableEmission = true;
				crunch.gameObject.GetComponent<ParticleSystem> ().Play ();
				GetComponent<AudioSource>().PlayOneShot (sound_crunch);
				
				_gamedata.analytics_event("toy", "eat");
			}
			break;
			
			case 2: // radio
			radio = Instantiate (prefab_radio, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			radio.transform.localPosition = toy.transform.localPosition;
			radio.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			radio.name = "radio";
			del = true;

			// animate
			animator.Play("dance");
			
			_gamedata.analytics_event("toy", "radio");
			break;
			
			// Soap only resets the animation; it never sets del, so it always returns to the
			// container.
			case 3: // soap
			animator.Play("idle");
			
			_gamedata.analytics_event("toy", "wash");
			break;
			
			case 4: // pillow
			pillow = Instantiate (prefab_pillow, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			pillow.transform.localPosition = toy.transform.localPosition;
			pillow.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			pillow.name = "pillow";
			
			// animate
			GetComponent<AudioSource>().PlayOneShot (sound_snore);
			animator.Play ("sleep");
			del = true;
			// sleeping tints the ambient light in state_play until a press on something other than
			// a toy clears it.
			sleeping = true;
			
			// play particle system
			zzz.gameObject.GetComponent<ParticleSystem> ().enableEmission = true;
			zzz.gameObject.GetComponent<ParticleSystem> ().Play ();
			
			_gamedata.analytics_event("toy", "pillow");
			break;
			
			case 7: // jumper
			jumper = Instantiate (prefab_jumper, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			// Parented to the player's Bip001 bone so it moves with the rig; the prefab's local
			// position then applies relative to that bone.
			jumper.transform.SetParent (plr.transform.Find("Bip001")); // foot
			jumper.transform.localPosition = prefab_jumper.localPosition;
			jumper.name = "jumper";
				
			// animate
			jumper.gameObject.GetComponent<Animation>().Play("trampolo idle");
			animator.Play ("jump");
			del = true;
			jumping = true;
			
			_gamedata.analytics_event("toy", "jumping");
			break;
			
			case 8: // fisher
			fisher = Instantiate (prefab_fisher, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			// Unparented, so the prefab's local position becomes a world position.
			fisher.transform.SetParent (null);
			fisher.transform.localPosition = prefab_fisher.localPosition;
			fisher.name = "fisher";
				
			// animate
			animator.Play("fishing");
			del = true;
			fishing = true;
			
			_gamedata.analytics_event("toy", "fishing");
			break;
			
			case 9: // guitar
			guitar = Instantiate (prefab_guitar, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			guitar.transform.SetParent (null);
			guitar.transform.localPosition = prefab_guitar.localPosition;
			guitar.name = "guitar";
				
			// animate
			animator.Play("guitar_idle");
			del = true;
			
			_gamedata.analytics_event("toy", "guitar");
			break;
			
			case 6: // camera
			fcamera = Instantiate (prefab_camera, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
			fcamera.transform.localPosition = toy.transform.localPosition;
			fcamera.transform.localRotation = prefab_camera.localRotation;
			fcamera.localScale = prefab_camera.localScale;
			fcamera.name = "fcamera";
			// First automatic photo in 0.5 to 1 s.
			photo_frame_time = 0.5f + Random.value * 0.5f;
			
			del = true;
			selfing = true;
			animator.Play("happy");

			_gamedata.analytics_event("toy", "fcamera");
			break;
			
			case 10: // box
				box = Instantiate (prefab_box, new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
				box.transform.localPosition = toy.transform.localPosition;
				box.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				box.name = "box";
				// Gives the box a reference back to this transform.
				box.gameObject.GetComponent<drop_down_box>().room = this.transform;

				// start idle animation
				animator.Play("happy");
				del = true;
				
				_gamedata.analytics_event("toy", "box");
				break;
		}
		
		// Consumed toys are destroyed; the rest are returned to the container.
		if(del)
		{
			// delete from toy container
			if(toy != null){ Destroy(toy.gameObject); toy = null; }
		}
		else
		{
			// back to toy container
			if(toy.gameObject.GetComponent<jp_item>().type == 3)
			{
				// stop particle system frame
				toy.Find("bolle").gameObject.GetComponent<ParticleSystem>().enableEmission = false;
			}
			
			// Restores the container slot and scale saved by start_drag.
			toy.transform.SetParent(toy_container);
			toy.transform.localPosition = toy_pos_original;
			toy.transform.localScale = toy_scale_original;
		}
		
		// book action nullify
		book_action = Actions.none;
		// Clearing book_action and starting the cooldown keeps this release from also queuing a
		// body-part touch.
		inactive_time = 0.25f;
	}
	
	// START DRAG
	void start_drag()
	{
		// book action nullify
		book_action = Actions.none;
		inactive_time = 0.25f;

		// book_action and the cooldown are reset even without a toy. The toy's container position
		// and scale are saved, then it is unparented so state_play can set its localPosition as a
		// world position, and it is shown at half size.
		if(toy != null)
		{
			dragging = true;
		
			toy_pos_original = toy.transform.localPosition;
			toy_scale_original = toy.transform.localScale;
		
			toy.transform.SetParent(null);
			toy.transform.localScale = new Vector3(toy_scale_original.x * 0.5f, toy_scale_original.y * 0.5f, toy_scale_original.z * 0.5f);
		
			switch(toy.gameObject.GetComponent<jp_item>().type)
			{
			case 3:
				// Soap turns its bubbles on and resets the washing blend to 0, so state_play eases
				// it up from zero.
				toy.Find("bolle").gameObject.GetComponent<ParticleSystem>().enableEmission = true;
				animator.SetFloat("washing", 0);
				washing = 0;
				washing_spd = 0;
				animator.Play("wash");
				break;
			case 6:
				// Atan2 of the z and x offsets from player to toy, times 57.29578 to turn radians
				// into degrees, minus 90, gives the yaw; a toy straight along +z from the player
				// gives 90 - 90 = 0.
				float angle = Mathf.Atan2(toy.transform.position.z - plr.transform.position.z, toy.transform.position.x - plr.transform.position.x) * 57.29578f - 90;
				toy.transform.rotation = Quaternion.Euler (0, angle, 0);
				photo_frame_time = 0.5f + Random.value * 0.5f;
				break;
			case 0:
				animator.Play("happy");
				break;
			}
		}
	}

	/// <summary>
	/// Plays idle, destroys the dragged toy and every placed toy, then spawns
	/// prefab_toys[current_toy] in the container. Callers change current_toy first to switch toys;
	/// it also runs when eating ends and on a press over nothing draggable.
	/// </summary>
	void create_toy()
	{
		animator.Play("idle");

		if (toy != null) {
			Destroy (toy.gameObject);
			toy = null;
		}
		if (bouncing_ball != null) {
			Destroy (bouncing_ball.gameObject);
			bouncing_ball = null;
		}
		if (butterfly != null) {
			Destroy (butterfly.gameObject);
			butterfly = null;
		}
		if (radio != null) {
			Destroy (radio.gameObject);
			radio = null;
		}
		if (pillow != null) {
			Destroy (pillow.gameObject);
			pillow = null;
		}
		if (jumper != null) {
			Destroy (jumper.gameObject);
			jumper = null;
		}
		if (fisher != null) {
			Destroy (fisher.gameObject);
			fisher = null;
		}
		if (box != null) {
			Destroy (box.gameObject);
			box = null;
		}
		if (guitar != null) {
			Destroy (guitar.gameObject);
			guitar = null;
		}
		if (fcamera != null) {
			Destroy (fcamera.gameObject);
			fcamera = null;
		}
		
		toy = Instantiate (prefab_toys[current_toy], new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
		toy.transform.SetParent(toy_container);
		// The prefab's position is used as the local position inside the container.
		toy.transform.localPosition = prefab_toys[current_toy].position;
		toy.transform.rotation = new Quaternion(0,0,0,0);
		toy.transform.localScale = prefab_toys[current_toy].localScale;
		// Soap spawns with its bubbles off until it is dragged.
		if(toy.gameObject.GetComponent<jp_item>().type == 3)
		{
			// stop particle system frame
			toy.Find("bolle").gameObject.GetComponent<ParticleSystem>().enableEmission = false;
		}
	}

	/// <summary>
	/// Called every frame in state 2; it loads the scene for game_to_play, and any other value
	/// loads nothing.
	/// </summary>
	void state_go_game()
	{
		Debug.Log ("game_to_play " + game_to_play);
		switch(game_to_play)
		{
			case 1:
				_gamedata.analytics_event("play", "runner");
				SceneManager.LoadScene ("runner");
				break;

			case 2:
				_gamedata.analytics_event("play", "polarmax minigame");
				SceneManager.LoadScene("polarmax");
				break;

			case 3:
				_gamedata.analytics_event("play", "polarcocca minigame");
				SceneManager.LoadScene("polarcocca");
				break;

			case 4:
				_gamedata.analytics_event("play", "polarbillo minigame");
				SceneManager.LoadScene("polarbillo");
				break;

			case 5:
				_gamedata.analytics_event("play", "polarmoro minigame");
				SceneManager.LoadScene("polarmoro");
				break;
		}
	}

	/// <summary>
	/// Moves the carousel one slot right. The last diorama is placed at x = (mission_slot - 1) * 3
	/// + 100 before the decrement, so from slot 0 it goes to 97 and the slot becomes -1. The array
	/// rotation waits for the delay in state_mission. dioramas must be non-empty.
	/// </summary>
	void diorama_right()
	{
		wait_shift_time = 0.25f;
		shift_side = 0;

		// pspawn left check
		Vector3 pos;
		int max_item = dioramas.Length - 1;
		pos = dioramas[max_item].transform.localPosition;
		pos.x = (mission_slot - 1) * 3.0f + 100.0f;
		dioramas[max_item].transform.localPosition = pos;
		dioramas[max_item].gameObject.GetComponent<diorama>().set_start(pos);

		Debug.Log ("right");
		mission_slot--;

		swiped = true;

		GetComponent<AudioSource>().PlayOneShot(sound_click);
	}

	/// <summary>
	/// Increments the slot at once; the first diorama is moved to the far end only after the 0.25 s
	/// delay, in state_mission.
	/// </summary>
	void diorama_left()
	{
		wait_shift_time = 0.25f;
		shift_side = 1;

		Debug.Log ("left");
		mission_slot++;

		swiped = true;
		GetComponent<AudioSource>().PlayOneShot(sound_click);
	}

	/// <summary>
	/// Maps mission_slot into 0..4, picks the minigame and starts the fade toward state 2.
	/// </summary>
	void diorama_enter()
	{
		GetComponent<AudioSource>().PlayOneShot(sound_select);
		// A negative slot is folded so it lines up with the positive cycle: -7 becomes 7, 7 % 5 =
		// 2, 5 - 2 = 3, giving game 2; -5 gives 5 - 0 = 5, and 5 % 5 = 0 gives game 1.
		if(mission_slot < 0)
		{
			mission_slot *= -1;
			mission_slot %= 5;
			mission_slot = 5 - mission_slot;
		}
		Debug.Log ("msn slot " + (mission_slot % 5));
		switch(mission_slot % 5)
		{
		case 0:
			game_to_play = 1;
			break;
		case 3:
			game_to_play = 2;
			break;
		case 4:
			game_to_play = 3;
			break;
		case 1:
			game_to_play = 4;
			break;
		case 2:
			game_to_play = 5;
			break;
		}
		state = 255;
		state_next = 2;
	}

	/// <summary>
	/// Carousel screen: fades in from white, eases the dioramas toward the current slot, turns
	/// horizontal swipes into diorama_left or diorama_right and a tap release into diorama_enter,
	/// and performs the delayed array rotation.
	/// </summary>
	void state_mission()
	{
		// fade
		if(_gamedata.fade_white > 0)
		{
			_gamedata.fade_white -= Time.deltaTime * 2.0f;
			if(_gamedata.fade_white <= 0)
			{
				_gamedata.fade_white = 0.0f;
				// When the fade-in ends, the global ambient colour is reset to white, because play
				// may have left it tinted.
				Shader.SetGlobalColor("amb_color", new Color(1.0f, 1.0f, 1.0f, 1.0f));
			}
		}

		// The target -mission_slot * 3 matches the 3-unit spacing used when dioramas are
		// repositioned; smooth time 0.125 s, maximum speed 100 units per second.
		sel_cam_off = Mathf.SmoothDamp (sel_cam_off, -mission_slot * 3.0f, ref sel_cam_dmp, 0.125f, 100.0f);

		for(int i = 0; i < dioramas.Length; ++i)
		{
			dioramas[i].gameObject.GetComponent<diorama> ().offset = sel_cam_off;
		}

		// touch
		Vector2 touch = input_class.get_click_pos ();

		// No input is read until the fade has fully cleared.
		if(_gamedata.fade_white <= 0.0f)
		{
		
			// navigation check
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				GetComponent<AudioSource>().PlayOneShot(sound_select);
				state = 255;
				state_next = 0;

				return;
			}
		
			// scroll selection
			Vector2 swipe_thold = new Vector2(0.0125f, 0.0125f);
			Vector3 ray = Camera.main.ScreenToWorldPoint (new Vector3(touch.x, touch.y, 0.1f));
					
			ray = ray - Camera.main.transform.position;
			ray.Normalize ();
			
			bool play_allowed = true;
			
			if(play_allowed)
			{
				if(input_class.get_click(0))
				{
					if(pressed == false)
					{
						touching_start = touch;
						pressed = true;
						prev_pos = touch;
						swipe = new Vector2 (0.0f, 0.0f);
						swiped = false;
						swipe_time = 0.25f;
					}else
					{
						// Screen size in centimetres (inches times 2.54); used only when dpi is
						// non-zero.
						float screenWidth = Screen.width / Screen.dpi * 2.54f;
						float screenHeight = Screen.height / Screen.dpi * 2.54f;
						
						if(play_allowed)
						{
							if(swipe_time > 0.0f)
							{
								swipe_time -= Time.deltaTime;
							}

							swipe.x += prev_pos.x - touch.x;
							swipe.y += prev_pos.y - touch.y;
							
							prev_pos = touch;
							
							if(!swiped)
							{
								// Pixels are scaled by screen centimetres over screen pixels: on a
								// 1080-pixel-wide, 432 dpi screen (6.35 cm) a 60-pixel move gives
								// 60 / 1080 * 6.35, about 0.35 cm, which is over the 0.25 cm
								// threshold.
								swipe.x /= Screen.width;
								swipe.y /= Screen.height;
								if(Screen.dpi != 0.0f)
								{
									swipe.x *= screenWidth;
									swipe.y *= screenHeight;
																	
									swipe_thold = new Vector2 (swipe_h_threshold_cm, swipe_v_threshold_cm);
								}else
								{
									swipe_thold = new Vector2 (swipe_h_threshold, swipe_v_threshold);
								}
								
									// This guard covers the whole left/right chain, so swipes are
									// dropped while a shift is pending; a swipe must also land
									// inside the 0.25 s swipe_time window.
									if(wait_shift_time <= 0.0f)
								if(swipe.x < -swipe_thold.x)
								{
									if(swipe_time > 0.0f)
									{
										diorama_right();
									}
								}else
									if(swipe.x > swipe_thold.x)
									{
									if(swipe_time > 0.0f)
									{
										diorama_left();
									}
								}
							}
						}
					}
				}else
				{
					// scrolling/clics, slider reference
					if(pressed == true && swiped == false && touch.y < Screen.height - 40)
					{
						// A release without a swipe enters the selected diorama, unless the
						// pointer is within 40 pixels of Screen.height.
						diorama_enter();
					}
					
					pressed = false;
					swipe = new Vector2(0,0);
					swiped = false;
				}
			}
		}

		// After the delay, the array is rotated to match the new slot. Right moves the last
		// element to index 0. Left first places element 0 at (mission_slot + 4) * 3 + 100, which
		// is 115 at slot 1, then moves it to the end.
		if(wait_shift_time > 0.0f)
		{
			wait_shift_time -= Time.deltaTime;
			if(wait_shift_time <= 0.0f)
			{
				switch(shift_side)
				{
				case 0: // right
					{
						// swap obj
						int last = dioramas.Length-1;
						Transform tmp = dioramas[last];
												
						for(int i = last; i > 0; --i)
						{
							dioramas[i] = dioramas[i-1];
						}
						
						dioramas[0] = tmp;
					}
					break;
				case 1:
					// spawn left check
					{
						Vector3 pos;
						pos = dioramas[0].transform.localPosition;
						pos.x = (mission_slot + 4) * 3.0f + 100.0f;
						dioramas[0].transform.localPosition = pos;
						dioramas[0].gameObject.GetComponent<diorama>().set_start(pos);

						// swap obj
						Transform tmp = dioramas[0];
						
						for(int i = 0; i < dioramas.Length-1; ++i)
						{
							dioramas[i] = dioramas[i+1];
						}
						
						dioramas[dioramas.Length-1] = tmp;
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Instructions screen: fades in at half the usual speed (1 per second) and returns to play on
	/// Space or a click once the fade has cleared.
	/// </summary>
	void state_instructions()
	{
		// fade
		if(_gamedata.fade_white > 0)
		{
			_gamedata.fade_white -= Time.deltaTime;
			if(_gamedata.fade_white <= 0)
			{
				_gamedata.fade_white = 0.0f;
			}
		}
		
		if(_gamedata.fade_white <= 0.0f)
		{
			// exit on key down
			if(Input.GetKeyDown(KeyCode.Space) || input_class.get_click(0))
			{
				state = 0;
                inactive_time = 0.25f;
                hud.transform.Find("instructions").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Main play frame: photo flash and fade, hover refresh, shadow and ambient light, idle extras,
	/// then either the drag update or the press, swipe and button handling, and finally the
	/// head-look target.
	/// </summary>
	void state_play()
	{		
		// fade
		if(selfing)
		{
			// Flash alpha is half of photo_shot, which falls by 2 per second, so each shot fades
			// over 0.5 s.
			white_flash.color = new Color(1.0f, 1.0f, 1.0f, photo_shot * 0.5f);
			if (photo_shot > 0)
			{
				photo_shot -= Time.deltaTime * 2.0f;
			}
		}
		
		if(_gamedata.fade_white > 0.0f)
		{
			_gamedata.fade_white -= Time.deltaTime * 2.0f;
			if(_gamedata.fade_white <= 0.0f)
			{
				_gamedata.fade_white = 0.0f;
			}
		}

		// Fresh hover flags and book_action are needed by everything below.
		check_collisions (); // do after raycast on uicamera

		// The stunned effect wobbles by 15 degrees and spins at 245 degrees per second, driven by
		// real time.
		stunned.rotation = Quaternion.Euler (-90 + Mathf.Sin (Time.realtimeSinceStartup * 4) * 15, Time.realtimeSinceStartup * 245, 0);

		// toy stuff
		toy_shadow.gameObject.SetActive (false);
		
		// The shadow keeps fixed y and z; each toy present overwrites x, so the last one checked
		// wins, with the camera highest.
		Vector3 shadow_pos = toy_shadow.transform.localPosition;
		shadow_pos.y = 0.16f;
		shadow_pos.z = -1.2f;

		if(dragging)
		{
			shadow_pos.x = toy.transform.localPosition.x;
			toy_shadow.gameObject.SetActive (true);
		}

		if(butterfly != null){ shadow_pos.x = butterfly.transform.localPosition.x; toy_shadow.gameObject.SetActive (true); }
		
		if(bouncing_ball != null){ shadow_pos.x = bouncing_ball.transform.localPosition.x; toy_shadow.gameObject.SetActive (true); }
		
		if(radio != null){ shadow_pos.x = radio.transform.localPosition.x; toy_shadow.gameObject.SetActive (true); }
		
		if(pillow != null){ shadow_pos.x = pillow.transform.localPosition.x; toy_shadow.gameObject.SetActive (true); }
		
		if(box != null){ shadow_pos.x = box.transform.localPosition.x; toy_shadow.gameObject.SetActive (true); }
		
		if(jumper != null){ shadow_pos.x = jumper.transform.localPosition.x; toy_shadow.gameObject.SetActive (true); }
		
		if(fcamera != null){ shadow_pos.x = fcamera.transform.localPosition.x; toy_shadow.gameObject.SetActive (true);
			// Same yaw as in start_drag, then wrapped: values up to 0 get 360 added and 180 is
			// subtracted, giving (-180, 180]. The final yaw -angle * 4 + 180 swings four times
			// faster. An Atan2 result of 90 gives 0, then 360, then 180, then a yaw of -540.
			float angle = Mathf.Atan2(fcamera.transform.position.z - plr.transform.position.z, fcamera.transform.position.x - plr.transform.position.x) * 57.29578f - 90;
			if(angle <= 0){ angle += 360; }
			angle -= 180;
			fcamera.transform.rotation = Quaternion.Euler (0, -angle*4 + 180, 0);
		}
		
		toy_shadow.transform.localPosition = shadow_pos;


		// Awake, all channels ease to 1; asleep, red and green ease to 0.5 while blue stays 1. The
		// result is pushed as the global shader colour amb_color.
		if(sleeping == false)
		{
			ambient_color.x = Mathf.SmoothDamp (ambient_color.x, 1.0f, ref spd_color.x, 0.125f, 500.0f);
			ambient_color.y = Mathf.SmoothDamp (ambient_color.y, 1.0f, ref spd_color.y, 0.125f, 500.0f);
			ambient_color.z = Mathf.SmoothDamp (ambient_color.z, 1.0f, ref spd_color.z, 0.125f, 500.0f);
		}else
		{
			ambient_color.x = Mathf.SmoothDamp (ambient_color.x, 0.5f, ref spd_color.x, 0.125f, 500.0f);
			ambient_color.y = Mathf.SmoothDamp (ambient_color.y, 0.5f, ref spd_color.y, 0.125f, 500.0f);
			ambient_color.z = Mathf.SmoothDamp (ambient_color.z, 1.0f, ref spd_color.z, 0.125f, 500.0f);
		}
		
		Shader.SetGlobalColor("amb_color", new Color(ambient_color.x, ambient_color.y, ambient_color.z, 1.0f));

		// The cooldown is decremented only here, so it runs out only in play state.
		if(inactive_time > 0){ inactive_time -= Time.deltaTime; }
		
		// Runs only while the base layer is in the idle state: it clears the extra flags, ends
		// eating and re-triggers the looping reactions for placed toys.
		if (animator.GetCurrentAnimatorStateInfo (0).shortNameHash == ht_idle) {

			animator.SetBool("extra1", false);
			animator.SetBool("extra2", false);

			// Eating ends when idle returns: create_toy spawns a fresh copy of the current toy.
			if(eating)
			{
				Debug.Log("qui1");
				create_toy();
				eating = false;
				Debug.Log("qui2");
				crunch.gameObject.GetComponent<ParticleSystem> ().enableEmission = false;
				Debug.Log("qui3");
			}

			if(butterfly != null)
			{
				animator.Play("happy");
			}
			
			if(bouncing_ball != null)
			{
				animator.Play("happy");
			}
			
			if(radio != null)
			{
				animator.Play("dance");
			}

			// idle behavior
			if(!input_class.get_click(0))
			{
				// Extra idle clips are scheduled only while nothing is pressed.
				if(random_idle_time > 0)
				{
					random_idle_time -= Time.deltaTime;
			
					if(random_idle_time <= 0)
					{
						switch(an_idle_extra)
						{
						case 0:
							animator.SetBool("extra1", true);
							break;
						case 1:
							animator.SetBool("extra2", true);
							break;
						}
				
						an_idle_extra++;
						an_idle_extra %= 2;
						random_idle_time = 2.0f + Random.value * 2.0f;
					}
				}
			}
		}

		// Escape leaves to the intro scene.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			SceneManager.LoadScene("intro");
		}
  
		// SCREEN_TO_WORLD
		Vector2 thold = new Vector2( 0.0125f, 0.0125f) ;
		Vector2 touch = input_class.get_click_pos ();
		Vector3 ray = Camera.main.ScreenToWorldPoint (new Vector3(touch.x, touch.y, 0.1f));
		ray = ray - Camera.main.transform.position;
		ray.Normalize ();
		
		if(dragging)
		{
			if(input_class.get_click(0))
			{
				// ScreenToWorldPoint's z is the distance from the camera, so drag_z minus the
				// camera's local z keeps the toy on a fixed plane; with the camera at local z -10
				// the distance is 9.5. The toy has no parent, so localPosition is its world
				// position.
				toy.transform.localPosition = Camera.main.ScreenToWorldPoint(new Vector3(touch.x, touch.y, drag_z - Camera.main.transform.localPosition.z));	
				// A dragged camera turns as in the placed case and takes an automatic photo every
				// 0.5 to 1 s, setting selfing and the flash.
				if(toy.gameObject.GetComponent<jp_item>().type == 6)
				{
					float angle = Mathf.Atan2(toy.transform.position.z - plr.transform.position.z, toy.transform.position.x - plr.transform.position.x) * 57.29578f - 90;
					if(angle <= 0){ angle += 360; }
					angle -= 180;
					toy.transform.rotation = Quaternion.Euler (0, -angle*4 + 180, 0);
					animator.SetFloat("photo", photo_jp_frame);
					
					if (photo_frame_time > 0) {
						photo_frame_time -= Time.deltaTime;
						if(photo_frame_time <= 0)
						{
							animator.Play("selfing");
							selfing = true;
							photo_shot = 1.0f;
							GetComponent<AudioSource> ().PlayOneShot (sound_camera);
							photo_frame_time = 0.5f + Random.value * 0.5f;
							// A random photo frame in steps of 0.1, passed to the animator on the
							// next frame.
							photo_jp_frame = Mathf.FloorToInt(Random.value * 10.0f) * 0.1f;
						}
					}
				}
				
				// Soap washes while it is held over any body part, because book_action is
				// refreshed each frame during a drag.
				if(toy.gameObject.GetComponent<jp_item>().type == 3)
				{
					if(book_action != Actions.none)
					{
						toy.Find("bolle").gameObject.GetComponent<ParticleSystem>().enableEmission = true;
						washing = Mathf.SmoothDamp (washing, 1.0f, ref washing_spd, 0.25f, 500.0f);
					}else
					{
						toy.Find("bolle").gameObject.GetComponent<ParticleSystem>().enableEmission = false;
						washing = Mathf.SmoothDamp (washing, 0.0f, ref washing_spd, 0.25f, 500.0f);
					}
					animator.SetFloat("washing", washing);
				}
				
				// Ball and box drags make the head follow: the camera-to-toy direction is negated
				// and scaled by 50, with z fixed at 5.
				if(toy.gameObject.GetComponent<jp_item>().type == 0 || toy.gameObject.GetComponent<jp_item>().type == 10)
				{
					look_target = toy.transform.position;
					look_target -= Camera.main.transform.position;
					look_target.Normalize ();
					
					look_target *= -50;
					look_target.z = 5;
				}else
				{
					// restore look target
					look_target.x = Mathf.SmoothDamp (look_target.x, 0.0f, ref look_target_spd.x, 0.125f, 500.0f);
					look_target.y = Mathf.SmoothDamp (look_target.y, 0.0f, ref look_target_spd.y, 0.125f, 500.0f);
					look_target.z = 5;
				}
			}else
			{
				// Releasing the pointer ends the drag.
				stop_drag();
				pressed = false;
			}
		}else
		{
			// idle, blocked
			if (eating)
            {
                // While eating, all input handling is skipped; the head target is applied here
                // because the return skips the end of the method.
                hc.target = look_target;
                return;
            }
            
            // swipe animation
			if(!swiped)
			{
				// Arrow keys trigger the same reactions as swipes.
				if(Input.GetKeyDown(KeyCode.RightArrow) ||
				   Input.GetKeyDown(KeyCode.LeftArrow))
				{
					animator.Play("swipe_h");
					swiped = true;
					
					book_action = Actions.none;
					inactive_time = 0.25f;
					
					GetComponent<AudioSource> ().PlayOneShot (sound_swoosh);
				}
				
				if(Input.GetKeyDown(KeyCode.UpArrow))
				{
					animator.Play("swipe_up");
					swiped = true;
					
					book_action = Actions.none;
					inactive_time = 0.25f;
					
					GetComponent<AudioSource> ().PlayOneShot (sound_swoosh);
				}
				
				if(Input.GetKeyDown(KeyCode.DownArrow))
				{
					animator.Play("swipe_down");
					swiped = true;
					
					book_action = Actions.none;
					inactive_time = 0.25f;
					
					GetComponent<AudioSource> ().PlayOneShot (sound_swoosh);
				}
			}
			
			//PLAY
			if(input_class.get_click(0))
			{
				// On the first frame of a press the start point is recorded and the swipe window
				// opens, then hover flags are tested in priority order: guitar, radio, butterfly,
				// camera, box, ball, then buttons.
				if(pressed == false)
				{
					touching_start = touch;
					pressed = true;
					prev_pos = touch;
					swipe = new Vector2 (0.0f, 0.0f);
					swiped = false;
					swipe_time = 0.25f;
					
					if(over_guitar)
					{
						GetComponent<AudioSource> ().PlayOneShot(sound_guitar[Mathf.FloorToInt(Random.value * sound_guitar.Length)]);
						animator.Play("guitar", -1, 0);
						dragging = false;
						return; // avoid restore look target
					}
					
					// Picking up a placed toy destroys it and spawns a fresh
					// prefab_toys[current_toy] at its position, already dragging; for the radio
					// the dance is stopped.
					if(over_radio)
					{
						Vector3 pos = radio.transform.position;
						
						if(radio != null)
						{
							Destroy (radio.gameObject);
							radio = null;
						}

						toy = Instantiate (prefab_toys[current_toy], new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
						dragging = true;
						toy.transform.parent = null;
						toy.transform.localPosition = pos;
						toy.transform.rotation = new Quaternion(0,0,0,0);
						toy.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						animator.Play("idle");
						return;
					}
					else
					if(over_butterfly)
					{
						Vector3 pos = butterfly.transform.position;
						
						if(butterfly != null)
						{
							Destroy (butterfly.gameObject);
							butterfly = null;
						}

						toy = Instantiate (prefab_toys[current_toy], new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
						dragging = true;
						toy.transform.parent = null;
						toy.transform.localPosition = pos;
						toy.transform.rotation = new Quaternion(0,0,0,0);
						toy.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						return;
					}
					else
					{
						// Any press that does not hit the radio or butterfly first ends selfie
						// mode.
						selfing = false;
						if(over_camera)
						{
							Vector3 pos = fcamera.transform.position;
							photo_frame_time = 0.5f + Random.value * 0.5f;
							selfing = true;

							toy = Instantiate (prefab_toys[current_toy], new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
							dragging = true;
							toy.transform.SetParent(null);
							toy.transform.localPosition = pos;
							toy.transform.rotation = fcamera.rotation;
							// The scale comes from toy_scale_original saved by the last
							// start_drag.
							toy.transform.localScale = new Vector3(toy_scale_original.x * 0.5f, toy_scale_original.y * 0.5f, toy_scale_original.z * 0.5f);

							if(fcamera != null)
							{
								Destroy (fcamera.gameObject);
								fcamera = null;
							}
							return;
						}
						else
							if(over_box)
						{
							Vector3 pos = box.transform.position;

							toy = Instantiate (prefab_toys[current_toy], new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
							dragging = true;
							toy.transform.SetParent(null);
							toy.transform.localPosition = pos;
							toy.transform.rotation = box.rotation;
							toy.transform.localScale = new Vector3(toy_scale_original.x * 0.5f, toy_scale_original.y * 0.5f, toy_scale_original.z * 0.5f);

							if(box != null)
							{
								Destroy (box.gameObject);
								box = null;
							}
							return;
						}
						else
							if(over_ball)
						{
							Vector3 pos = bouncing_ball.transform.position;

							if(bouncing_ball != null)
							{
								Destroy (bouncing_ball.gameObject);
								bouncing_ball = null;
							}

							toy = Instantiate (prefab_toys[current_toy], new Vector3(0, 0, 0), new Quaternion(0,0,0,0));
							dragging = true;
							toy.transform.parent = null;
							toy.transform.localPosition = pos;
							toy.transform.rotation = new Quaternion(0,0,0,0);
							toy.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
							return;
						}
						else
						{
							// A press on anything else wakes the character and ends fishing and
							// jumping.
							fishing = false;
							jumping = false;
							sleeping = false;
							zzz.gameObject.GetComponent<ParticleSystem>().enableEmission = false;
							if(btn_info)
							{
								GetComponent<AudioSource>().PlayOneShot (sound_click);
							}else
							if(btn_mission)
							{
								state = 255;
								state_next = 1;
								GetComponent<AudioSource>().PlayOneShot (sound_select);
							}else
							if(btn_bracelet)
							{
								state = 255;
								state_next = 10;
								GetComponent<AudioSource>().PlayOneShot (sound_select);
							}else
							if(btn_tropical)
							{
								_gamedata.analytics_event("click_moregames", "");
								state = 255;
								state_next = 100;
								GetComponent<AudioSource>().PlayOneShot(sound_select);
							}else
							if(btn_naps)
							{
								// naps_app is static, so it survives scene loads; each press opens
								// the next of four store pages and wraps after the fourth.
								switch(naps_app)
								{
								case 0:
									Application.OpenURL("market://details?id=com.examplegames.knightb");
									break;
								case 1:
									Application.OpenURL("market://details?id=com.examplegames.witchf");
									break;
								case 2:
									Application.OpenURL("market://details?id=com.examplegames.popislandspremium");
									break;
								case 3:
									Application.OpenURL("market://details?id=com.examplegames.falling2earth");
									break;
								}
								naps_app++;
								naps_app %= 4;
								GetComponent<AudioSource>().PlayOneShot(sound_select);
							}else
							if(btn_left)
							{
                                GetComponent<AudioSource>().PlayOneShot(sound_select);
								book_action = Actions.none;
								inactive_time = 0.25f;
								// Both buttons wrap; btn_right at index 0 with 5 toys gives -1 + 5
								// = 4.
								current_toy++;
								current_toy %= prefab_toys.Length;
								create_toy();

							}else
							if(btn_right)
							{
								GetComponent<AudioSource>().PlayOneShot(sound_select);
								book_action = Actions.none;
								inactive_time = 0.25f;
								current_toy--;
								if(current_toy < 0)
								{
									current_toy += prefab_toys.Length;
								}
								
								create_toy();
							}else
							if(over_drag)
							{
								start_drag();
							}
							
							// With no drag target under the pointer and no ball, radio or
							// butterfly placed, the toy area is reset, which also removes a placed
							// pillow, jumper, fisher, guitar, camera or box.
							if(over_drag == false && bouncing_ball == null && radio == null && butterfly == null)
							{
								create_toy();
							}
						}
					}
				}else
				{
					// While held, the same swipe conversion as in state_mission applies.
					float screenWidth = Screen.width / Screen.dpi * 2.54f;
					float screenHeight = Screen.height / Screen.dpi * 2.54f;
					
					if(swipe_time > 0.0f)
					{
						swipe_time -= Time.deltaTime;
					}

					swipe.x += prev_pos.x - touch.x;
					swipe.y += prev_pos.y - touch.y;
					
					prev_pos = touch;
					
					if(!swiped)
					{
						swipe.x /= Screen.width;
						swipe.y /= Screen.height;
						
						if(Screen.dpi != 0.0f)
						{
							swipe.x *= screenWidth;
							swipe.y *= screenHeight;
							
							thold = new Vector2 (swipe_h_threshold_cm, swipe_v_threshold_cm);
						}else
						{
							thold = new Vector2 (swipe_h_threshold, swipe_v_threshold);
						}
						
						// down
						if(swipe.y < -thold.y)
						{
							// exec action
							if(swipe_time > 0.0f)
							{
								// swipe.y below the negative threshold means the pointer moved
								// toward larger y.
								animator.Play("swipe_up");
								swiped = true;

								GetComponent<AudioSource> ().PlayOneShot (sound_swoosh);
							}
							
							// Crossing a threshold clears book_action even after the 0.25 s
							// window, so a slow drag drops the pending touch reaction.
							book_action = Actions.none;
							inactive_time = 0.25f;
						}
						
						// up
						if(swipe.y > thold.y)
						{
							// exec action
							if(swipe_time > 0.0f)
							{
								animator.Play("swipe_down");
								swiped = true;
								
								GetComponent<AudioSource> ().PlayOneShot (sound_swoosh);
							}
							
							book_action = Actions.none;
							inactive_time = 0.25f;
						}
						
						// Horizontal swipes play the same clip in either direction.
						if(swipe.x < -thold.x)
						{
							// exec action
							if(swipe_time > 0.0f)
							{
								animator.Play("swipe_h");
								swiped = true;
								
								GetComponent<AudioSource> ().PlayOneShot (sound_swoosh);
							}
							
							book_action = Actions.none;
							inactive_time = 0.25f;
						}else
							if(swipe.x > thold.x)
						{
							// exec action
							if(swipe_time > 0.0f)
							{
								animator.Play("swipe_h");
								swiped = true;
								
								GetComponent<AudioSource> ().PlayOneShot (sound_swoosh);
							}
							book_action = Actions.none;
							inactive_time = 0.25f;
						}
					}
				}
			}else
			{
				// A release that never swiped counts as a tap and runs the queued body-part
				// reaction.
				if(pressed == true && swiped == false)
				{
					// scrolling/clics, slider reference
					Debug.Log ("action " + book_action);
					execute_touch();
				}
				
				pressed = false;
				swipe = new Vector2(0,0);
				swiped = false;
			}
			
			// The head tracks a placed ball or butterfly, otherwise it eases back to centre.
			if(bouncing_ball != null)
			{
				look_target = bouncing_ball.transform.position;
				look_target -= Camera.main.transform.position;
				look_target.Normalize ();
				
				look_target *= -50;
				look_target.z = 5;
			}else
			if(butterfly != null)
			{
				look_target = butterfly.transform.position;
				look_target -= Camera.main.transform.position;
				look_target.Normalize ();
				
				look_target *= -50;
				look_target.z = 5;
			}else
			{
				// restore look target
				look_target.x = Mathf.SmoothDamp (look_target.x, 0.0f, ref look_target_spd.x, 0.125f, 500.0f);
				look_target.y = Mathf.SmoothDamp (look_target.y, 0.0f, ref look_target_spd.y, 0.125f, 500.0f);
				look_target.z = 5;
			}
		}
		
		// Skipped when a press picks up a toy or strums the guitar, since those paths return
		// early.
		hc.target = look_target;
	}

	// Update is called once per frame
	void Update() {

        // Checked every frame before the state dispatch.
        if(this.quitter)
        {
            Application.Quit();
        }

		switch(state)
		{
		case 0:
			state_play();
			break;

		case 1:
			state_mission();
			break;

		case 2:
			state_go_game();
			break;

		case 10:
			state_instructions();
			break;

		case 255:
			state_exit();
			break;
		}
	}
	
	/// <summary>
	/// Fades to white at 2 per second (0.5 s from 0) and, once full, enters state_next: play shows
	/// the room layer, the carousel shows MINI and the canvas, and 10 and 100 load other scenes.
	/// pressed is cleared so the new state starts with no press in progress.
	/// </summary>
	void state_exit()
	{
		// fade
		if(_gamedata.fade_white < 1.0f)
		{
			_gamedata.fade_white += Time.deltaTime * 2.0f;
			if(_gamedata.fade_white >= 1.0f)
			{
				_gamedata.fade_white = 1;
				
				pressed = false;
				inactive_time = 0.25f;
				
				state = state_next;
				
				switch(state)
				{
					case 0:
						layer.gameObject.SetActive(true);
						mini.gameObject.SetActive (false);
						canvas.gameObject.SetActive(false);
						break;

					case 1:
			                    // Sends a broadcast message for an interstitial when game_data
			                    // allows it.
			                    if(_gamedata.ok_chartboost())
				            {
					            BroadcastMessage("show_chartboost_interstitial");
				            }

						layer.gameObject.SetActive(false);
						mini.gameObject.SetActive (true);
						canvas.gameObject.SetActive(true);
						break;

					case 10: // play bracelet
						_gamedata.analytics_event("play", "bracelet");
						SceneManager.LoadScene("bracelet");
						break;

					case 100: // moregames
						SceneManager.LoadScene("moregames");
						break;
				}
			}
		}
	}
	
	/// <summary>
	/// Casts a ray through the pointer, up to 500 units, and rebuilds every flag from all hits.
	/// Body-part hits set book_action only after the cooldown, and each hit can overwrite it, so
	/// the last matching hit processed decides.
	/// </summary>
	void check_collisions()
	{
		Vector2 touch = input_class.get_click_pos ();
		Ray raycast = Camera.main.ScreenPointToRay(new Vector3(touch.x, touch.y, 0.1f));
		RaycastHit[] allHits = Physics.RaycastAll(raycast, 500.0F);

		over_drag = false;
		btn_left = false;
		btn_right = false;
		over_ball = false;
		over_radio = false;
		over_guitar = false;
		over_camera = false;
		over_butterfly = false;
		over_box = false;
		btn_mission = false;
		btn_info = false;
		btn_bracelet = false;
		btn_naps = false;
		btn_tropical = false;

		// While dragging, book_action is cleared each frame so it reflects only this frame's hits.
		if(dragging == true)
		{
			book_action = Actions.none;
		}

		foreach (RaycastHit hit in allHits)
		{
			// A guitar hit also restarts the cooldown, blocking body-part hits for the next 0.25
			// s.
			if(hit.collider.name == "guitar")
			{
				over_guitar = true;
				book_action = Actions.guitar;
				inactive_time = 0.25f;
			}else
			if(inactive_time <= 0.0f)
			{
				// idle
				if(hit.collider.name == "hand_L")
				{
					book_action = Actions.hand_L;
				}else
				if(hit.collider.name == "hand_R")
				{
					book_action = Actions.hand_R;
				}else
				if(hit.collider.name == "foot_L")
				{
					book_action = Actions.foot_L;
				}else
				if(hit.collider.name == "foot_R")
				{
					book_action = Actions.foot_R;
				}else
				if(hit.collider.name == "head")
				{
					book_action = Actions.head;
				}else
				if(hit.collider.name == "papillon")
				{
					book_action = Actions.papillon;
				}else
				if(hit.collider.name == "belly")
				{
					book_action = Actions.belly;
				}
			}
			
			// Once any hit was the guitar, over_guitar stays set for the rest of the loop, so
			// later hits clear book_action and skip the toy, drag, left, mission and info checks.
			if(over_guitar)
			{
				book_action = Actions.none;
			}else
				if(hit.collider.name == "radio")
				{
					over_radio = true;
			}else
			{
				if(hit.collider.name == "bouncing_ball")
				{
					over_ball = true;
				}else
				{
					if(hit.collider.name == "butterfly")
					{
						over_butterfly = true;
					}else
					{
						if(hit.collider.name == "fcamera")
						{
							over_camera = true;
						}else
						{
							if(hit.collider.name == "box")
							{
								over_box = true;
							}else
							{
								if(hit.collider.name == "toy_container")
								{
									over_drag = true;
								}else
								if(hit.collider.name == "btn_left")
								{
									btn_left = true;
								}else
								if(hit.collider.name == "btn_mission")
								{
									btn_mission = true;
									book_action = Actions.none;
								}else
								if(hit.collider.name == "btn_info")
								{
									btn_info = true;
									book_action = Actions.none;
								}
							}
						}
					}
				}
			}

			// buttons
			if(hit.collider.name == "btn_naps")
			{
				// This button block is tested for every hit apart from the chain above, so these
				// buttons register even when the ray also hits a toy or the guitar.
				btn_naps = true;
				book_action = Actions.none;
			}else
			if(hit.collider.name == "btn_tropical")
			{
				btn_tropical = true;
				book_action = Actions.none;
			}else
			if(hit.collider.name == "btn_bracelet")
			{
				btn_bracelet = true;
				book_action = Actions.none;
			}else
			if(hit.collider.name == "btn_right")
			{
				btn_right = true;
			}
		}
	}

	/// <summary>
	/// Plays the reaction for book_action from normalized time 0, so tapping again restarts it, and
	/// recentres the head target; a head tap also plays the stunned particles. With none it plays
	/// nothing but still starts the cooldown.
	/// </summary>
	void execute_touch()
	{
		switch (book_action) 
		{
		case Actions.hand_L:
			animator.Play("hand_L", -1, 0);
			look_target.x = look_target.y = 0;
			break;
		case Actions.hand_R:
			animator.Play("hand_R", -1, 0);
			look_target.x = look_target.y = 0;
			break;
		case Actions.foot_L:
			animator.Play("foot_L", -1, 0);
			look_target.x = look_target.y = 0;
			break;
		case Actions.foot_R:
			animator.Play("foot_R", -1, 0);
			look_target.x = look_target.y = 0;
			break;
		case Actions.head:
			animator.Play("head", -1, 0);
			look_target.x = look_target.y = 0;
			stunned.gameObject.GetComponent<ParticleSystem> ().Play ();
			break;
		case Actions.belly:
			animator.Play("belly", -1, 0);
			look_target.x = look_target.y = 0;
			break;
		case Actions.guitar:
			animator.Play("guitar", -1, 0);
			look_target.x = look_target.y = 0;
			break;
		case Actions.papillon:
			animator.Play("papillon", -1, 0);
			look_target.x = look_target.y = 0;
			break;
		}
		
		book_action = Actions.none;
		inactive_time = 0.25f;
	}
	
	/// <summary>
	/// UI entry point; fn must have at least one element. swipe_time is set to 0.25 when a press
	/// begins and only shrinks while held, so clicks pass only until the first held frame of a
	/// press, and before any press it is 0 and clicks are ignored. Codes 255 and 900 both fade back
	/// to play; 1 and 2 cycle toys with wraparound.
	/// </summary>
	public void button_click(int[] fn)
	{	
		if(_gamedata.fade_white > 0.0f)
		{
			return;
		}
		
		if(swipe_time >= 0.25f && !swiped)
		{
			switch(fn[0])
			{
				case 400: // goto "more games"
					break;

				case 255: // goto mission
					state = 255;
					state_next = 0;
					GetComponent<AudioSource>().PlayOneShot(sound_click);
					break;

				case 900: // exit mission
					state = 255;
					state_next = 0;
					GetComponent<AudioSource>().PlayOneShot(sound_click);
					break;
				
				// toy rotation
				case 1:
					current_toy++;
					current_toy %= prefab_toys.Length;
					create_toy();
					break;
				
				case 2:
					current_toy--;
					if(current_toy < 0)
					{
						current_toy += prefab_toys.Length;
					}
					create_toy();
					break;
			}
		}
	}
	
	// RECT
	public Rect GetScreenRect(RectTransform rectTransform)
	{
		// Screen-space bounding box of a RectTransform: each world corner is converted with a null
		// camera and the min and max are tracked. Corners at (10,20), (10,80), (110,80) and
		// (110,20) give Rect(10, 20, 100, 60).
		Vector3[] corners = new Vector3[4];
		rectTransform.GetWorldCorners(corners);
		
		// Infinite starting values make sure the first corner sets every bound.
		float xMin = float.PositiveInfinity;
		float xMax = float.NegativeInfinity;
		float yMin = float.PositiveInfinity;
		float yMax = float.NegativeInfinity;
		
		for (int i = 0; i < 4; i++)
		{
			Vector3 screenCoord = RectTransformUtility.WorldToScreenPoint(null, corners[i]);
			
			if(screenCoord.x < xMin)
			{
				xMin = screenCoord.x;
			}
			
			if(screenCoord.x > xMax)
			{
				xMax = screenCoord.x;
			}
			
			if(screenCoord.y < yMin)
			{
				yMin = screenCoord.y;
			}
			
			if(screenCoord.y > yMax)
			{
				yMax = screenCoord.y;
			}
			
			corners[i] = screenCoord;
		}
		
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
