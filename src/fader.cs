/*
 * Drives a full-screen transition from the shared fade_white value in game_data. Each frame it
 * finds the objects named Quad and White; while the eased fade is above zero it shows both, scales
 * and shifts the chosen texture on Quad's material and sets White's opacity. At zero both are
 * hidden and a new texture index is picked. Start sets fade_white to 1, so a scene begins fully
 * faded.
 */
using UnityEngine;
using UnityEngine.UI;

public class fader : MonoBehaviour {
	
	GameObject quad;
	GameObject white;

    float fade_value;
    int texture_index;

    public Texture[] textures;

    game_data _gamedata;
		
	// Use this for initialization
	void Start () {
        _gamedata = game_data.Instance();
        _gamedata.fade_white = 1.0f;

        quad = null;
        white = null;
        // Index 0 to 4, wrapped by textures.Length when used.
        texture_index = (int)(Random.value * 5);
	}
	
    void Awake() {
    }

	// Update is called once per frame
	void Update () {
        if (_gamedata == null) {
            return;
        }

		// Looked up by name every frame; either object may be missing, hence the null checks.
		quad = GameObject.Find("Quad");
		white = GameObject.Find("White");

        if (quad) {
            quad.GetComponent<Image>().material.mainTexture = textures[texture_index % textures.Length];
        }

		// Sine ease of fade_white, clamped to [0, 1]; a fade_white of 0.5 gives sin(0.785) ≈ 0.71.
		fade_value = Mathf.Sin(_gamedata.fade_white * (3.14f / 2.0f));
		fade_value = Mathf.Clamp(fade_value, 0.0f, 1.0f);

		if (fade_value <= 0.0f) {

            if (quad) {
				quad.GetComponent<Image>().enabled = false;
            }

            if (white) {
                white.GetComponent<RawImage>().enabled = false;
            }

            texture_index = (int)(Random.value * 5);
            if (quad) {
				quad.GetComponent<Image>().material.mainTexture = textures[texture_index % textures.Length];
            }

		} else {

            if (quad) {
                quad.GetComponent<Image>().enabled = true;
            }

            if (white) {
                white.GetComponent<RawImage>().enabled = true;
            }
			
            if (quad) {
                // At fade 1 the texture repeats 8 times with offset -3.5; at 0.5 it repeats 4
                // times with offset -1.5.
                quad.GetComponent<Image>().material.mainTextureScale = new Vector2(fade_value * 8.0f, fade_value * 8.0f);
            }

            if (quad) {
                quad.GetComponent<Image>().material.mainTextureOffset = new Vector2(-fade_value * 4.0f + .5f , -fade_value * 4.0f + .5f);
            }

            if (white) {
                white.GetComponent<RawImage>().color = new Color(1, 1, 1, fade_value);
            }
        }
	}
}
