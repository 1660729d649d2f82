using System.Linq;
using UnityEngine;
using Xunit;

public class tools_tests : game_test {
	napsmap map => Host.FindPath("map").GetComponent<napsmap>();
	int vertices(string path) => Host.FindPath(path).GetComponent<MeshFilter>().sharedMesh.vertices.Length;

	// job 29: the map comes from its file; a tile picked from the atlas is pasted at the pointer and
	// undo takes the paste back; button 1 drags the map in whole tiles
	[Fact]
	public void napsmap_paste_undo_and_drag() {
		load("napsmap", 2);
		Assert.Equal(31, map.get_tile_at(0, 4, 0));
		Assert.Equal(1396, vertices("map/layer_0"));
		Assert.Equal(1020, Host.FindPath("map/picker/layer").GetComponent<MeshFilter>().sharedMesh.uv.Distinct().Count());	// each cell its own atlas tile
		tap(new Vector2(581, 148));	// picker cell (1,1): atlas tile 17
		tap(new Vector2(253, 459));	// map cell (8,4)
		Assert.True(logged("paste 17 at 8,4 layer 0"));
		Assert.Equal(1400, vertices("map/layer_0"));
		map.undo();
		Assert.Equal(0, map.get_tile_at(8, 4, 0));
		Assert.Equal(1396, vertices("map/layer_0"));

		Host.SetPointer(new Vector2(640, 360));
		Host.SetButton(1, true);
		Host.Frame(2);
		Host.SetPointer(new Vector2(740, 410));	// 2.8 and 1.4 units at 36 pixels a unit
		Host.Frame();
		Host.SetButton(1, false);
		Host.Frame();
		Assert.Equal(new Vector3(2.5f, 1f, 10f), Host.FindPath("map").transform.localPosition);
	}

	// job 30: the parts move by themselves as the frames run
	[Fact]
	public void moving_parts_move_with_the_frames() {
		load("btn_jump");
		float y = Host.FindPath("canvas/btn").transform.localPosition.y;
		Host.Frame(10);
		Assert.NotEqual(y, Host.FindPath("canvas/btn").transform.localPosition.y);
		load("entering", 61);
		Assert.InRange(Host.ScreenPointOf(Host.FindPath("canvas/panel")).x, 630, 650);
		load("LocalAnimation");
		Assert.Equal(new Vector3(2f, 4f, 10f), Host.FindPath("animated").transform.position);
		Host.Frame(70);
		Vector3 stopped = Host.FindPath("animated").transform.position;
		Host.Frame();
		Assert.Equal(stopped, Host.FindPath("animated").transform.position);
		load("mtl_uv", 60);
		Vector2 o = Host.FindPath("clouds").GetComponent<Renderer>().material.mainTextureOffset;
		Assert.Equal(0.1f, o.x, 4);
		Assert.Equal(-0.05f, o.y, 4);
		load("napsmap", 2);
		map.create_sky(0);
		Host.Frame();
		Vector3 p = Host.FindPath("sky(Clone)").transform.position;
		Host.Frame(30);
		Assert.NotEqual(p.x, Host.FindPath("sky(Clone)").transform.position.x);
		Assert.Equal(20f, p.z);
	}

	// job 31: only the android-flagged object stays; DemoScript draws its text area
	[Fact]
	public void platform_filters_and_demo_text_area() {
		Cursor.visible = true;
		load("platform_specific");
		Assert.Equal(new[] { "for_android", "cursor" }, Host.ActivePaths());
		Assert.True(Cursor.visible);
		load("DemoScript");
		Assert.Equal(new[] { "Click Here at 540,50 size 200x30" }, GUI.drawn);
	}

	// runs of following atlas tiles, with rows one atlas row apart, make one quad; the tile set doesn't merge
	[Fact]
	public void merged_runs_make_fewer_quads_and_a_mesh_collider() {
		load("napsmap", 2);
		ushort[] t = new ushort[24];
		new ushort[] { 1, 2, 3, 0, 17, 18, 19 }.CopyTo(t, 0);
		new ushort[] { 5, 7, 9 }.CopyTo(t, 12);
		map.create(4, 3, t, true);
		Assert.Equal(4, vertices("map/layer_0"));
		Assert.Equal(12, vertices("map/layer_1"));
		Assert.True(Physics.Raycast(new Ray(new Vector3(-0.75f, 0f, -5f), Vector3.forward), out RaycastHit hit));
		Assert.Equal("layer_0", hit.collider.name);
		map.tile_set = true;
		map.regenerate();
		Assert.Equal(6, map.get_tile_at(2, 1, 0));
		Assert.Equal(4 * 11, vertices("map/layer_0"));
	}

	// a paste writes no empty cells; undo swaps with the last saved map, and does nothing when not allowed
	[Fact]
	public void undo_swaps_with_the_last_saved_map() {
		load("napsmap", 2);
		map.save_undo();
		map.paste(2, 1, 1, 1, new ushort[] { 0, 9 }, 1, false);
		Assert.Equal(0, map.get_tile_at(1, 1, 1));
		Assert.Equal(9, map.get_tile_at(2, 1, 1));
		map.undo();
		Assert.Equal(12, map.get_tile_at(2, 1, 1));
		map.undo();
		Assert.Equal(9, map.get_tile_at(2, 1, 1));
		map.allow_undo = false;
		map.undo();
		Assert.Equal(9, map.get_tile_at(2, 1, 1));
		// a larger map gets an undo copy of its own size
		map.allow_undo = true;
		map.create(70, 20, null, true);
		map.set_tile_at(65, 1, 9, 1);
		map.undo();
		Assert.Equal(0, map.get_tile_at(65, 1, 1));
	}

	// a rebuild keeps the flip bits and mirrors the tile; the mesh it replaces is destroyed
	[Fact]
	public void a_rebuild_keeps_the_flips_and_drops_the_old_mesh() {
		load("napsmap", 2);
		Mesh old = Host.FindPath("map/layer_0").GetComponent<MeshFilter>().sharedMesh;
		ushort flipped = (ushort)(5 | napsmap._FLIP_X);
		map.create(2, 1, new ushort[] { flipped, 0, 0, 0 }, true);
		Assert.True(old == null);
		Assert.Equal(flipped, map.get_tile_at(0, 0, 0));
		Vector2[] uv = Host.FindPath("map/layer_0").GetComponent<MeshFilter>().sharedMesh.uv;
		Assert.True(uv[0].x > uv[1].x);	// the lower left corner takes the tile's right edge
	}

	// loaded data keeps the map's size; reloadAndCommit reads the file again on the next Update
	[Fact]
	public void map_data_keeps_the_size_and_reload_reads_the_file() {
		load("napsmap", 2);
		map.load_map_data(new byte[] { 3, 0, 1, 0, 4, 0, 5, 0, 6, 0, 0, 0, 0, 0, 7, 0 }, true);
		Assert.Equal(60, map.tilemapWidth);
		Assert.Equal(6, map.get_tile_at(2, 0, 0));
		Assert.Equal(7, map.get_tile_at(2, 0, 1));
		Assert.Equal(0, map.get_tile_at(0, 4, 0));
		map.reloadAndCommit = true;
		Host.Frame();
		Assert.False(map.reloadAndCommit);
		Assert.Equal(31, map.get_tile_at(0, 4, 0));
	}

	// a layer out of the enabled mask reads empty, takes no writes and is hidden
	[Fact]
	public void the_enabled_mask_shuts_a_layer() {
		load("napsmap", 2);
		map.set_enabled_mask(1);
		map.set_tile_at(13, 4, 9, 1);
		Host.Frame();
		Assert.Equal(0, map.get_tile_at(13, 4, 1));
		Assert.False(Host.FindPath("map/layer_1").GetComponent<Renderer>().enabled);
		map.set_enabled_mask(3);
		Assert.Equal(28, map.get_tile_at(13, 4, 1));
	}

	// the atlas reaches the layers and the child maps; one sky at a time
	[Fact]
	public void atlas_reaches_child_maps_and_sky_is_replaced() {
		load("napsmap", 2);
		Texture2D atlas = new Texture2D { name = "atlas_2" };
		map.assign_tiles(atlas, null);
		Assert.Same(atlas, Host.FindPath("map/layer_1").GetComponent<Renderer>().material.mainTexture);
		Assert.Same(atlas, Host.FindPath("map/picker/layer").GetComponent<Renderer>().material.mainTexture);
		map.create_sky(0);
		Host.Frame();
		map.create_sky(0);
		Host.Frame();
		Assert.Single(Host.ActivePaths(), "sky(Clone)");
		map.create_sky(1);
		Host.Frame();
		Assert.DoesNotContain("sky(Clone)", Host.ActivePaths());
	}
}
