// Scenes of two of the four small games: polarmax (game_max, max_penguin) and polarcocca
// (game_cocca, vaso, falling_fruit). The objects, components and inspector values their scripts
// look up, prefabs as inactive templates, blank named art and sound.
using UnityEngine;
using UnityEngine.UI;

public static class polar_max_cocca {

	// ---- polarmax: eight penguin slots on the water, the orca and the beam

	// the slots: two rows of four on the water (y -1.25 is sunk, max_penguin raises them to -0.25)
	static readonly Vector3[] max_slots = {
		new Vector3(-2.4f, -1.25f, 0.5f), new Vector3(-0.8f, -1.25f, 0.5f), new Vector3(0.8f, -1.25f, 0.5f), new Vector3(2.4f, -1.25f, 0.5f),
		new Vector3(-2.4f, -1.25f, 2.5f), new Vector3(-0.8f, -1.25f, 2.5f), new Vector3(0.8f, -1.25f, 2.5f), new Vector3(2.4f, -1.25f, 2.5f),
	};

	[scene("polarmax")]
	public static void polarmax() {
		Camera cam = build.camera("Main Camera", new Vector3(0, 7, -5), new Vector3(55, 0, 0));
		build.music();
		build.fade();

		GameObject go = build.obj("game");
		go.AddComponent<input>();
		go.AddComponent<AudioSource>();
		for (int i = 0; i < max_slots.Length; i++) target("penguin", go.transform, max_slots[i]);
		target("minorca", go.transform, max_slots[0]);

		player("max", new Vector3(0, 0, -2));
		beam();
		Transform hud = polar.hud_canvas(false);
		Transform pause = polar.pause_canvas();

		// the controller with its prefabs and sounds
		game_max g = go.AddComponent<game_max>();
		g.camera = cam.transform;
		g.prefab_fruits = polar.fruits(false, false);
		g.prefab_ice = build.prefab("ice").transform;
		g.prefab_splash = build.effect("splash");
		g.prefab_icebreak = build.effect("icebreak");
		g.music = build.clip("music_max");
		g.sound_freeze = build.clip("freeze");
		g.sound_splash = build.clip("splash");
		g.sound_icebreak = build.clip("icebreak");
		g.sound_fruit_collect = build.clip("fruit_collect");
		g.sound_fruit_add = build.clip("fruit_add");
		g.sound_score = build.clip("score");
		g.sound_death = build.clip("death");
		g.sound_click = build.clip("click");
		g.sound_select = build.clip("select");
		polar.buttons(go.transform, hud, pause);
	}

	// a penguin (or the orca): max_penguin, a collider the beam's ray hits, its Animator
	static void target(string name, Transform game, Vector3 pos) {
		GameObject p = build.obj(name, game, pos);
		p.AddComponent<Animator>().Play("Idle");	// the controller's entry state
		BoxCollider c = p.AddComponent<BoxCollider>();
		c.center = new Vector3(0, 0.25f, 0);
		c.size = new Vector3(0.8f, 1.2f, 0.8f);
		p.AddComponent<max_penguin>();
	}

	// ---- polarcocca: flower pots that wilt, fruit slots, the beam

	static readonly Vector3[] cocca_pots = {
		new Vector3(-2.4f, 0, 0), new Vector3(-0.8f, 0, 0), new Vector3(0.8f, 0, 0), new Vector3(2.4f, 0, 0),
		new Vector3(-1.6f, 0, 2), new Vector3(0, 0, 2), new Vector3(1.6f, 0, 2),
	};
	static readonly Vector3[] cocca_fruit_slots = {
		new Vector3(-1.6f, 0, 1), new Vector3(0, 0, 1), new Vector3(1.6f, 0, 1),
	};

	[scene("polarcocca")]
	public static void polarcocca() {
		Camera cam = build.camera("Main Camera", new Vector3(0, 7, -4), new Vector3(60, 0, 0));
		build.music();
		build.fade();

		GameObject go = build.obj("game");
		go.AddComponent<input>();
		go.AddComponent<AudioSource>();
		for (int i = 0; i < cocca_pots.Length; i++) {
			GameObject pot = build.obj("flower_" + (i + 1), go.transform, cocca_pots[i]);
			Animation a = pot.AddComponent<Animation>();
			var wilt = new AnimationClip { name = "wilt" };
			Host.SetClipLength(wilt, 2);
			a.AddClip(wilt, "wilt");
			build.obj("ptc", pot.transform).AddComponent<ParticleSystem>();
			pot.AddComponent<vaso>();
		}
		for (int i = 0; i < cocca_fruit_slots.Length; i++) {
			GameObject slot = build.obj("slot_" + (i + 1) + "_fruit", go.transform, cocca_fruit_slots[i]);
			slot.AddComponent<MeshRenderer>().sharedMaterial = build.mat("fruit_shadow");
			slot.AddComponent<falling_fruit>();
		}

		player("cocca", new Vector3(0, 0, -2));
		beam();
		Transform hud = polar.hud_canvas(true);
		Transform pause = polar.pause_canvas();

		game_cocca g = go.AddComponent<game_cocca>();
		g.camera = cam.transform;
		g.prefab_fruits = polar.fruits(true, false);
		g.prefab_revive = build.effect("revive");
		g.music = build.clip("music_cocca");
		g.sound_death = build.clip("death");
		g.sound_freeze = build.clip("freeze");
		g.sound_fruit_collect = build.clip("fruit_collect");
		g.sound_fruit_add = build.clip("fruit_add");
		g.sound_fruit_impact = build.clip("fruit_impact");
		g.sound_score = build.clip("score");
		g.sound_click = build.clip("click");
		g.sound_select = build.clip("select");
		polar.buttons(go.transform, hud, pause);
	}

	// ---- shared parts

	// the player: Animator and its "_power" particles (a second system as its first child)
	static void player(string name, Vector3 pos) {
		GameObject p = build.obj(name, null, pos);
		p.AddComponent<Animator>().Play("Idle");	// the controller's entry state
		GameObject pw = build.obj("_power", p.transform);
		pw.AddComponent<ParticleSystem>();
		build.obj("glow", pw.transform).AddComponent<ParticleSystem>();
	}

	// the beam's end: its sound (the volume follows the beam) and its "ptc" particles
	static void beam() {
		GameObject pw = build.obj("power");
		pw.AddComponent<AudioSource>();
		build.obj("ptc", pw.transform).AddComponent<ParticleSystem>();
	}
}
