// The parts that the four polar games' scenes share: HUD, pause screen, buttons and fruit.
using UnityEngine;
using UnityEngine.UI;

public static class polar {
	// HUD: the counters (Panel_m, Panel_f, Panel_h), the instructions; polarcocca's power meter (Panel_r)
	public static Transform hud_canvas(bool meter) {
		Canvas c = build.canvas("HUD");
		string[] panels = { "Panel_m", "Panel_f", "Panel_h" };
		for (int i = 0; i < panels.Length; i++)
			build.text("txt", build.ui(panels[i], c.transform, new Vector2(-520 + 300 * i, 320), new Vector2(160, 60)).transform, "0");
		build.text("text", build.ui("instructions", c.transform, Vector2.zero, new Vector2(800, 400)).transform);
		if (meter) {
			GameObject r = build.ui("Panel_r", c.transform, new Vector2(0, -300), new Vector2(100, 60));
			build.image("rainbow", r.transform);
			build.image("icn_pow", r.transform);
		}
		return c.transform;
	}

	// PAUSE: its canvas with the message; the controller hides it at start
	public static Transform pause_canvas() {
		Canvas c = build.canvas("PAUSE");
		GameObject cv = build.ui("canvas", c.transform, Vector2.zero, new Vector2(1280, 720));
		build.text("txt", cv.transform);
		return cv.transform;
	}

	// pause (1) on the HUD; continue or retry (3) and home (2) on the pause screen
	public static void buttons(Transform game, Transform hud, Transform pause) {
		button("btn_pause", hud, new Vector2(560, 300), 1, game);
		button("btn_continue", pause, new Vector2(-150, -150), 3, game);
		button("btn_home", pause, new Vector2(150, -150), 2, game);
	}

	static void button(string name, Transform parent, Vector2 pos, int fn, Transform receiver) {
		GameObject b = build.ui(name, parent, pos, new Vector2(120, 120));
		b.AddComponent<Image>();
		b.AddComponent<input>();
		canvas_button_b cb = b.AddComponent<canvas_button_b>();
		cb.working = true;
		cb.function_id = fn;
		cb.receiver = receiver;
	}

	// fruit templates: polarcocca's and polarbillo's carry the runner's run_object, which their controllers
	// remove; polarbillo's and polarmoro's are drawn, and polarmoro's turn with spin_moro_fruit
	public static Transform[] fruits(bool run_obj, bool drawn) {
		string[] names = { "apple", "pear", "banana" };
		Transform[] t = new Transform[names.Length];
		for (int i = 0; i < names.Length; i++) {
			GameObject f = build.prefab(names[i]);
			if (drawn) f.AddComponent<MeshRenderer>().sharedMaterial = build.mat(names[i]);
			if (run_obj) f.AddComponent<run_object>().type = (int)e_run_type.apple;
			else if (drawn) f.AddComponent<spin_moro_fruit>();
			t[i] = f.transform;
		}
		return t;
	}
}
