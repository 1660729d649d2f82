// The level map tool (napsmap with dragger and the editor's map_editor; its sky drifts with map_drag), the moving parts
// that no game scene holds, each in a scene of its own name (circle_bar, screen_align, death_cue,
// LocalAnimation, btn_jump, btn_squash, entering, uv_scroller, mtl_uv), the platform filters
// (platform_specific, pc_only, iphone_only, CustomCursor) and DemoScript.
using UnityEngine;

public static class tools_scenes {

	[scene("napsmap")]
	static void napsmap_scene() {
		// the editor's camera looks straight at the map, without perspective
		Camera cam = build.camera("Main Camera", new Vector3(0f, 0f, -10f), Vector3.zero);
		cam.orthographic = true;
		cam.orthographicSize = 10f;

		Material tiles = build.mat("tiles");
		tiles.mainTexture = build.tex("tiles");
		Material[] materials = new Material[] { tiles };

		GameObject sky = build.prefab("sky");
		sky.AddComponent<MeshRenderer>().sharedMaterial = build.mat("sky");
		sky.AddComponent<map_drag>();

		GameObject go = build.obj("map");
		build.obj("layer_0", go.transform);
		build.obj("layer_1", go.transform);
		napsmap map = go.AddComponent<napsmap>();
		map.map_file = "runner_map";
		map.tilemapWidth = 60;
		map.tilemapHeight = 20;
		map.tile_file = "";
		map.tile_file_2 = "";
		map.tile_file_3 = "";
		map.allow_undo = true;
		map.layers_z = new float[] { 0f, -0.01f };
		map.Materials = materials;
		map.sky_prefab = sky.transform;

		// the tile-set picker: a child map showing the whole atlas, one cell per tile
		GameObject pg = build.obj("picker", go.transform, new Vector3(0f, -7.5f, 0f));
		napsmap picker = pg.AddComponent<napsmap>();
		picker.map_file = "";
		picker.tile_file = "";
		picker.tile_file_2 = "";
		picker.tile_file_3 = "";
		picker.tile_set = true;
		picker.tilemapWidth = 16;
		picker.tilemapHeight = 16;
		picker.tileWidth = 0.25f;
		picker.tileHeight = 0.25f;
		picker._generateMeshCollider = false;
		picker.Materials = materials;	// the map's atlas

		go.AddComponent<input>();
		go.AddComponent<dragger>();
		map_editor editor = go.AddComponent<map_editor>();
		editor.map = map;
		editor.picker = picker;
	}

	[scene("circle_bar")]
	static void circle_bar_scene() {
		camera();
		GameObject go = build.obj("bar", null, new Vector3(0f, 0f, 5f));
		go.AddComponent<MeshRenderer>().sharedMaterial = build.mat("circle_bar");
		go.AddComponent<circle_bar>().offset = 0.25f;
	}

	[scene("screen_align")]
	static void screen_align_scene() {
		camera();
		// -1..1 across the screen, 10 in front of the camera: the top right corner
		build.obj("corner", null, new Vector3(0.8f, 0.8f, 10f)).AddComponent<screen_align>();
	}

	[scene("death_cue")]
	static void death_cue_scene() {
		Camera cam = build.camera("camera", Vector3.zero, Vector3.zero);
		GameObject go = build.obj("death_cue", cam.transform);
		go.AddComponent<MeshRenderer>().sharedMaterial = build.mat("death_cue");
		go.AddComponent<death_cue>().camera = cam;
	}

	[scene("LocalAnimation")]
	static void local_animation_scene() {
		camera();
		GameObject go = build.obj("animated", null, new Vector3(1f, 2f, 5f));
		Animation anim = go.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { name = "bob" }, "bob");
		anim.Play();	// Unity's "Play Automatically": the clip starts with the scene
		go.AddComponent<LocalAnimation>();
	}

	[scene("btn_jump")]
	static void btn_jump_scene() {
		Canvas canvas = build.canvas("canvas");
		build.image("btn", canvas.transform).gameObject.AddComponent<btn_jump>();
	}

	[scene("btn_squash")]
	static void btn_squash_scene() {
		Canvas canvas = build.canvas("canvas");
		build.image("btn", canvas.transform).gameObject.AddComponent<btn_squash>();
	}

	[scene("entering")]
	static void entering_scene() {
		Canvas canvas = build.canvas("canvas");
		entering e = build.image("panel", canvas.transform).gameObject.AddComponent<entering>();
		e.time = 1f;
		e.offset_x = 400f;
	}

	[scene("uv_scroller")]
	static void uv_scroller_scene() {
		camera();
		GameObject go = build.obj("water", null, new Vector3(0f, 0f, 5f));
		go.AddComponent<MeshRenderer>().sharedMaterial = build.mat("water");
		go.AddComponent<uv_scroller>().uv_spd = new Vector2(0.2f, 0f);
	}

	[scene("mtl_uv")]
	static void mtl_uv_scene() {
		camera();
		GameObject go = build.obj("clouds", null, new Vector3(0f, 0f, 5f));
		go.AddComponent<MeshRenderer>().sharedMaterial = build.mat("clouds");
		go.AddComponent<mtl_uv>().uv_speed = new Vector2(0.1f, -0.05f);
	}

	[scene("platform_specific")]
	static void platform_specific_scene() {
		build.obj("for_android").AddComponent<platform_specific>().android = true;
		build.obj("for_ios").AddComponent<platform_specific>().ios = true;
		build.obj("for_pc").AddComponent<pc_only>();
		build.obj("for_iphone").AddComponent<iphone_only>();
		CustomCursor cc = build.obj("cursor").AddComponent<CustomCursor>();
		cc.cursorTexture = build.tex("cursor");
		cc.ccEnabled = true;
	}

	[scene("DemoScript")]
	static void demo_script_scene() {
		build.obj("demo").AddComponent<DemoScript>().guiSkin = new GUISkin { name = "skin" };
	}

	static Camera camera() {
		return build.camera("Main Camera", Vector3.zero, Vector3.zero);
	}
}
