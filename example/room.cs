// The pet's room (room.cs and its toys): the room object with its layers, the pet and environment
// prefabs, the toys, the collider buttons the camera's ray finds, the dioramas of the missions.
using UnityEngine;
using UnityEngine.UI;

public static class room_scene {
	[scene("room")]
	static void build_room() {
		// camera looks along +z at the pet, which stands at the origin
		build.camera("Main Camera", new Vector3(0, 0.35f, -1.5f), Vector3.zero);
		build.music();
		build.obj("dummy");

		// fade (fader) and the selfie flash
		Canvas ui = build.canvas("Interface");
		build.fade(ui.transform);
		Image flash = build.image("white_flash", ui.transform);
		flash.color = new Color(1, 1, 1, 0);

		// the toy's place and the buttons, in front of the pet
		build.box("toy_container", null, new Vector3(0, 0.05f, -0.8f), new Vector3(0.12f, 0.12f, 0.12f));
		button("btn_left", -0.25f, 0.05f);
		button("btn_right", 0.25f, 0.05f);
		button("btn_bracelet", -0.6f, 0.05f);
		button("btn_mission", 0.6f, 0.05f);
		button("btn_naps", -0.6f, 0.65f);
		button("btn_tropical", -0.4f, 0.65f);
		button("btn_info", 0.6f, 0.65f);

		GameObject go = build.obj("room");
		go.AddComponent<input>();
		go.AddComponent<AudioSource>();
		room r = go.AddComponent<room>();
		r.white_flash = flash;
		r.music = build.clip("music_room");
		r.sound_swoosh = build.clip("swoosh");
		r.sound_crunch = build.clip("crunch");
		r.sound_snore = build.clip("snore");
		r.sound_click = build.clip("click");
		r.sound_select = build.clip("select");
		r.sound_camera = build.clip("camera_shot");
		r.sound_guitar = new AudioClip[] { build.clip("guitar_1"), build.clip("guitar_2"), build.clip("guitar_3") };

		// the missions' screen: a back button (900) and the swipe hint
		Canvas c = build.canvas("canvas", go.transform);
		GameObject back = build.ui("btn_back", c.transform, new Vector2(-560, 300), new Vector2(120, 80));
		back.AddComponent<Image>();
		back.AddComponent<input>();
		canvas_button cb = back.AddComponent<canvas_button>();
		cb.working = true;
		cb.function_id = 900;
		cb.receiver = go.transform;
		build.image("swipe_hint", c.transform).gameObject.AddComponent<flash_image>();

		// the dioramas, slot i at x = 100 + 3i (room.diorama_right/left keep that spacing)
		GameObject mini = build.obj("MINI", go.transform, new Vector3(-100, 0.3f, 0));
		string[] games = { "runner", "polarbillo", "polarmoro", "polarmax", "polarcocca" };
		r.dioramas = new Transform[games.Length];
		for (int i = 0; i < games.Length; i++) {
			GameObject d = build.obj("diorama_" + games[i], mini.transform, new Vector3(100 + 3 * i, 0, 0));
			d.AddComponent<diorama>();
			r.dioramas[i] = d.transform;
		}

		GameObject layer = build.obj("layer", go.transform);
		build.obj("zzz", layer.transform).AddComponent<ParticleSystem>();
		build.obj("cruch", layer.transform).AddComponent<ParticleSystem>();
		build.obj("stunned", layer.transform, new Vector3(0, 0.7f, 0)).AddComponent<ParticleSystem>();
		build.obj("toy_shadow", layer.transform);

		r.prefab_player = player().transform;
		r.prefab_environment = build.prefab("prefab_environment").transform;
		toys(r);
	}

	// a collider button of the room, seen by the camera
	static void button(string name, float x, float y) {
		build.box(name, null, new Vector3(x, y, -0.8f), new Vector3(0.1f, 0.1f, 0.1f));
	}

	// the pet: Animator, head look, the rig's root and the touchable parts
	static GameObject player() {
		GameObject p = build.prefab("prefab_player");
		p.AddComponent<Animator>();
		p.AddComponent<HeadLookController>();
		build.obj("Bip001", p.transform);
		build.box("head", p.transform, new Vector3(0, 0.55f, 0), new Vector3(0.3f, 0.2f, 0.3f));
		build.box("papillon", p.transform, new Vector3(0, 0.42f, -0.1f), new Vector3(0.12f, 0.06f, 0.1f));
		build.box("belly", p.transform, new Vector3(0, 0.27f, 0), new Vector3(0.3f, 0.24f, 0.3f));
		build.box("hand_L", p.transform, new Vector3(0.25f, 0.3f, 0), new Vector3(0.12f, 0.12f, 0.12f));
		build.box("hand_R", p.transform, new Vector3(-0.25f, 0.3f, 0), new Vector3(0.12f, 0.12f, 0.12f));
		build.box("foot_L", p.transform, new Vector3(0.1f, 0.05f, 0), new Vector3(0.12f, 0.1f, 0.12f));
		build.box("foot_R", p.transform, new Vector3(-0.1f, 0.05f, 0), new Vector3(0.12f, 0.1f, 0.12f));
		return p;
	}

	// the toys of the container (jp_item types, the candy first) and the toys once placed
	static void toys(room r) {
		string[] names = { "candy", "ball", "radio", "soap", "pillow", "butterfly", "camera", "jumper", "fisher", "guitar", "box" };
		int[] types = { 1, 0, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
		r.prefab_toys = new Transform[names.Length];
		for (int i = 0; i < names.Length; i++) {
			GameObject t = build.prefab("toy_" + names[i]);
			jp_item it = t.AddComponent<jp_item>();
			it.type = types[i];
			if (types[i] != 6) it.angular_speed = new Vector3(0, 1, 0);
			if (types[i] == 3) build.obj("bolle", t.transform).AddComponent<ParticleSystem>();
			r.prefab_toys[i] = t.transform;
		}

		r.prefab_ball = placed("prefab_ball", 0.1f).transform;
		r.prefab_ball.gameObject.AddComponent<bouncing_ball>();
		r.prefab_radio = placed("prefab_radio", 0.1f).transform;
		r.prefab_radio.gameObject.AddComponent<drop_down>();
		r.prefab_pillow = build.prefab("prefab_pillow").transform;
		r.prefab_pillow.gameObject.AddComponent<drop_down_pillow>();
		r.prefab_butterfly = placed("prefab_butterfly", 0.1f).transform;
		r.prefab_butterfly.gameObject.AddComponent<butterfly>();
		animation(r.prefab_butterfly.gameObject, "fly");
		r.prefab_camera = placed("prefab_camera", 0.1f).transform;
		r.prefab_jumper = build.prefab("prefab_jumper").transform;
		animation(r.prefab_jumper.gameObject, "trampolo idle");
		r.prefab_fisher = build.prefab("prefab_fisher").transform;
		r.prefab_fisher.localPosition = new Vector3(0.4f, 0, 0);
		r.prefab_guitar = placed("prefab_guitar", 0.2f).transform;
		r.prefab_guitar.localPosition = new Vector3(0, 0.27f, -0.2f);
		r.prefab_box = placed("prefab_box", 0.1f).transform;
		animation(r.prefab_box.gameObject, "open");
		drop_down_box db = r.prefab_box.gameObject.AddComponent<drop_down_box>();
		db.prefab_open = build.prefab("prefab_open").transform;
	}

	// a placed toy's prefab with the collider that room.check_collisions finds by its name
	static GameObject placed(string name, float size) {
		GameObject p = build.prefab(name);
		p.AddComponent<BoxCollider>().size = new Vector3(size, size, size);
		return p;
	}

	static void animation(GameObject go, string clip) {
		go.AddComponent<Animation>().AddClip(new AnimationClip { name = clip }, clip);
	}
}
