/*
 * Holds gameplay tuning values as inspector fields: camera, player movement and swipe thresholds,
 * curve bounds, spawn intervals, power-up durations and game speed. Start and Update are empty, so
 * the component has no behaviour of its own and only stores what is set on it.
 */
using UnityEngine;

public class parameters_run : MonoBehaviour {
	public int test_pattern;
	public int test_pattern_count;		//how many units of test pattern

	public bool tutorial_pattern = true;	

	public bool curve = true;
	public float cam_angle = 30.0f;			//cam angle for perspective and fog start
	public float cam_distance = 2.5f;		//cam distance for zoom
	public float cam_y = 0.5f;				//cam height
	public float cam_y_damp = 0.2f;			//cam height adjust last time
	public float cam_roll = 5.0f;
	public float cam_roll_damp = 0.25f;
	public float cam_x_damp;

	public Color fog_color;
	
	public float player_x_damp = 0.15f;		//player left-right
	public float player_double_jump_height = 1.5f;
	public float player_jump_height = 0.75f;
	public float player_jump_time = 0.5f;
	public float player_dash_time = 0.5f;
	public float player_swipe_h_threshold = 0.075f;
	public float player_swipe_v_threshold = 0.125f;

	/// <summary>
	/// These thresholds default to 0.5, while the plain swipe thresholds above default to 0.075 and
	/// 0.125.
	/// </summary>
	public float player_swipe_h_threshold_cm = 0.5f;
	public float player_swipe_v_threshold_cm = 0.5f;

	public float player_roll = 30.0f;
	public float player_roll_damp = 0.125f;
	public float player_anim_speed_min = 1.0f;
	
	public float fly_height = 4.0f;
	public float high_bonus = 2.0f;
	
	/// <summary>
	/// The default bounds are symmetric around zero, with y half of x: ±0.00625 and ±0.003125.
	/// </summary>
	public float curve_min_x = -0.00625f;
	public float curve_max_x = 0.00625f;
	public float curve_min_y = -0.003125f;
	public float curve_max_y = 0.003125f;
	public float curve_freq_x = 144.0f;
	public float curve_freq_y = 170.0f;
	public float curve_freq_xb = 144.0f;
	public float curve_freq_yb = 170.0f;

	
	//spawn chances
	public Vector2 letter_every;
	public Vector2 super_every;
	public Vector2 magnet_every;
	public Vector2 double_coin_every;
	public Vector2 triple_coin_every;
	public Vector2 quad_coin_every;
	public Vector2 double_score_every;
	public Vector2 triple_score_every;
	public Vector2 quad_score_every;

	public Transform get_coin_ptc;
	
	//times
	public float flying_time = 15.0f;
	/// <summary>
	/// The power-up durations here all default to 15.
	/// </summary>
	public float magnet_time = 15.0f;
	public float doublejump_time = 15.0f;
	public float multiscore_time = 15.0f;
	public float multicoins_time = 15.0f;
	
	public float game_fade_speed = 2.0f;
	public float game_die_wait = 2.0f;
	public float game_speed_min = 3.0f;
	public float game_speed_max = 10.0f;
	public float game_speed_transition_time = 10.0f;
	
	public float ground_speed = 3.0f;
	public float far_range = 50.0f;
	public float jump_fruits_height = 0.75f;
	
	//scene parameters
	public int num_patterns = 4;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
