/*
 * Runs a screen that fades in from white, waits for Escape, then fades back to white and loads the
 * "room" scene. The fade level is _gamedata.fade_white, held by game_data rather than here. Button
 * clicks open a store listing and log an analytics event, but only once the fade has fully
 * cleared.
 */
using UnityEngine;

public class moregames : MonoBehaviour {
	private game_data _gamedata;
	public AudioClip music;
	private input input_class;
	private bool exit = false;
	private float time_wait = 1.0f;

	void Start () {
		Cursor.visible = false;
		_gamedata = game_data.Instance();
		_gamedata.set_music(music,true);
		input_class = gameObject.GetComponent<input>();
	}

	void Update () {
		if (!exit) {
			// While not exiting, the fade drops from its current value toward 0 at one unit per
			// second and is clamped at 0.
			if (_gamedata.fade_white > 0) {
				_gamedata.fade_white -= Time.deltaTime;
				if (_gamedata.fade_white <= 0) {
					_gamedata.fade_white = 0;
				}
			}
		}
		if (_gamedata.fade_white <= 0) {
			if (time_wait > 0) {
				time_wait -= Time.deltaTime;
			}
		}
		if (!exit) {
			if (_gamedata.fade_white <= 0f) {
				if (Input.GetKeyDown (KeyCode.Escape)) {
					exit = true;
				}
			}
		}
		if (exit) {
			// Once exiting, the fade climbs to 1 over at most one second. The scene loads in the
			// frame it reaches 1, and only then, because the check fails in every later frame.
			if (_gamedata.fade_white < 1f) {
				_gamedata.fade_white += Time.deltaTime;
				if (_gamedata.fade_white >= 1f) {
					_gamedata.fade_white = 1;
					Application.LoadLevel("room");
				}
			}
		}
	}

	public void button_click(int[] fn) {
		// Clicks are ignored while any fade shows, both during the fade-in and the exit fade-out.
		// fn[1] picks the entry, and values outside 0–4 do nothing.
		if (_gamedata.fade_white > 0) {
			return;
		}
		Debug.Log (fn[1].ToString());
		switch (fn[1]) {
		case 0:
			Application.OpenURL ("market://details?id=com.example.tropical");
			_gamedata.analytics_event ("click_tropical",string.Empty);
			break;
		case 1:
			Application.OpenURL ("market://details?id=com.example.knightb");
			_gamedata.analytics_event ("click_legendary",string.Empty);
			break;
		case 2:
			Application.OpenURL ("market://details?id=com.example.popislandspremium");
			_gamedata.analytics_event ("click_popisland",string.Empty);
			break;
		case 3:
			Application.OpenURL ("market://details?id=com.example.witchf");
			_gamedata.analytics_event ("click_maria",string.Empty);
			break;
		case 4:
			Application.OpenURL ("market://details?id=com.example.falling2earth");
			_gamedata.analytics_event ("click_falling",string.Empty);
			break;
		}
	}

}
