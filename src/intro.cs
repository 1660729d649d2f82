/*
 * Plays a boot sequence of logos over the shared fade_white value from game_data. It first fades
 * fade_white down, then runs four timers in turn, each starting once the previous one reaches
 * zero. The naps logo fades in and out, and the brilebex logo fades in. Next the team logo and
 * legal text fade in while brilebex moves aside, and then the game logo fades in. After the team
 * timer ends, a click or Space sets exit, which raises fade_white back to 1 and loads the room
 * level.
 */
using UnityEngine;

public class intro : MonoBehaviour {

	game_data _gamedata;

	public AudioClip music;
	input input_class;
	private bool exit;
	
	Transform logo_naps;
	Transform logo_game;	
	Transform logo_team;
	Transform logo_brilebex;
	Transform legal;	
	
	float time_wait=1.0f;
	float time_team=1.0f;
	float time_game=1.0f;
	float time_naps=4.0f;
	float time_brilebex=1.0f;
	
	Vector3 brilebex_spd;
	Vector3 brilebex_scale_spd;

	void Awake() {
	}

	void Start () {


		Cursor.visible= false;

		_gamedata = game_data.Instance();
		_gamedata.set_music(music,true);
		input_class = transform.gameObject.GetComponent<input>();

		GoogleAnalytics.StartTracking();
		_gamedata.analytics_event("boot", string.Empty);
		

		logo_game = transform.Find ("logo_game");
		logo_naps = transform.Find ("logo_naps");
		logo_team = transform.Find ("logo_team");
		logo_brilebex = transform.Find ("logo_brilebex");
		
		logo_brilebex.gameObject.SetActive(false);
		logo_team.gameObject.SetActive(false);
		logo_game.gameObject.SetActive(false);
		
		logo_naps.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,0.0f);
		logo_brilebex.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,0.0f);
		logo_game.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,0.0f);
		logo_team.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,0.0f);
		
		legal = transform.Find ("canvas").Find ("legal");
		legal.gameObject.GetComponent<UnityEngine.UI.Text>().color = new Color(0.0f,0.0f,0.0f,0.0f);
		legal.gameObject.GetComponent<UnityEngine.UI.Text>().text = _gamedata.get_string("str_legal");
	}
	
	void Update () {
	
		// The intro fades in from white only while exit is unset, so a value of 1 left by the
		// loading scene makes it start from white.
		if(!exit && _gamedata.fade_white > 0.0f) {
			_gamedata.fade_white-= Time.deltaTime;
			if(_gamedata.fade_white <= 0.0f) {
				_gamedata.fade_white = 0.0f;
			}
		}		
	
		// No logo timer runs until the white fade has fully cleared.
		if(_gamedata.fade_white <= 0.0f) {
			if(time_wait > 0.0f) {
				time_wait-= Time.deltaTime;	
			}
			
			if(time_wait <= 0.0f && time_naps > 0.0f) {
				// Alpha sin(time_naps/4 * 3.14) rises from about 0 to 1 at time_naps=2 and back to
				// about 0, so the logo fades in and out over four seconds.
				logo_naps.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,Mathf.Sin(time_naps/4.0f * 3.14f));
				
				time_naps-= Time.deltaTime;
				if(time_naps <= 0.0f) {
					logo_naps.gameObject.SetActive(false);
					logo_brilebex.gameObject.SetActive(true);
				}
			}
		
			if(time_naps <= 0.0f && time_brilebex > 0.0f) {
				time_brilebex-= Time.deltaTime;
				// Alpha cos(t * 1.57) goes from about 0 at t=1 to 1 at t=0, giving a one-second
				// fade-in; the team, legal and game fades use the same curve.
				logo_brilebex.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,Mathf.Cos(time_brilebex * 1.57f));
			}
			
			
			if(time_brilebex <= 0.0f && time_team > 0.0f) {		
				logo_team.gameObject.SetActive(true);
					logo_team.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,Mathf.Cos(time_team * 1.57f));
				time_team-= Time.deltaTime;
				legal.gameObject.GetComponent<UnityEngine.UI.Text>().color = new Color(0.0f,0.0f,0.0f,Mathf.Cos(time_team * 1.57f));			
				
				// While the team logo fades in, the brilebex logo is damped towards (0,-4) at scale
				// (4,2); the speed fields keep SmoothDamp velocity between frames.
				Vector3 p = logo_brilebex.transform.localPosition;
				Vector3 s = logo_brilebex.transform.localScale;
				
				p.x = Mathf.SmoothDamp(p.x,0,ref brilebex_spd.x, 0.125f, 500.0f);
				p.y = Mathf.SmoothDamp(p.y,-4,ref brilebex_spd.y, 0.125f, 500.0f);
				s.x = Mathf.SmoothDamp(s.x,4,ref brilebex_scale_spd.x, 0.250f, 500.0f);
				s.y = Mathf.SmoothDamp(s.y,2,ref brilebex_scale_spd.y, 0.250f, 500.0f);
				
				logo_brilebex.transform.localPosition = p;
				logo_brilebex.transform.localScale = s;
			}			
			if(time_team <= 0.0f && time_game > 0.0f) {
				logo_game.gameObject.SetActive(true);
				time_game-= Time.deltaTime;
				logo_game.gameObject.GetComponent<Renderer>().material.color = new Color(1.0f,1.0f,1.0f,Mathf.Cos(time_game * 1.57f));
			}			
		}		
	
		// Escape quits and a skip is accepted only after the fade from white, and only while exit
		// is unset.
		if(!exit && _gamedata.fade_white <= 0.0f) {
			if(Input.GetKeyDown(KeyCode.Escape)) {
				Application.Quit();
			}			
			// Skipping needs the team timer to be done, so the game logo may still be fading in
			// when the exit starts.
			if(time_team <= 0.0f) {
				if(input_class.get_click(0) || Input.GetKeyDown(KeyCode.Space)) {
					exit = true;
				}
			}
		}
		
		// The exit fade rises one unit per second; the level loads on the frame it reaches 1,
		// leaving fade_white at 1 for the next scene.
		if(exit && _gamedata.fade_white < 1.0f) {
			_gamedata.fade_white += Time.deltaTime;
			if(_gamedata.fade_white >= 1.0f) {
				_gamedata.fade_white = 1.0f;
				Application.LoadLevel("room");
			}
		}		
	}
	
}
