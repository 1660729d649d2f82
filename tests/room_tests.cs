/*
 * Drives the room scene through the shared test host by feeding it pointer, button and key input
 * and stepping frames. It then reads the pet's animator state, the toy under toy_container, logged
 * sounds and URLs, and scene changes. The helpers playing, toy and drag sit on top of the host's
 * FindPath, SetPointer, SetButton and Frame, so each test is a fixed script of input followed by
 * frame counts. Tests that interact pass 40 to load, while those that only look pass 2. The frame
 * counts after each action let animations and transitions run before the asserts read them.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The pet's room, jobs 8-12, through the example's room scene.
public class room_tests : game_test {
	const string pet = "room/layer/prefab_player(Clone)";

	/// <summary>
	/// Compares the short name hash of the current state on animator layer 0, so a state on another
	/// layer, or a transition still on the previous state, reads as false.
	/// </summary>
	static bool playing(string state) =>
		Host.FindPath(pet).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(state);

	static jp_item toy() {
		// The if uses Unity's object truth test, so a child already destroyed is skipped. The
		// first live child's jp_item is returned, and null comes back when the container is empty.
		foreach (Transform t in Host.FindPath("toy_container").transform) if (t) return t.GetComponent<jp_item>();
		return null;
	}

	// the pointer goes down on one place, moves to the other and lets go there
	static void drag(Vector2 from, Vector2 to, int frames = 20) {
		// Two frames with the button held let the press register before the pointer moves; the
		// frames count then sets how long the drag takes to cross.
		Host.SetPointer(from); Host.SetButton(0, true); Host.Frame(2);
		Host.SetPointer(to); Host.Frame(frames);
		Host.SetButton(0, false); Host.Frame();
	}

	[Fact]
	public void job8_start_places_the_pet_and_the_first_toy() {
		load("room", 2);
		Assert.True(playing("idle"));
		Assert.NotNull(Host.FindPath("room/layer/prefab_environment(Clone)"));
		Assert.Equal(1, toy().type);
		Assert.False(Host.QuitRequested);
	}

	[Fact]
	public void job8_a_remembered_failed_check_quits() {
		// The flag is written before load so the room finds it at start.
		PlayerPrefs.SetInt("failed", 1);
		load("room", 2);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void job9_each_body_part_plays_its_animation() {
		load("room", 40);
		// Every part is tapped in turn on the same load, so each animation must start even right
		// after the previous part's tap.
		foreach (string part in new[] { "hand_L", "hand_R", "foot_L", "foot_R", "head", "belly", "papillon" }) {
			tap(pet + "/" + part, 20);
			Assert.True(playing(part), part);
		}
		Assert.True(Host.FindPath("room/layer/stunned").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void job9_swipes_by_key_and_drag() {
		load("room", 40);
		Host.PressKey(KeyCode.LeftArrow); Host.Frame(2);
		Assert.True(playing("swipe_h"));
		// The pointer moves 100 pixels in a single frame, and Unity screen y grows upward, so this
		// reads as an upward swipe.
		Host.SetPointer(new Vector2(640, 600)); Host.SetButton(0, true); Host.Frame();
		Host.SetPointer(new Vector2(640, 700)); Host.Frame();
		Assert.True(playing("swipe_up"));
		Assert.True(logged("[sound] swoosh"));
	}

	[Fact]
	public void job9_idle_extras_come_after_a_while() {
		load("room", 2);
		Animator a = Host.FindPath(pet).GetComponent<Animator>();
		bool extra = false;
		// Up to 300 frames are stepped, stopping early once extra1 turns true.
		for (int i = 0; i < 300 && !extra; i++) { Host.Frame(); extra = a.GetBool("extra1"); }
		Assert.True(extra);
	}

	[Fact]
	public void job10_candy_on_the_head_is_eaten_then_a_new_toy_comes() {
		load("room", 40);
		jp_item first = toy();
		drag(at("toy_container"), at(pet + "/head"));
		Assert.True(playing("eat"));
		Assert.True(logged("[sound] crunch"));
		// 70 frames cover the eating, after which a fresh object of type 1 replaces the eaten one.
		Host.Frame(70);
		Assert.True(playing("idle"));
		Assert.Equal(1, toy().type);
		Assert.NotSame(first, toy());
	}

	[Fact]
	public void job10_candy_dropped_off_the_pet_goes_back() {
		load("room", 40);
		jp_item first = toy();
		drag(at("toy_container"), new Vector2(640, 600));
		Assert.False(playing("eat"));
		Assert.Same(first, toy());
		// A drop away from the pet keeps the same object and returns it to local position zero in
		// its container.
		Assert.Equal(Vector3.zero, first.transform.localPosition);
	}

	[Fact]
	public void job10_toys_cycle_and_wrap() {
		load("room", 40);
		// From the start type 1, one right step gives 10, and two left steps from there give 0.
		tap("btn_right", 20);
		Assert.Equal(10, toy().type);
		tap("btn_left", 20);
		tap("btn_left", 20);
		Assert.Equal(0, toy().type);
	}

	[Fact]
	public void job10_ball_is_placed_watched_and_picked_up_again() {
		load("room", 40);
		// One left step from type 1 selects the ball; the pillow takes four steps and the camera
		// six.
		tap("btn_left", 20);
		drag(at("toy_container"), new Vector2(400, 500));
		Host.Frame(30);
		GameObject ball = Host.FindPath("bouncing_ball");
		Assert.True(playing("happy"));
		Assert.NotEqual(0f, Host.FindPath(pet).GetComponent<HeadLookController>().target.x);
		Host.SetPointer(at("bouncing_ball")); Host.SetButton(0, true); Host.Frame(2);
		// Unity's == on a destroyed object is true, so this checks that touching the ball removed
		// it while a toy_ball clone appears in its place.
		Assert.True(ball == null);
		Assert.NotNull(Host.FindPath("toy_ball(Clone)"));
	}

	[Fact]
	public void job10_pillow_puts_the_pet_to_sleep_and_dims_the_light() {
		load("room", 40);
		for (int i = 0; i < 4; i++) tap("btn_left", 20);
		drag(at("toy_container"), new Vector2(400, 500));
		Host.Frame(30);
		Assert.True(logged("[sound] snore"));
		Assert.True(Host.FindPath("room/layer/zzz").GetComponent<ParticleSystem>().enableEmission);
		// A red channel below 0.6 shows the ambient color was lowered.
		Assert.True(Shader.GetGlobalColor("amb_color").r < 0.6f);
	}

	[Fact]
	public void job10_camera_takes_selfies_with_the_white_flash() {
		load("room", 40);
		for (int i = 0; i < 6; i++) tap("btn_left", 20);
		Host.SetPointer(at("toy_container")); Host.SetButton(0, true); Host.Frame(2);
		Host.SetPointer(new Vector2(400, 500));
		// The pointer stays held on the camera. Frames step until the shot sound is logged or 90
		// frames pass, then one more frame lets the flash show.
		for (int i = 0; i < 90 && !logged("[sound] camera_shot"); i++) Host.Frame();
		Host.Frame();
		Assert.True(playing("selfing"));
		Assert.True(Host.FindPath("Interface/white_flash").GetComponent<Image>().color.a > 0.3f);
	}

	[Fact]
	public void job10_box_lands_opens_and_the_pet_reacts() {
		load("room", 40);
		tap("btn_right", 20);
		drag(at("toy_container"), new Vector2(640, 500));
		Host.Frame(70);
		Assert.NotNull(Host.FindPath("prefab_open(Clone)"));
		Assert.True(playing("box_opened"));
	}

	[Fact]
	public void job11_a_swipe_left_and_a_tap_enter_polarbillo() {
		// An empty scene is registered so loading polarbillo succeeds and CurrentScene can be
		// read.
		Host.RegisterScene("polarbillo", () => { });
		load("room", 40);
		tap("btn_mission", 20);
		Host.Frame(70);
		Assert.True(Host.FindPath("room/MINI").activeSelf);
		// A one-frame drag of 200 pixels to the left is the fast swipe that moves the mission
		// choice.
		drag(new Vector2(800, 360), new Vector2(600, 360), 1);
		Host.Frame(30);
		tap(new Vector2(640, 360), 20);
		Host.Frame(40);
		Assert.Equal("polarbillo", Host.CurrentScene);
	}

	[Fact]
	public void job11_escape_and_the_back_button_leave_the_missions() {
		load("room", 40);
		tap("btn_mission", 20);
		Host.Frame(70);
		Host.PressKey(KeyCode.Escape);
		Host.Frame(70);
		Assert.True(Host.FindPath("room/layer").activeSelf);
		tap("btn_mission", 20);
		Host.Frame(70);
		// The back button is the second way out after Escape, and it must also hide MINI.
		tap("room/canvas/btn_back", 20);
		Host.Frame(70);
		Assert.True(Host.FindPath("room/layer").activeSelf);
		Assert.False(Host.FindPath("room/MINI").activeSelf);
	}

	[Fact]
	public void job12_bracelet_button_loads_the_bracelet() {
		Host.RegisterScene("bracelet", () => { });
		load("room", 40);
		tap("btn_bracelet", 20);
		Host.Frame(40);
		Assert.Equal("bracelet", Host.CurrentScene);
	}

	[Fact]
	public void job12_store_button_opens_the_next_page_and_escape_goes_to_intro() {
		Host.RegisterScene("intro", () => { });
		load("room", 40);
		tap("btn_naps", 20);
		tap("btn_naps", 20);
		// Each tap on btn_naps logs one url line, so two different lines show that the second tap
		// opened another page.
		var urls = Host.Log.FindAll(l => l.StartsWith("[url] "));
		Assert.Equal(2, urls.Count);
		Assert.NotEqual(urls[0], urls[1]);
		Host.PressKey(KeyCode.Escape);
		Host.Frame(2);
		Assert.Equal("intro", Host.CurrentScene);
	}
}
