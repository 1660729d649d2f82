using UnityEngine;
using UnityEngine.UI;
using Xunit;

// polarbillo (job 23) and polarmoro (job 24), with the orca and the creatures of issue 3.
public class polar_moro_billo_tests : game_test {

	// loads the scene, waits out the fade and leaves the instructions with Space; the seed makes
	// the floes line up for a hop and the first creature carry a fruit
	void play(string scene) {
		Random.InitState(scene == "polarbillo" ? 2 : 3);
		load(scene, 2);
		Host.Frame(60);
		Host.PressKey(KeyCode.Space);
		Host.Frame(2);
	}

	// ---- polarbillo

	Transform billo { get { return GameObject.Find("billo").transform; } }
	game_billo billo_game { get { return Host.FindPath("game").GetComponent<game_billo>(); } }

	// true when the floe two ahead will be under the player in the one second of a hop
	float last_x = float.NaN;
	bool ahead() {
		foreach (ice_float f in Host.FindPath("game").GetComponentsInChildren<ice_float>()) {
			Vector3 p = f.transform.position;
			if (Mathf.Abs(p.z - billo.position.z - 2) > 0.5f) continue;
			float v = (p.x - last_x) * 60;
			last_x = p.x;
			return Mathf.Abs(p.x + v - billo.position.x) < 0.25f;
		}
		return false;
	}

	[Fact]
	public void billo_hops_onto_the_next_floe() {
		play("polarbillo");
		Transform start = billo.parent;
		// waits until the floe two ahead drifts across the player's path, then hops
		for (int i = 0; i < 400 && !ahead(); i++)
			Host.Frame(1);
		Host.PressKey(KeyCode.Space);
		Host.Frame(70);
		Assert.True(logged("[sound] jump"));
		Assert.True(logged("[sound] land"));
		Assert.NotEqual(start, billo.parent);
		Assert.NotNull(billo.parent.GetComponent<ice_float>());
		Assert.Equal("1", text("HUD/Panel_m/txt"));
	}

	[Fact]
	public void a_floe_drops_the_player_at_the_third_crack_and_retry_restarts() {
		play("polarbillo");
		for (int i = 0; i < 900 && billo_game.get_state() == 0; i++)
			Host.Frame(1);
		Assert.True(logged("touch phase 2"));
		Assert.Equal(1, billo_game.get_state());
		Assert.Null(billo.parent);
		Host.Frame(130);
		Assert.True(Host.FindPath("PAUSE").activeSelf);
		Host.Frame(5);
		tap("PAUSE/canvas/btn_continue");
		Host.Frame(65);
		Assert.Equal(0, billo_game.get_state());
		Assert.NotNull(billo.parent.GetComponent<ice_float>());
	}

	// Escape pauses play only, so continue can't skip the instructions
	[Fact]
	public void billo_escape_on_the_instructions_does_not_pause() {
		load("polarbillo", 62);
		Host.PressKey(KeyCode.Escape);
		Host.Frame(2);
		Assert.Equal(10, billo_game.get_state());
		Assert.False(Host.FindPath("PAUSE").activeSelf);
	}

	[Fact]
	public void the_orcas_jump_kills_a_player_standing_close() {
		play("polarbillo");
		minorca_float orca = Host.FindPath("game/minorca").GetComponent<minorca_float>();
		for (int i = 0; i < 400 && orca.get_jump_time() <= 0; i++)
			Host.Frame(1);
		Assert.True(orca.get_jump_time() > 0);
		Assert.Equal(0, billo_game.get_state());
		// the orca is in the air: placed under the player standing on its floe
		orca.transform.localPosition = new Vector3(billo.position.x + 0.2f, orca.transform.localPosition.y, billo.position.z);
		Host.Frame(1);
		Assert.Equal(1, billo_game.get_state());
		Assert.Equal(0f, orca.get_jump_time());
	}

	// ---- polarmoro

	game_moro moro_game { get { return Host.FindPath("game").GetComponent<game_moro>(); } }

	// the first creature that comes across the water
	moro_float creature() {
		for (int i = 0; i < 300; i++) {
			moro_float[] m = Host.FindPath("game").GetComponentsInChildren<moro_float>();
			if (m.Length > 0) { Host.Frame(30); return m[0]; }
			Host.Frame(1);
		}
		return null;
	}

	// presses on the creature, drags it to a screen point, lets go
	static void drag(moro_float m, Vector2 to) {
		Host.SetPointer(Host.ScreenPointOf(m.gameObject));
		Host.SetButton(0, true);
		Host.Frame(1);
		Host.SetPointer(to);
		Host.Frame(2);
		Host.SetButton(0, false);
		Host.Frame(1);
	}

	[Fact]
	public void a_creature_dragged_onto_safe_ground_is_saved_and_counted() {
		play("polarmoro");
		moro_float m = creature();
		Assert.NotNull(m.transform.Find("fruit"));
		int fruits = game_data.Instance().fruits;
		drag(m, Host.ScreenPointOf(Host.FindPath("safe_ice")));
		Assert.True(logged("[sound] teleport"));
		Assert.True(m.saved);
		Assert.True(logged("[sound] score"));
		Assert.Equal("1", text("HUD/Panel_m/txt"));
		Assert.Equal(fruits + 1, game_data.Instance().fruits);
		Assert.True(logged("[sound] fruit_add"));
		Host.Frame(130);
		Assert.True(m == null);
	}

	[Fact]
	public void a_creature_dropped_in_the_water_splashes_and_drifts_on() {
		play("polarmoro");
		moro_float m = creature();
		drag(m, Host.ScreenPointOf(m.gameObject) + new Vector2(0, 60));
		Assert.False(m.saved);
		Host.Frame(20);
		Assert.True(logged("[sound] splash"));
		float x = m.transform.position.x;
		Host.Frame(30);
		Assert.NotEqual(x, m.transform.position.x);
		Assert.Equal("0", text("HUD/Panel_m/txt"));
		Host.Frame(30);
		Assert.Contains("animator Idle", Host.Describe(m.gameObject));
	}

	[Fact]
	public void pause_stops_the_drift_and_continue_resumes_it() {
		play("polarmoro");
		moro_float m = creature();
		Host.PressKey(KeyCode.Escape);
		Host.Frame(2);
		Assert.Equal(2, moro_game.get_state());
		Assert.True(Host.FindPath("PAUSE").activeSelf);
		float x = m.transform.position.x;
		Host.Frame(30);
		Assert.Equal(x, m.transform.position.x);
		tap("PAUSE/canvas/btn_continue");
		Host.Frame(10);
		Assert.Equal(0, moro_game.get_state());
		Assert.False(Host.FindPath("PAUSE").activeSelf);
		Assert.NotEqual(x, m.transform.position.x);
	}

	[Fact]
	public void home_saves_the_best_and_goes_to_the_room() {
		play("polarmoro");
		moro_float m = creature();
		drag(m, Host.ScreenPointOf(Host.FindPath("safe_ice")));
		Host.Frame(5);
		tap("HUD/btn_pause");
		Host.Frame(5);
		tap("PAUSE/canvas/btn_home");
		Host.Frame(70);
		Assert.True(logged("room"));
		Assert.Equal(1, PlayerPrefs.GetInt("h_moro"));
	}
}
