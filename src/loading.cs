/*
 * Shows a bar for level streaming. After a 1.5 second wait it fades out of white, takes the lowest
 * stream progress over all levels and scales the bar to it. When every level has finished
 * streaming, it fades to white and loads the intro level.
 */
using UnityEngine;

public class loading : MonoBehaviour {

	game_data _gamedata;

	public AudioClip music;
	input input_class;	
	private bool exit;
	
	Transform loading_bar;
	
	float wait_time = 1.5f;
	
	void Start () {
		_gamedata = game_data.Instance();
		_gamedata.set_music(music,true);
		input_class = transform.gameObject.GetComponent<input>();

		loading_bar = transform.Find ("loading_bar");
	}
	
	void Update () {			
		if(wait_time > 0.0f) {
			wait_time-=Time.deltaTime;
			return;
		}
	
		if(!exit && _gamedata.fade_white > 0.0f) {
			_gamedata.fade_white-= Time.deltaTime;
			if(_gamedata.fade_white <= 0.0f) {
				_gamedata.fade_white = 0.0f;
			}
		}		

		// Starting at 1 and keeping the minimum makes the bar follow the least-loaded level, so
		// full progress needs every level complete.
		float progress = 1.0f;
		for(int i=0;i<Application.levelCount;i++) {
			float level_progress = Application.GetStreamProgressForLevel(i);
			if(level_progress <= progress) {
				progress = level_progress;
			}
		}
		
		float bar_width=progress*5.0f;
		
		// The bar is 5 units wide when full; moving it left by half the missing width keeps its
		// left edge fixed, e.g. bar_width=2 gives x=-1.5.
		loading_bar.transform.localPosition = new Vector3(-(5.0f - bar_width)/2.0f,-2.5f,1.0f);
		loading_bar.transform.localScale = new Vector3(bar_width,0.5f,1.0f);
		
		if(progress >= 1.0f) {
			exit = true;
		}
		
		if(exit && _gamedata.fade_white < 1.0f) {
			_gamedata.fade_white += Time.deltaTime;
			if(_gamedata.fade_white >= 1.0f) {
				_gamedata.fade_white = 1.0f;
				Application.LoadLevel("intro");
			}
		}		
	}
}
