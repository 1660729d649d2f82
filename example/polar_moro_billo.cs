// Scenes of two of the four small games: polarbillo (game_billo, player_billo, ice_float,
// minorca_float) and polarmoro (game_moro, moro_float, player_moro, spin_moro_fruit). The objects,
// components and inspector values their scripts look up, prefabs as inactive templates, blank
// named art and sound.
using UnityEngine;
using UnityEngine.UI;

public static class polar_moro_billo {

	// ---- polarbillo: floes on the lake, the orca under them, billo hopping

	[scene("polarbillo")]
	static void polarbillo() {
		// game_billo moves the camera; the builder gives its angle
		Camera cam = build.camera("Main Camera", new Vector3(0, 3, -1.5f), new Vector3(45, 0, 0));
		build.music();
		build.fade();

		build.obj("lake").AddComponent<MeshRenderer>().sharedMaterial = build.mat("lake");

		GameObject go = build.obj("game");
		go.AddComponent<input>();
		go.AddComponent<AudioSource>();
		// behind the camera, so that play spawns it ahead at once; no collider (billo's rays land on floes)
		build.obj("minorca", go.transform, new Vector3(0, -10, -5)).AddComponent<minorca_float>();

		// the shadow is placed in world coordinates, so it is a root object
		GameObject shadow = build.obj("shadow");
		shadow.AddComponent<MeshRenderer>().sharedMaterial = build.mat("shadow");
		GameObject billo = build.obj("billo");
		billo.AddComponent<Animator>();
		billo.AddComponent<input>();
		billo.AddComponent<player_billo>().shadow = shadow.transform;

		Transform hud = polar.hud_canvas(false);
		Transform pause = polar.pause_canvas();

		game_billo g = go.AddComponent<game_billo>();
		g.camera = cam;
		g.ice_prefabs = new Transform[] { floe() };
		g.prefab_fruits = polar.fruits(true, true);
		g.prefab_splash = build.effect("splash");
		g.lake_uv_speed = new Vector2(0.02f, 0.01f);
		g.music = build.clip("music_billo");
		g.snd_fruit = build.clip("fruit_add");
		g.snd_land = build.clip("land");
		g.snd_jump = build.clip("jump");
		g.snd_splash = build.clip("splash");
		g.snd_icebreak = build.clip("icebreak");
		g.sound_click = build.clip("click");
		g.sound_select = build.clip("select");
		polar.buttons(go.transform, hud, pause);
	}

	// a floe: ice_float, the collider billo lands on, its crack clips, the fruit's shadow and timer
	static Transform floe() {
		GameObject f = build.prefab("ice");
		BoxCollider c = f.AddComponent<BoxCollider>();
		c.size = new Vector3(1.4f, 0.2f, 1.4f);
		Animation a = f.AddComponent<Animation>();
		foreach (string n in new string[] { "first", "crack_1", "crack_2", "crack_3" })
			a.AddClip(new AnimationClip { name = n }, n);
		build.obj("fruit_shadow", f.transform).AddComponent<MeshRenderer>().sharedMaterial = build.mat("fruit_shadow");
		build.obj("fruit_timer", f.transform, new Vector3(0, 0.6f, 0)).AddComponent<TextMesh>();
		f.AddComponent<ice_float>();
		return f.transform;
	}

	// ---- polarmoro: creatures drifting in lanes, the safe ice in front, the keeper wandering on it

	[scene("polarmoro")]
	static void polarmoro() {
		build.camera("Main Camera", new Vector3(0, 3.5f, -4), new Vector3(40, 0, 0));
		build.music();
		build.fade();

		build.obj("water").AddComponent<MeshRenderer>().sharedMaterial = build.mat("water");
		// top at 0.1, from z -1 to 0.5: the saved creatures rest at z 0, the lanes start at z 1
		build.box("safe_ice", null, new Vector3(0, -0.4f, -0.25f), new Vector3(12, 1, 1.5f));

		GameObject go = build.obj("game");
		go.AddComponent<input>();
		go.AddComponent<AudioSource>();

		GameObject moro = build.obj("moro", null, new Vector3(0, 0.1f, -0.6f));
		moro.AddComponent<Animator>();
		moro.AddComponent<player_moro>();

		Transform hud = polar.hud_canvas(false);
		Transform pause = polar.pause_canvas();

		game_moro g = go.AddComponent<game_moro>();
		g.prefab_moro = creature();
		g.prefab_fruits = polar.fruits(false, true);
		g.prefab_splash = build.effect("splash");
		g.music = build.clip("music_moro");
		g.sound_release = build.clip("release");
		g.sound_teleport = build.clip("teleport");
		g.sound_saved = build.clip("saved");
		g.sound_splash = build.clip("splash");
		g.sound_score = build.clip("score");
		g.sound_fruit_add = build.clip("fruit_add");
		g.sound_click = build.clip("click");
		g.sound_select = build.clip("select");
		polar.buttons(go.transform, hud, pause);
	}

	// a creature: moro_float, its Animator, the collider the pointer's ray picks, its shadow and water ring
	static Transform creature() {
		GameObject m = build.prefab("creature");
		m.AddComponent<Animator>().Play("Idle");	// the controller's entry state
		BoxCollider c = m.AddComponent<BoxCollider>();
		c.center = new Vector3(0, 0.2f, 0);
		c.size = new Vector3(0.7f, 0.6f, 0.7f);
		build.obj("shadow", m.transform).AddComponent<MeshRenderer>().sharedMaterial = build.mat("shadow");
		build.obj("water", m.transform).AddComponent<MeshRenderer>().sharedMaterial = build.mat("water_ring");
		m.AddComponent<moro_float>();
		return m.transform;
	}
}
