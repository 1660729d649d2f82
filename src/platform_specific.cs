using UnityEngine;

/// <summary>
/// Only the android flag is read here; the object is destroyed on start unless it is set, whatever
/// the platform.
/// </summary>
public class platform_specific : MonoBehaviour {
	
	public bool editor;
	public bool ios;
	public bool android;
	public bool amazon;
	public bool win8_phone;
	public bool win8_desktop;
	
	private game_data _gamedata;

	// Use this for initialization
	void Start () {
		_gamedata = game_data.Instance();
		if ( !android )
			Destroy(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
