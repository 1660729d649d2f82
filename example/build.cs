// Small helpers for the scene builders: objects, UI objects, colliders, prefabs and blank placeholders.
using UnityEngine;
using UnityEngine.UI;

public static class build {
	public static GameObject obj(string name, Transform parent = null) {
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	public static GameObject obj(string name, Transform parent, Vector3 local_pos) {
		GameObject g = obj(name, parent);
		g.transform.localPosition = local_pos;
		return g;
	}

	public static GameObject ui(string name, Transform parent, Vector2 anchored_pos, Vector2 size) {
		GameObject g = obj(name, parent);
		RectTransform rt = g.AddComponent<RectTransform>();
		rt.anchoredPosition = anchored_pos;
		rt.sizeDelta = size;
		return g;
	}

	public static Text text(string name, Transform parent, string text = "") {
		Text t = ui(name, parent, Vector2.zero, new Vector2(300, 40)).AddComponent<Text>();
		t.text = text;
		return t;
	}

	public static Image image(string name, Transform parent) => ui(name, parent, Vector2.zero, new Vector2(100, 100)).AddComponent<Image>();

	public static BoxCollider box(string name, Transform parent, Vector3 local_pos, Vector3 size) {
		BoxCollider b = obj(name, parent, local_pos).AddComponent<BoxCollider>();
		b.size = size;
		return b;
	}

	// an inactive template, as a prefab is
	public static GameObject prefab(string name) {
		GameObject g = obj(name);
		g.SetActive(false);
		return g;
	}

	public static AudioClip clip(string name) => new AudioClip { name = name };
	public static Texture2D tex(string name) => new Texture2D { name = name };
	public static Material mat(string name) => new Material { name = name };

	public static Camera camera(string name, Vector3 pos, Vector3 euler) {
		GameObject g = obj(name, null, pos);
		g.transform.rotation = Quaternion.Euler(euler);
		g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}

	// an overlay canvas filling the screen: its children's world positions are screen pixels
	public static Canvas canvas(string name, Transform parent = null) {
		GameObject g = ui(name, parent, new Vector2(Screen.width / 2, Screen.height / 2), new Vector2(Screen.width, Screen.height));
		return g.AddComponent<Canvas>();
	}

	// a particle effect template that removes itself (ptc_kill)
	public static Transform effect(string name) {
		GameObject e = prefab(name);
		e.AddComponent<ParticleSystem>();
		e.AddComponent<ptc_kill>();
		return e.transform;
	}

	// the music player that game_data.set_music finds by name
	public static AudioSource music() => obj("GameMusic").AddComponent<AudioSource>();

	// the white fade (fader, game_data.fade_white): the patterned "Quad" and the plain "White" over the scene
	public static fader fade(Transform canvas = null) {
		if (canvas == null) canvas = build.canvas("fade").transform;
		build.image("Quad", canvas).material = mat("fade");
		((RectTransform)canvas.Find("Quad")).sizeDelta = new Vector2(Screen.width, Screen.height);
		ui("White", canvas, Vector2.zero, new Vector2(Screen.width, Screen.height)).AddComponent<RawImage>().texture = tex("white");
		fader f = canvas.gameObject.AddComponent<fader>();
		f.textures = new Texture[] { tex("fade_pattern") };
		return f;
	}
}
