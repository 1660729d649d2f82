// The start-up scenes: about (AboutScreen), 2-Loading (loading), intro (intro, logo_team),
// moregames; the texts (localized_text, localized_rawimage,
// language); and the button kinds no other of these scenes holds, each in a scene of its own name.
using UnityEngine;
using UnityEngine.UI;

public static class startup_scenes {

	[scene("about")]
	static void about_scene() {
		Canvas canvas = build.canvas("canvas");
		build.text("text", canvas.transform, "str_about").gameObject.AddComponent<localized_text>();
		build.obj("about").AddComponent<AboutScreen>();
	}

	[scene("2-Loading")]
	static void loading_scene() {
		build.music();
		GameObject go = build.obj("loading");
		go.AddComponent<input>();
		go.AddComponent<loading>().music = build.clip("music_loading");
		quad("loading_bar", go.transform, new Vector3(-2.5f, -2.5f, 1f));
		Canvas canvas = build.canvas("canvas");
		build.text("text", canvas.transform, "str_loading").gameObject.AddComponent<localized_text>();
		build.fade();
	}

	[scene("intro")]
	static void intro_scene() {
		build.music();
		GameObject go = build.obj("intro");
		go.AddComponent<input>();
		go.AddComponent<intro>().music = build.clip("music_intro");
		quad("logo_naps", go.transform, Vector3.zero);
		quad("logo_brilebex", go.transform, Vector3.zero);
		quad("logo_team", go.transform, new Vector3(0f, 1f, 0f)).AddComponent<logo_team>();
		quad("logo_game", go.transform, new Vector3(0f, 2f, 0f));
		Canvas canvas = build.canvas("canvas", go.transform);
		build.text("legal", canvas.transform);
		build.fade();
	}

	[scene("moregames")]
	static void moregames_scene() {
		build.music();
		Canvas canvas = build.canvas("canvas");
		build.text("title", canvas.transform, "str_more_games").gameObject.AddComponent<localized_text>();
		RawImage banner = build.ui("banner", canvas.transform, new Vector2(0f, 240f), new Vector2(600f, 120f)).AddComponent<RawImage>();
		banner.gameObject.AddComponent<localized_rawimage>().images = new Texture2D[] { build.tex("banner_it"), build.tex("banner_en") };
		Transform receiver = store().transform;
		for (int n = 0; n < 5; n++) {
			GameObject b = build.ui("btn_" + n, canvas.transform, new Vector2(-480f + 240f * n, 0f), new Vector2(200f, 200f));
			b.AddComponent<Image>();
			b.AddComponent<input>();
			canvas_button_b cb = b.AddComponent<canvas_button_b>();
			cb.working = true;
			cb.data = n;
			cb.receiver = receiver;
		}
		build.fade();
	}

	// language broadcasts the pack's strings to its object and children
	[scene("language")]
	static void language_scene() {
		build.obj("language").AddComponent<language>();
	}

	// a store button of each kind that no other of these scenes holds; the receiver is moregames
	[scene("canvas_button")]
	static void canvas_button_scene() {
		build.music();
		Transform receiver = store().transform;
		Canvas canvas = build.canvas("canvas");
		GameObject b = build.ui("button", canvas.transform, Vector2.zero, new Vector2(200f, 200f));
		b.AddComponent<Image>();
		b.AddComponent<input>();
		canvas_button cb = b.AddComponent<canvas_button>();
		cb.working = true;
		cb.data = 1;
		cb.receiver = receiver;
		build.fade();
	}

	[scene("collider_button")]
	static void collider_button_scene() {
		Camera cam = build.camera("Main Camera", new Vector3(0f, 0f, -10f), Vector3.zero);
		build.music();
		Transform receiver = store().transform;
		GameObject b = build.box("button", null, Vector3.zero, new Vector3(2f, 2f, 0.2f)).gameObject;
		b.AddComponent<input>();
		collider_button cb = b.AddComponent<collider_button>();
		cb.working = true;
		cb.data = 3;
		cb.camera = cam;
		cb.receiver = receiver;
		build.fade();
	}

	[scene("floating_button")]
	static void floating_button_scene() {
		build.camera("Main Camera", new Vector3(0f, 0f, -10f), Vector3.zero);
		build.music();
		Transform receiver = store().transform;
		// a quad aligned to the screen's centre, 10 in front of the camera
		GameObject b = quad("button", null, new Vector3(0f, 0f, 10f));
		b.transform.localScale = new Vector3(2f, 2f, 1f);
		b.AddComponent<input>();
		floating_button fb = b.AddComponent<floating_button>();
		fb.working = true;
		fb.hud = true;
		fb.avoid_drag = true;
		fb.texture_id = 5;
		fb.data = 4;
		fb.receiver = receiver;
		build.fade();
	}

	// moregames and its input: opens the store page of a button's data
	static GameObject store() {
		GameObject go = build.obj("moregames");
		go.AddComponent<input>();
		go.AddComponent<moregames>().music = build.clip("music_moregames");
		return go;
	}

	// a flat object with a renderer of its own material
	static GameObject quad(string name, Transform parent, Vector3 pos) {
		GameObject go = build.obj(name, parent, pos);
		go.AddComponent<MeshRenderer>().sharedMaterial = build.mat(name);
		return go;
	}
}
