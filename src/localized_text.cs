/*
 * On start, replaces the Text label's content with the game_data string that uses that content as
 * its key.
 */
using UnityEngine;

public class localized_text : MonoBehaviour {

	game_data _gamedata;

	void Start () {
		_gamedata = game_data.Instance();

		UnityEngine.UI.Text label = this.gameObject.GetComponent<UnityEngine.UI.Text>();
		
		if(label){
			label.text = _gamedata.get_string(label.text);
		}
	}
	
	void Update () {
	
	}
}
