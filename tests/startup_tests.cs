/*
 * Covers the start-up scenes and the parts shared across the game. These are about, 2-Loading and
 * intro with their keys and taps, the fade, the language lookup, and the game_data singleton's
 * high scores, codes and saved progress. Scene tests load, step frames, and read the host's log,
 * active flags and texts; game_data tests call its methods directly. The button test runs each
 * button kind in its own demo scene and checks both when a click fires and when it must not.
 * pack_receiver is attached to the language scene to catch the strings it sends.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 1–7 and 28: the start-up scenes, the fade, the texts, saved progress and the buttons.
public class startup_tests : game_test {

	[Fact]
	public void about_return_loads_loading_and_escape_quits() {
		load("about");
		Host.PressKey(KeyCode.Return);
		Host.Frame(3);
		Assert.Equal("2-Loading", Host.CurrentScene);
		load("about");
		Host.PressKey(KeyCode.Escape);
		Host.Frame(3);
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void loading_holds_fills_the_bar_and_loads_intro() {
		// After 85 frames the scene is still loading. Seven more frames put the bar at x scale 5,
		// and 60 after that reach intro.
		load("2-Loading", 85);
		Assert.Equal("2-Loading", Host.CurrentScene);
		Assert.True(logged("[sound] music_loading"));
		Transform bar = Host.FindPath("loading/loading_bar").transform;
		Host.Frame(7);
		Assert.Equal(5f, bar.localScale.x);
		Host.Frame(60);
		Assert.Equal("intro", Host.CurrentScene);
	}

	[Fact]
	public void intro_plays_the_logos_then_a_tap_loads_room() {
		load("intro", 2);
		Assert.True(logged("boot"));
		Assert.Equal("(c) The makers. All rights reserved.", text("intro/canvas/legal"));
		// 200 frames after a tap only get past the first logo; the scene stays on intro until a
		// tap after the last logos are up.
		tap(new Vector2(640, 360), 200);
		Assert.Equal("intro", Host.CurrentScene);
		Assert.False(Host.FindPath("intro/logo_brilebex").activeSelf);
		Host.Frame(300);
		Assert.False(Host.FindPath("intro/logo_naps").activeSelf);
		Assert.True(Host.FindPath("intro/logo_team").activeSelf);
		Assert.True(Host.FindPath("intro/logo_game").activeSelf);
		tap(new Vector2(640, 360), 70);
		Assert.True(loaded("room"));
	}

	[Fact]
	public void the_white_fade_follows_fade_white() {
		load("moregames", 2);
		RawImage white = Host.FindPath("fade/White").GetComponent<RawImage>();
		Assert.True(white.enabled);
		// The white image starts on and nearly opaque and is off within 60 frames; Escape brings
		// it back partway, with alpha between 0.5 and 0.9.
		Assert.True(white.color.a > 0.9f);
		Host.Frame(60);
		Assert.False(white.enabled);
		Assert.False(Host.FindPath("fade/Quad").GetComponent<Image>().enabled);
		Host.PressKey(KeyCode.Escape);
		Host.Frame(30);
		Assert.True(white.enabled);
		Assert.InRange(white.color.a, 0.5f, 0.9f);
	}

	[Fact]
	public void texts_and_images_follow_the_device_language() {
		load("moregames", 2);
		Assert.Equal("More games", text("canvas/title"));
		Assert.Equal("banner_en", Host.FindPath("canvas/banner").GetComponent<RawImage>().texture.name);
		// Inside italian the same keys resolve to the Italian text and banner; outside it, English
		// applies again.
		italian(() => {
			load("moregames", 2);
			Assert.Equal("Altri giochi", text("canvas/title"));
			Assert.Equal("banner_it", Host.FindPath("canvas/banner").GetComponent<RawImage>().texture.name);
			Assert.Equal("Pausa", game_data.Instance().get_string("str_paused"));
		});
		// An unknown key gives "----" rather than an error.
		Assert.Equal("----", game_data.Instance().get_string("str_no_such_key"));
	}

	[Fact]
	public void language_broadcasts_the_pack() {
		Host.LoadScene("language");
		// The receiver is added after LoadScene and before a frame is stepped, so it is in place
		// when the scene sends its pack.
		pack_receiver r = Host.FindPath("language").AddComponent<pack_receiver>();
		Host.Frame(1);
		// capacity is six per entry plus ten: with 5 entries it would be 40.
		Assert.Equal(r.strings.Count * 6 + 10, r.capacity);
		Assert.Equal(new[] { "str_paused", "Paused", "Pausa", "Paused", "Paused", "Paused", "g", "h", "i" },
			r.strings.Find(s => s[0] == "str_paused"));
	}

	[Fact]
	public void the_high_score_table_keeps_20_sorted() {
		game_data gd = game_data.Instance();
		hiscore_item[] h = gd.get_hiscores();
		Assert.Equal(20, h.Length);
		Assert.Equal(2900, h[0].score);
		// The array fetched before the insert is read after it, so the test expects the table to
		// change in place. A score of 1000 lands at index 13, just below 1100, and the last row
		// holds 200.
		Assert.True(gd.insert_score("me", 1000, 1, true));
		Assert.Equal(13, gd.last_score_entered);
		Assert.Equal("me", h[13].name);
		Assert.Equal(1100, h[12].score);
		Assert.Equal(200, h[19].score);
		// A score of 10 is below the last row, so insert_score returns false and
		// last_score_entered stays at 13.
		Assert.False(gd.insert_score("low", 10, 0, true));
		Assert.Equal(13, gd.last_score_entered);
	}

	[Fact]
	public void codes_work_once_and_extra_codes_give_more() {
		game_data gd = game_data.Instance();
		// check_code_used only looks: it reads 2 before the code is spent and 1 after. check_code
		// spends the code, giving 2 the first time, 1 on reuse and 0 for an unknown code, while an
		// extra code gives 3.
		Assert.Equal(2, gd.check_code_used(721910));
		Assert.Equal(2, gd.check_code(721910));
		Assert.Equal(1, gd.check_code_used(721910));
		Assert.Equal(1, gd.check_code(721910));
		Assert.Equal(0, gd.check_code(123456));
		Assert.Equal(3, gd.check_code(gd.get_extra_code(0)));
		Assert.Equal(136482, gd.get_extra_code(20));
	}

	[Fact]
	public void first_boot_saves_defaults_and_later_boots_load_them() {
		game_data gd = game_data.Instance();
		Assert.Equal(1, PlayerPrefs.GetInt("firstboot"));
		Assert.Equal(3, PlayerPrefs.GetInt("lives"));
		gd.fruits = 1234;
		gd.insert_score("me", 5000, 2, true);
		gd.check_code(721910);
		gd.save();
		// After new_boot the test fetches Instance again and checks that fruit, the top score with
		// its player flag, and the spent code all came back from the save.
		new_boot();
		gd = game_data.Instance();
		Assert.Equal(1234, gd.fruits);
		Assert.Equal("me", gd.get_hiscores()[0].name);
		Assert.True(gd.get_hiscores()[0].player);
		Assert.Equal(1, gd.check_code(721910));
	}

	[Fact]
	public void every_button_kind_sends_its_click() {
		// canvas_button fires when pressed on it
		load("canvas_button", 70);
		// Only two frames pass, so this button fires on the press itself.
		tap(new Vector2(640, 360), 2);
		Assert.True(logged("[url] market://details?id=com.example.knightb"));
		// an inside_only one fires on release, once
		load("canvas_button", 70);
		Host.FindPath("canvas/button").GetComponent<canvas_button>().inside_only = true;
		// The url count is taken first so that exactly one new line can be checked after the
		// release.
		int urls = Host.Log.Count(l => l.StartsWith("[url]"));
		tap(new Vector2(640, 360), 30);
		Assert.Equal(urls + 1, Host.Log.Count(l => l.StartsWith("[url]")));
		// canvas_button_b fires on release, only when the press began on it
		load("moregames", 70);
		// The press starts away from btn_0 and ends on it, which must not click.
		Host.SetPointer(new Vector2(640, 650));
		Host.SetButton(0, true);
		Host.Frame(2);
		Host.SetPointer(Host.ScreenPointOf(Host.FindPath("canvas/btn_0")));
		Host.SetButton(0, false);
		Host.Frame(2);
		Assert.False(logged("click_tropical"));
		tap("canvas/btn_0", 2);
		Assert.True(logged("click_tropical"));
		// collider_button casts a ray on its own collider
		load("collider_button", 70);
		tap(new Vector2(100, 100), 2);
		Assert.False(logged("click_maria"));
		tap(new Vector2(640, 360), 2);
		Assert.True(logged("click_maria"));
		// floating_button with drag-avoid: a drag does nothing, a press and release does
		load("floating_button", 70);
		Host.SetPointer(new Vector2(640, 360));
		Host.SetButton(0, true);
		Host.Frame(3);
		// A 260 pixel move while held counts as a drag, so the release does not click.
		Host.SetPointer(new Vector2(900, 360));
		Host.Frame(3);
		Host.SetButton(0, false);
		Host.Frame(2);
		Assert.False(logged("click_falling"));
		Host.SetPointer(new Vector2(640, 360));
		Host.SetButton(0, true);
		Host.Frame(3);
		Host.SetButton(0, false);
		Host.Frame(2);
		Assert.True(logged("click_falling"));
		Material m = Host.FindPath("button").GetComponent<Renderer>().material;
		// After the click, the button's material shows the texture offset 0.25, 0.75.
		Assert.Equal(new Vector2(0.25f, 0.75f), m.mainTextureOffset);
	}

	[Fact]
	public void moregames_opens_the_stores_and_escape_goes_back() {
		load("moregames", 2);
		// A tap in the first frames is ignored; after 60 more frames the same tap opens the store
		// link and logs the click name.
		tap("canvas/btn_2", 2);
		Assert.False(logged("[url]"));
		Host.Frame(60);
		tap("canvas/btn_2", 2);
		Assert.True(logged("[url] market://details?id=com.example.popislandspremium"));
		Assert.True(logged("click_popisland"));
		Host.PressKey(KeyCode.Escape);
		Host.Frame(70);
		Assert.True(loaded("room"));
	}
}

// stands in for a receiver of language's broadcast
public class pack_receiver : MonoBehaviour {
	/// <summary>
	/// capacity is set by init_language_strings, and add_language_string collects each entry.
	/// Nothing here calls these private methods; the test expects them to be reached by name from
	/// the language scene, so their names and parameter types must match.
	/// </summary>
	public int capacity;
	public List<string[]> strings = new List<string[]>();
	void init_language_strings(int n) { capacity = n; }
	void add_language_string(string[] s) { strings.Add(s); }
}
