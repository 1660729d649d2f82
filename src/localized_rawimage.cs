/*
 * Sets a localized picture on start: with Italian as the system language it uses index 0 of
 * sprites and images, and index 1 for any other language, on whichever of Image or RawImage the
 * object has.
 */
using UnityEngine;

public class localized_rawimage : MonoBehaviour {

	public Texture2D[] images;
	public Sprite[] sprites;
	
	game_data _gamedata;
	
	UnityEngine.UI.RawImage rimg;
	UnityEngine.UI.Image img;

	void Start () {
		_gamedata = game_data.Instance();
		
		rimg = this.gameObject.GetComponent<UnityEngine.UI.RawImage>();
		img = this.gameObject.GetComponent<UnityEngine.UI.Image>();
			
		switch(Application.systemLanguage) {
			case SystemLanguage.Italian:
				if(img != null) {img.sprite = sprites[0];}
				if(rimg != null) {rimg.texture = images[0];}
				break;
			default:
				if(rimg != null) {rimg.texture = images[1];}
				if(img != null) {img.sprite = sprites[1];}
				break;
		}
	}
	
	void Update () {
	
	}
}
