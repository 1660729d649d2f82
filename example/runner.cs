// The runner scene: what runner, player_run, camera_run, hud_run, score_table, questionario and the
// run objects look up, as the scene and its prefabs would hold it (jobs 13-20).
using UnityEngine;
using UnityEngine.UI;

public static class runner_scene {
	/// <summary>
	/// This is the default size of every button, text_box, value_box and multiplier_panel here, and
	/// of the HUD's three counters: 160 by 60.
	/// </summary>
	static readonly Vector2 btn_size = new Vector2(160, 60);

	[scene("runner")]
	public static void build_runner() {
		// "game" first, so that the buttons can name it; its runner is added last, so that the
		// canvases' scripts start before the runner turns them off
		GameObject game = build.obj("game");
		build.music();
		build.fade();

		// The main camera sits 2 up and 2.5 back, pitched 30 degrees down, and camera_run goes on
		// it before any other scene script exists.
		Camera cam = build.camera("Main Camera", new Vector3(0, 2, -2.5f), new Vector3(30, 0, 0));
		cam.gameObject.AddComponent<camera_run>();

		// canvases
		Transform scores = build.canvas("SCORES").transform;
		// SCORES, HISCORE and PAUSE each hold a 1280 by 720 child named canvas, and their contents
		// hang under that child rather than under the canvas itself.
		Transform sc = build.ui("canvas", scores, Vector2.zero, new Vector2(1280, 720)).transform;
		// The three value boxes sit 250 up at x -400, 0 and 400, each with a txt child.
		value_box("score", sc, new Vector2(-400, 250));
		value_box("best", sc, new Vector2(0, 250));
		value_box("fruits", sc, new Vector2(400, 250));
		GameObject table = build.ui("score_table", sc, Vector2.zero, new Vector2(600, 50));
		// score_table gets its slot prefab at once; score_slot_prefab below builds that prefab.
		table.AddComponent<score_table>().prefab_score = score_slot_prefab();

		Transform hiscore = build.canvas("HISCORE").transform;
		Transform hc = build.ui("canvas", hiscore, Vector2.zero, new Vector2(1280, 720)).transform;
		build.text("score", hc, "0");
		text_box("prize_txt", hc, new Vector2(0, -100));
		build.obj("hero", hiscore, new Vector3(0, 0, 5));

		Transform pause = build.canvas("PAUSE").transform;
		Transform pc = build.ui("canvas", pause, Vector2.zero, new Vector2(1280, 720)).transform;
		build.text("txt", pc, "");
		// The pause buttons carry ids 2, 3 and 4 from left to right, 200 apart on a row 200 below
		// the centre, and all send to game.
		button("btn_restart", pc, new Vector2(-200, -200), 2, game.transform);
		button("btn_exit", pc, new Vector2(0, -200), 3, game.transform);
		button("btn_resume", pc, new Vector2(200, -200), 4, game.transform);

		Transform hud = build.canvas("HUD").transform;
		// hud_run is handed only the HUD's own prize_txt box, set further down; the INTRO canvas's
		// prize_txt goes to the runner instead.
		hud_run hr = hud.gameObject.AddComponent<hud_run>();
		build.ui("meters", hud, new Vector2(-500, 320), btn_size).AddComponent<Text>();
		build.ui("fruits", hud, new Vector2(-300, 320), btn_size).AddComponent<Text>();
		build.ui("power", hud, new Vector2(-100, 320), btn_size).AddComponent<Text>();
		// saveme groups its panel, its lives box and button 501 in a 400 by 200 area at the screen
		// centre.
		Transform saveme = build.ui("saveme", hud, new Vector2(0, 0), new Vector2(400, 200)).transform;
		build.image("Panel_tm", saveme);
		text_box("Panel_lives", saveme, new Vector2(0, 60));
		button("btn_saveme", saveme, new Vector2(0, -40), 501, game.transform);
		Transform letters = build.ui("letters", hud, new Vector2(0, 200), new Vector2(400, 60)).transform;
		build.text("bonus", letters, "");
		// The two multiplier panels sit at x 500, at 200 and 100 up, each with a text child and a
		// 60 by 10 child named life.
		multiplier_panel("Panel_coin_mult", hud, new Vector2(500, 200));
		multiplier_panel("Panel_score_mult", hud, new Vector2(500, 100));
		text_box("restart", hud, new Vector2(0, 0));
		hr.prize_txt = text_box("prize_txt", hud, new Vector2(0, 120));
		// btn_pause, id 1, sits in the top-right area, 560 right and 320 up.
		button("btn_pause", hud, new Vector2(560, 320), 1, game.transform);

		Transform select = build.obj("SELECT").transform;
		for (int c = 0; c < 4; c++) {
			// x = c * 1.5 - 2.25 lines the four characters up at -2.25, -0.75, 0.75 and 2.25,
			// centred on 0, at z -199. The SELECT hero is one unit nearer, at -198.
			GameObject ch = build.obj("char_" + (c + 1), select, new Vector3(c * 1.5f - 2.25f, 0, -199));
			ch.AddComponent<Animator>();
		}
		build.obj("hero", select, new Vector3(0, 0, -198));
		Transform sel_ui = build.canvas("canvas", select).transform;
		// The character buttons get ids 301 to 304 at x -300, -100, 100 and 300, so btn_char_1
		// lines up with char_1; btn_go below is 310.
		for (int c = 0; c < 4; c++) button("btn_char_" + (c + 1), sel_ui, new Vector2(c * 200 - 300, -200), 301 + c, game.transform);
		button("btn_go", sel_ui, new Vector2(0, -300), 310, game.transform);

		Transform intro = build.canvas("INTRO").transform;
		Transform bc = build.ui("buttons_code", intro, Vector2.zero, new Vector2(1280, 720)).transform;
		// Six of the INTRO buttons run along a row 150 below the centre, 200 apart from -450 to
		// 550; btn_play sits alone, 250 down.
		button("btn_play", bc, new Vector2(0, -250), 200, game.transform);
		button("btn_codes", bc, new Vector2(-450, -150), 401, game.transform);
		button("btn_shop", bc, new Vector2(-250, -150), 403, game.transform);
		button("btn_questions", bc, new Vector2(-50, -150), 500, game.transform);
		button("btn_scores", bc, new Vector2(150, -150), 250, game.transform);
		button("btn_back", bc, new Vector2(350, -150), 404, game.transform);
		button("btn_room", bc, new Vector2(550, -150), 405, game.transform);
		build.ui("buttons", intro, Vector2.zero, new Vector2(10, 10));
		Transform codes = build.ui("codes", intro, Vector2.zero, new Vector2(1280, 720)).transform;
		Transform[] cyphers = new Transform[6];
		// the cyphers are the digit buttons: 1000 is the units, 1005 the hundred thousands
		for (int c = 0; c < 6; c++) {
			// x = 250 - c * 100 puts cypher_0 at 250 and cypher_5 at -250, so the digits read left
			// to right from the highest place; each starts out showing "0".
			cyphers[c] = button("cypher_" + c, codes, new Vector2(250 - c * 100, 0), 1000 + c, game.transform).transform;
			build.text("text", cyphers[c], "0");
		}
		button("btn_check", codes, new Vector2(-100, -150), 1100, game.transform);
		// btn_reset's id 1200 is also the id of the shop's btn_back, so both send the same
		// function to game.
		button("btn_reset", codes, new Vector2(100, -150), 1200, game.transform);
		Transform code_txt = text_box("code_txt", codes, new Vector2(0, 150));
		Transform shop = build.ui("shop", intro, Vector2.zero, new Vector2(1280, 720)).transform;
		text_box("Panel_fruits", shop, new Vector2(0, 200));
		// The inner call makes the button, and its transform becomes the parent of the empty text;
		// buy_lives is 2000 and buy_power 2001.
		build.text("text", button("buy_lives", shop, new Vector2(-150, 0), 2000, game.transform).transform, "");
		build.text("text", button("buy_power", shop, new Vector2(150, 0), 2001, game.transform).transform, "");
		button("btn_back", shop, new Vector2(0, -150), 1200, game.transform);
		Transform quest = build.ui("questionario", intro, Vector2.zero, new Vector2(1280, 720)).transform;
		questionario q = quest.gameObject.AddComponent<questionario>();
		// The panel Image goes on the questionario object itself, not on a child.
		q.panel = quest.gameObject.AddComponent<Image>();
		q.question = build.text("question", quest, "");
		q.answers = new Image[3];
		for (int a = 0; a < 3; a++) {
			// The answer buttons differ from all the others: they have function id 0, the
			// questionario object as receiver, and data 0, 1 or 2 to tell them apart. They sit at
			// x -300, 0 and 300, and their Image is added after canvas_button.
			q.answers[a] = button("answer_" + (a + 1), quest, new Vector2(a * 300 - 300, -100), 0, quest, a).gameObject.AddComponent<Image>();
			build.text("text", q.answers[a].transform, "");
		}
		// Four status boxes run across the top at y 300, with x from -450 to 450 in steps of 300.
		text_box("Panel_fruits", intro, new Vector2(-450, 300));
		text_box("Panel_score", intro, new Vector2(-150, 300));
		text_box("Panel_lives", intro, new Vector2(150, 300));
		text_box("Panel_power", intro, new Vector2(450, 300));
		Transform prize_txt = text_box("prize_txt", intro, new Vector2(0, 100));
		Transform dot = build.ui("panel_dot", intro, new Vector2(580, 300), new Vector2(40, 40)).transform;

		// the run's world under "game"
		Transform layer = build.obj("game_layer", game.transform).transform;
		GameObject plr = build.obj("player", layer, new Vector3(0, 0.08f, 0));
		CharacterController cc = plr.AddComponent<CharacterController>();
		// The capsule is centred 0.5 up with height 1, so it spans 0 to 1 above the player's
		// origin with radius 0.3; the player itself starts 0.08 up.
		cc.center = new Vector3(0, 0.5f, 0); cc.radius = 0.3f; cc.height = 1.0f;
		plr.AddComponent<input>();
		plr.AddComponent<AudioSource>();
		player_run pr = plr.AddComponent<player_run>();
		build.obj("shadow", layer);

		// There are four shield prefabs, shield_1 at index 0 through shield_4 at index 3, each
		// made of a shield plus a MeshRenderer.
		pr.prefab_shields = new Transform[4];
		for (int c = 0; c < 4; c++) {
			GameObject s = build.prefab("shield_" + (c + 1));
			s.AddComponent<shield>();
			s.AddComponent<MeshRenderer>();
			pr.prefab_shields[c] = s.transform;
		}
		GameObject dj = build.prefab("double_jump_ptc");
		dj.AddComponent<ParticleSystem>();
		pr.prefab_double_jump = dj.transform;
		pr.prefab_dust = build.effect("dust");
		pr.prefab_destroy = build.effect("destroy");
		pr.prefab_magnet = build.prefab("magnet_hand").transform;

		// tutorial signs ride with the camera
		Transform[] tutorials = new Transform[4];
		for (int t = 0; t < 4; t++) {
			// All four signs share one spot, as children of the camera, 0.5 below it and 3 ahead.
			// Each has a finger, a key 0.5 lower, and a text mesh under the key.
			tutorials[t] = build.obj("tutorial_" + (t + 1), cam.transform, new Vector3(0, -0.5f, 3)).transform;
			build.obj("tut_finger", tutorials[t]).AddComponent<MeshRenderer>();
			GameObject key = build.obj("tut_pc_key", tutorials[t], new Vector3(0, -0.5f, 0));
			key.AddComponent<MeshRenderer>();
			GameObject txt = build.obj("txt", key.transform);
			txt.AddComponent<MeshRenderer>();
			txt.AddComponent<TextMesh>();
		}

		// the runner
		runner r = game.AddComponent<runner>();
		// input and the AudioSource are added to game after the runner, so they come after it in
		// the host's order.
		game.AddComponent<input>();
		game.AddComponent<AudioSource>();
		r.panel_dot = dot;
		r.tod_texture = build.tex("tod");
		r.sound_coin = build.clip("coin");
		r.sound_bonus = build.clip("bonus");
		r.sound_swoosh = build.clip("swoosh");
		r.sound_jump = build.clip("jump");
		r.sound_roll = build.clip("roll");
		r.sound_impact = build.clip("impact");
		r.sound_click = build.clip("click");
		r.sound_select = build.clip("select");
		r.music = build.clip("music_runner");
		r.tutorials = tutorials;
		// code_cyphers holds the six digit buttons in order, units first.
		r.code_cyphers = cyphers;
		r.code_txt = code_txt;
		r.prize_txt = prize_txt;
		// The questionario was built on the INTRO canvas before the runner existed, so its link
		// back to the runner is set only here.
		q._game = r;

		GameObject parms = build.prefab("parameters");
		parms.AddComponent<parameters_run>();
		r.prefab_parameters = parms.transform;
		GameObject map = build.prefab("level_map");
		napsmap m = map.AddComponent<napsmap>();
		m.map_file = "runner_map";
		// The map prefab reads its layout from runner_map at 60 by 20 tiles.
		m.tilemapWidth = 60;
		m.tilemapHeight = 20;
		r.prefab_map = map.transform;
		r.blocks_prefab = blocks();

		r.prefab_sky = build.prefab("sky").transform;
		r.prefab_intro = intro_prefab();
		r.prefab_runners = new Transform[4];
		for (int c = 0; c < 4; c++) {
			GameObject man = build.prefab("runner_" + (c + 1));
			Animator a = man.AddComponent<Animator>();
			a.Play("Run");	// the controller's entry state
			// the selection screen's poses hold until another state plays
			Host.SetStateLength(a, "Selection pose", float.MaxValue);
			Host.SetStateLength(a, "Selection enter", float.MaxValue);
			// Each runner prefab carries an empty L Hand child at (-0.3, 0.8, 0).
			build.obj("L Hand", man.transform, new Vector3(-0.3f, 0.8f, 0));
			r.prefab_runners[c] = man.transform;
		}
		r.prefab_fruits = new Transform[6];
		for (int f = 0; f < 6; f++) {
			// Every fruit is type 100 with sub_type 0 and spins; the nine letters are type 101
			// with sub_type 0 to 8.
			r.prefab_fruits[f] = item("fruit_" + f, 100);
			r.prefab_fruits[f].gameObject.AddComponent<spin>();
		}
		r.prefab_letters = new Transform[9];
		for (int l = 0; l < 9; l++) r.prefab_letters[l] = item("letter_" + l, 101, l);
		r.prefab_magnet = item("magnet", 102);
		r.prefab_super = item("super", 103);
		// The coin multipliers share type 104 and the score multipliers type 105, with sub_type 0,
		// 1 and 2 for double, triple and quad; no item in this scene uses type 106.
		r.prefab_double_coin = item("double_coin", 104, 0);
		r.prefab_triple_coin = item("triple_coin", 104, 1);
		r.prefab_quad_coin = item("quad_coin", 104, 2);
		r.prefab_double_score = item("double_score", 105, 0);
		r.prefab_triple_score = item("triple_score", 105, 1);
		r.prefab_quad_score = item("quad_score", 105, 2);
		r.prefab_double_jump = item("double_jump", 107);
	}

	// blocks_list: the obstacle tables get_tile_prefab reads, the environment in pairs, the ground
	static Transform blocks() {
		GameObject b = build.prefab("blocks");
		blocks_list bl = b.AddComponent<blocks_list>();
		// [0] of the first table is tile 0, the empty tile: it is never placed
		bl.blocks_dash_short = new Transform[] { null, obstacle("post", 2, new Vector3(0.5f, 1.2f, 0.4f)) };
		// The obstacle types across these tables are low_fence 0, wall 1, post 2, barricade 3, the
		// tutorials 10 and the tunnel 20.
		bl.blocks_half = new Transform[] { obstacle("low_fence", 0, new Vector3(0.9f, 0.5f, 0.3f)) };
		bl.blocks_dash_tall = new Transform[] { obstacle("barricade", 3, new Vector3(0.9f, 1.4f, 0.3f)) };
		bl.blocks_tall = new Transform[] { obstacle("wall", 1, new Vector3(0.9f, 2.0f, 1.0f)) };
		Transform tunnel = obstacle("tunnel", 20, new Vector3(0.95f, 2.5f, 2.0f));
		// As a trigger, the tunnel's box does not stop the player; it only reports when something
		// enters and leaves.
		tunnel.GetComponent<BoxCollider>().isTrigger = true;
		bl.blocks_tunnel = new Transform[] { tunnel };
		bl.blocks_tutorial = new Transform[4];
		// The tutorial blocks carry sub_type 1 to 4 while sitting at indices 0 to 3.
		for (int t = 0; t < 4; t++) bl.blocks_tutorial[t] = obstacle("tutorial_" + (t + 1), 10, new Vector3(0.9f, 1.5f, 0.2f), t + 1);
		// One empty array is shared by all six tables, so none of them offers a block.
		bl.blocks_ramp = bl.blocks_falling = bl.blocks_vehicle = bl.blocks_car_a = bl.blocks_car_b = bl.blocks_up = new Transform[0];
		bl.environment = new Transform[4];
		for (int e = 0; e < 4; e++) {
			// e / 2 picks the pair and e % 2 its side, so indices 0 to 3 give environment_0_a,
			// environment_0_b, environment_1_a and environment_1_b.
			GameObject env = build.prefab("environment_" + (e / 2) + (e % 2 == 0 ? "_a" : "_b"));
			env.AddComponent<MeshRenderer>();
			bl.environment[e] = env.transform;
		}
		bl.ground = new Transform[2];
		for (int g = 0; g < 2; g++) {
			GameObject gnd = build.prefab("ground_" + g);
			// a piece is 15 long; its floor reaches 30 back under the pieces before it, so that
			// the runner always stands on an older piece as it comes onto a newer one
			BoxCollider bx = gnd.AddComponent<BoxCollider>();
			// A centre of -7.5 and a length of 45 give a floor from z -30 to 15 on the piece, 3.5
			// wide, with its top at y 0 (centre -0.5, height 1).
			bx.center = new Vector3(0, -0.5f, -7.5f);
			bx.size = new Vector3(3.5f, 1, 45);
			bl.ground[g] = gnd.transform;
		}
		bl.easy_meters = 100;
		bl.easy_patterns = new int[] { 2, 3 };
		return b.transform;
	}

	static Transform obstacle(string name, int type, Vector3 size, int sub = 0) {
		Transform o = item(name, type, sub);
		BoxCollider bx = o.gameObject.AddComponent<BoxCollider>();
		// The box rests on the origin and reaches forward: x is centred, y runs from 0 to size.y
		// and z from 0 to size.z. The wall (0.9, 2, 1), for example, fills y 0 to 2 and z 0 to 1.
		bx.center = new Vector3(0, size.y / 2, size.z / 2);
		bx.size = size;
		return o;
	}

	static Transform item(string name, int type, int sub = 0) {
		// Every pickup and obstacle is a prefab with a MeshRenderer and a run_object holding its
		// type and sub_type; sub defaults to 0, and obstacle adds a BoxCollider on top.
		GameObject o = build.prefab(name);
		o.AddComponent<MeshRenderer>();
		run_object ro = o.AddComponent<run_object>();
		ro.type = type;
		ro.sub_type = sub;
		return o.transform;
	}

	// the corridor before the run: the orca, its camera and where that camera goes
	static Transform intro_prefab() {
		GameObject i = build.prefab("intro");
		build.obj("minorca", i.transform, new Vector3(1, 0, 2)).AddComponent<Animator>();
		GameObject ic = build.obj("introcam", i.transform, new Vector3(0, 1.5f, -4));
		ic.AddComponent<Camera>();
		// The intro camera is tagged MainCamera but left inactive.
		ic.tag = "MainCamera";
		ic.SetActive(false);
		// introcam_out has the main camera's height and 30 degree pitch, 15 further along z (12.5
		// against -2.5).
		build.obj("introcam_out", i.transform, new Vector3(0, 2, 12.5f)).transform.rotation = Quaternion.Euler(30, 0, 0);
		return i.transform;
	}

	static Transform score_slot_prefab() {
		GameObject s = build.prefab("score_slot");
		s.AddComponent<RectTransform>();
		score_slot ss = s.AddComponent<score_slot>();
		ss.faces = new Sprite[4];
		// The four faces are bare Sprites named face_0 to face_3, with no texture.
		for (int f = 0; f < 4; f++) ss.faces[f] = new Sprite { name = "face_" + f };
		foreach (string n in new[] { "score", "name" }) {
			// score and name are images, each with a txt child; icn and the pos text follow them.
			Image im = build.image(n, s.transform);
			build.text("txt", im.transform, "");
		}
		build.image("icn", s.transform);
		build.text("pos", s.transform, "");
		return s.transform;
	}

	static canvas_button button(string name, Transform parent, Vector2 pos, int fn, Transform receiver, int data = 0) {
		// Unlike the AR scenes' button, this adds no Image: the object gets only input and
		// canvas_button, sized btn_size, and the answer buttons add their own Image.
		GameObject go = build.ui(name, parent, pos, btn_size);
		go.AddComponent<input>();
		canvas_button b = go.AddComponent<canvas_button>();
		b.working = true;
		b.function_id = fn;
		// data defaults to 0; only the answer buttons pass another value.
		b.data = data;
		b.receiver = receiver;
		return b;
	}

	/// <summary>
	/// text_box returns the box, whose child is named text; value_box names its child txt and
	/// returns nothing, and multiplier_panel also adds a life child.
	/// </summary>
	static Transform text_box(string name, Transform parent, Vector2 pos) {
		Transform t = build.ui(name, parent, pos, btn_size).transform;
		build.text("text", t, "");
		return t;
	}

	static void value_box(string name, Transform parent, Vector2 pos) {
		Transform t = build.ui(name, parent, pos, btn_size).transform;
		build.text("txt", t, "");
	}

	static void multiplier_panel(string name, Transform parent, Vector2 pos) {
		Transform t = build.ui(name, parent, pos, btn_size).transform;
		build.text("text", t, "");
		build.ui("life", t, Vector2.zero, new Vector2(60, 10));
	}
}
