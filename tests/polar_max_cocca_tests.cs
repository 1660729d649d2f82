/*
 * Plays the polarmax and polarcocca mini-games through the Host, with Random seeded so that spawns
 * repeat from run to run. Helpers aim the pointer at an object, hold the button or Space for a
 * number of frames, and poll until a penguin, fruit or pot becomes active. The tests then read the
 * game's get_state values, HUD texts, sounds in the log and game_data.fruits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class polar_max_cocca_tests : game_test {
	// loads the game (seeded), waits out the fade and leaves the instructions with Space
	void start(string scene) {
		// Seeding before load makes spawn order and timing the same on every run, so up and
		// wait_for find the same objects each time.
		Random.InitState(1);
		load(scene, 62);
		Host.PressKey(KeyCode.Space);
		Host.Frame(2);
	}

	// holds the beam on an object for n frames
	void beam(GameObject target, int frames) {
		Host.SetPointer(Host.ScreenPointOf(target));
		Host.SetButton(0, true);
		Host.Frame(frames);
		Host.SetButton(0, false);
		// Input.sample copies the held buttons once a frame, so the release becomes visible to the
		// game only after this extra frame.
		Host.Frame(1);
	}

	// runs frames until something is up, at most n
	T wait_for<T>(System.Func<T> f, int n = 600) where T : class {
		// At most n frames are polled, 600 by default, which is 10 s at 1/60 s; on timeout the
		// result is null, and callers that use it at once then fail with a NullReferenceException.
		for (int i = 0; i < n; i++) { T t = f(); if (t != null) return t; Host.Frame(1); }
		return null;
	}

	game_max max() { return Host.FindPath("game").GetComponent<game_max>(); }
	game_cocca cocca() { return Host.FindPath("game").GetComponent<game_cocca>(); }

	max_penguin up(string name) {
		return wait_for(() => Host.FindPath("game").GetComponentsInChildren<max_penguin>()
			.FirstOrDefault(p => p.name == name && p.get_active()));
	}

	[Fact]
	public void job21_polarmax_the_orca_frozen_scores() {
		start("polarmax");
		Assert.False(Host.FindPath("HUD/instructions").activeSelf);
		Assert.Equal(0, max().get_state());
		max_penguin orca = up("minorca");
		Assert.NotNull(orca);
		Assert.True(logged("[sound] splash"));
		beam(orca.gameObject, 50);
		Assert.True(logged("[sound] icebreak"));
		Assert.Equal("1", text("HUD/Panel_m/txt"));
		Assert.Equal(0, max().get_state());
	}

	[Fact]
	public void polarmax_freezing_the_main_penguin_ends_the_run_and_retry_restarts() {
		start("polarmax");
		beam(up("penguin").gameObject, 20);
		Assert.True(logged("[sound] death"));
		Assert.Equal(1, max().get_state());
		// 130 frames, about 2.2 s after the death, is enough for the state to move on from 1 to 3
		// and the PAUSE panel to show.
		Host.Frame(130);
		Assert.Equal(3, max().get_state());
		Assert.True(Host.FindPath("PAUSE").activeSelf);
		Assert.Equal(game_data.Instance().get_string("str_retry"), text("PAUSE/canvas/txt"));
		Host.SetPointer(Host.ScreenPointOf(Host.FindPath("PAUSE/canvas/btn_continue")));
		// Down for exactly one sampled frame, so GetMouseButtonDown is true once and the button
		// fires once.
		Host.SetButton(0, true); Host.Frame(1); Host.SetButton(0, false);
		Host.Frame(65);
		Assert.Equal(0, max().get_state());
		Assert.False(Host.FindPath("PAUSE").activeSelf);
	}

	[Fact]
	public void polarmax_a_frozen_fruit_is_collected() {
		start("polarmax");
		int fruits = game_data.Instance().fruits;
		// FindPath may give null before the fruit spawns, so the check on null comes before the
		// get_active test.
		GameObject f = wait_for(() => { GameObject g = Host.FindPath("fruit"); return g != null && g.GetComponent<max_penguin>().get_active() ? g : null; });
		beam(f, 60);
		Assert.Equal(fruits + 1, game_data.Instance().fruits);
		Assert.True(logged("[sound] fruit_add"));
	}

	// Escape pauses play only, so continue can't skip the instructions
	[Fact]
	public void escape_on_the_instructions_does_not_pause() {
		foreach (string scene in new[] { "polarmax", "polarcocca" }) {
			load(scene, 62);
			Host.PressKey(KeyCode.Escape);
			Host.Frame(2);
			Assert.False(Host.FindPath("PAUSE").activeSelf);
			Assert.True(Host.FindPath("HUD/instructions").activeSelf);
		}
	}

	// the beam stays on while Space is held, as it does while the pointer is held
	[Fact]
	public void the_beam_holds_on_space() {
		start("polarmax");
		Host.SetPointer(Host.ScreenPointOf(up("minorca").gameObject));
		Host.SetKey(KeyCode.Space, true);
		Host.Frame(50);
		Host.SetKey(KeyCode.Space, false);
		Host.Frame(1);
		Assert.Equal("1", text("HUD/Panel_m/txt"));
		start("polarcocca");
		Host.SetKey(KeyCode.Space, true);
		Host.Frame(30);
		Assert.True(Host.FindPath("HUD/Panel_r/rainbow").transform.localScale.x < 0.8f);
	}

	[Fact]
	public void job22_polarcocca_the_beam_revives_a_wilting_pot() {
		start("polarcocca");
		vaso pot = wait_for(() => Host.FindPath("game").GetComponentsInChildren<vaso>().FirstOrDefault(v => v.malus_time > 0));
		beam(pot.gameObject, 5);
		Assert.Equal(0f, pot.malus_time);
		Assert.Equal("1", text("HUD/Panel_m/txt"));
		Assert.NotNull(Host.FindPath("revive(Clone)"));
	}

	[Fact]
	public void polarcocca_a_fallen_fruit_is_collected_by_the_beam() {
		start("polarcocca");
		int fruits = game_data.Instance().fruits;
		falling_fruit slot = wait_for(() => Host.FindPath("game").GetComponentsInChildren<falling_fruit>().FirstOrDefault(f => f.get_collectible()));
		Assert.True(logged("[sound] fruit_impact"));
		beam(slot.gameObject, 25);
		Assert.Equal(fruits + 1, game_data.Instance().fruits);
		Assert.False(slot.get_busy());
	}

	[Fact]
	public void polarcocca_a_pot_that_runs_out_ends_the_run() {
		start("polarcocca");
		// 720 frames is 12 s with no beam at all, long enough for one pot to run out.
		Host.Frame(720);
		Assert.True(logged("[sound] death"));
		Assert.Equal(3, cocca().get_state());
		Assert.Equal(game_data.Instance().get_string("str_retry"), text("PAUSE/canvas/txt"));
	}

	[Fact]
	public void polarcocca_pause_stops_the_wilting_and_home_quits_to_the_room() {
		start("polarcocca");
		vaso pot = wait_for(() => Host.FindPath("game").GetComponentsInChildren<vaso>().FirstOrDefault(v => v.malus_time > 0));
		Host.PressKey(KeyCode.Escape);
		Host.Frame(2);
		Assert.Equal(2, cocca().get_state());
		float left = pot.malus_time;
		Host.Frame(120);
		// Equal values after 120 frames, 2 s, show that the wilting timer does not advance while
		// the game is in state 2.
		Assert.Equal(left, pot.malus_time);
		Host.SetPointer(Host.ScreenPointOf(Host.FindPath("PAUSE/canvas/btn_home")));
		Host.SetButton(0, true); Host.Frame(1); Host.SetButton(0, false);
		Host.Frame(70);
		Assert.True(logged("[scene] room"));
	}

	[Fact]
	public void polarcocca_the_power_meter_drains_while_held() {
		start("polarcocca");
		Host.SetPointer(new Vector2(640, 200));
		Host.SetButton(0, true);
		Host.Frame(150);
		Assert.False(Host.FindPath("power/ptc").GetComponent<ParticleSystem>().enableEmission);
		// 150 frames, 2.5 s of holding, empties the meter, so its scale falls below 0.01.
		Assert.True(Host.FindPath("HUD/Panel_r/rainbow").transform.localScale.x < 0.01f);
		Host.SetButton(0, false);
		Host.Frame(70);
		// After 70 frames released, the meter has refilled to 0.9; the precision argument compares
		// to 3 decimal places, so small float drift still passes.
		Assert.Equal(0.9f, Host.FindPath("HUD/Panel_r/rainbow").transform.localScale.x, 3);
	}
}
