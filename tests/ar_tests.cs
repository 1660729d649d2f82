/*
 * Drives the three AR scenes through the Host: it loads a scene, sends the tracker's found and
 * lost messages with SendMessage, taps or presses keys, and steps frames. It then checks the
 * outcome in the Host log ("[sound]", "[focus]" and scene entries), in Host.Describe of the
 * target, and in component fields. Each Fact starts from load, so state does not carry from one
 * test to the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 25-27: the AR screens bracelet, core and winter_test; the tracker's messages are sent as the host does.
public class ar_tests : game_test {
	// the bracelet scene once its front image has faded (2 s hold, 1.1 s fade)
	bracelet start_bracelet(int hour) {
		load("bracelet");
		bracelet b = Host.FindPath("bracelet").GetComponent<bracelet>();
		b.overwrite_hour = hour;
		// 2 s plus 1.1 s is 3.1 s, or 186 frames at 1/60 s, so 200 frames leaves the fade finished
		// with a little margin.
		Host.Frame(200);
		return b;
	}

	/// <summary>
	/// Enumerable.Last throws when no line matches, so a test that has played no sound fails here
	/// rather than comparing null.
	/// </summary>
	string last_sound() => Host.Log.Last(l => l.StartsWith("[sound]"));

	[Fact]
	public void bracelet_plays_what_the_tracker_finds_and_escape_goes_to_the_room() {
		bracelet b = start_bracelet(10);
		Assert.True(Host.FindPath("target").activeSelf);
		b.SendMessage("found", 0);
		// The negative lookahead requires an animator state beginning with AR_ that is not
		// AR_idle, so the idle state alone does not pass.
		Assert.Matches("animator AR_(?!idle)", Host.Describe(Host.FindPath("target")));
		Assert.EndsWith("_en", last_sound());
		Assert.NotNull(Host.FindPath("ptc_cloud(Clone)"));

		Host.Frame(10);
		tap(new Vector2(300, 300));
		Host.Frame(20);
		// The tap must start a second AR_ clip, so exactly two AR_ sound lines are logged: the
		// first from found, the second from the tap.
		Assert.Equal(2, Host.Log.Count(l => l.StartsWith("[sound] AR_")));

		b.SendMessage("found", 1);
		Assert.True(logged(" anim -> EM_"));
		b.SendMessage("lost", 1);
		Host.Frame(60);
		Assert.True(logged("[focus] FOCUS_MODE_CONTINUOUSAUTO"));
		Assert.True(b.text.color.a > 0.9f);

		Host.PressKey(KeyCode.Escape);
		Host.Frame(2);
		Assert.True(loaded("room"));
	}

	[Fact]
	public void core_tells_its_elements_and_escape_asks_for_pass() {
		load("core");
		core c = Host.FindPath("core").GetComponent<core>();
		Renderer element = Host.FindPath("element_0").GetComponent<Renderer>();
		Assert.False(element.enabled);

		c.SendMessage("found");
		Host.Frame(30);
		Assert.True(element.enabled);
		Assert.NotNull(Host.FindPath("boom(Clone)"));

		c.SendMessage("lost");
		Host.Frame(60);
		Assert.False(element.enabled);
		Assert.True(c.instructions.color.a > 0.9f);

		Host.PressKey(KeyCode.Escape);
		Host.Frame(2);
		Assert.True(loaded("pass"));
	}

	[Fact]
	public void winter_test_plays_the_next_emotion_on_each_click() {
		load("winter_test");
		tap(new Vector2(640, 360));
		tap(new Vector2(640, 360));
		Assert.Equal("[sound] EM_giochiamo_it", last_sound());
		Assert.Contains("animator EM_giochiamo", Host.Describe(Host.FindPath("target")));
	}

	[Fact]
	public void the_hour_picks_the_emotion_and_its_state_behaviour() {
		bracelet b = start_bracelet(22);
		b.SendMessage("found", 1);
		Assert.True(logged(" anim -> EM_pisolino"));
		Assert.Equal("[sound] EM_pisolino_en", last_sound());
		Assert.True(logged("[sound] snore"));
		Assert.True(b.zzz.GetComponent<ParticleSystem>().enableEmission);
		Assert.Equal("emo_EM_pisolino", b.emozione.GetComponent<Renderer>().sharedMaterial.mainTexture.name);

		// Changing the hour between two finds of marker 1 switches the emotion: at 13 the crunch
		// effect turns on and the zzz particles from 22 turn off.
		b.overwrite_hour = 13;
		b.SendMessage("found", 1);
		Assert.True(logged("[sound] crunch"));
		Assert.True(b.crunch.GetComponent<ParticleSystem>().enableEmission);
		Assert.False(b.zzz.GetComponent<ParticleSystem>().enableEmission);
	}

	// the emotion image stays hidden until an emotion turns it on
	[Fact]
	public void the_emotion_image_starts_hidden() {
		load("bracelet", 30);
		Assert.True(Host.FindPath("emozione").GetComponent<Renderer>().sharedMaterial.color.a < 0.01f);
	}

	[Fact]
	public void after_three_emotions_the_character_plays_the_regular_animations() {
		bracelet b = start_bracelet(22);
		b.SendMessage("found", 1);
		for (int i = 0; i < 3; i++) { Host.Frame(10); tap(new Vector2(300, 300)); Host.Frame(20); }
		Assert.Equal(3, Host.Log.Count(l => l == "[sound] EM_pisolino_en"));
		Assert.StartsWith("[sound] AR_", last_sound());
	}

	[Fact]
	public void the_voice_is_italian_on_an_italian_device() {
		italian(() => {
			bracelet b = start_bracelet(10);
			b.SendMessage("found", 0);
			Assert.EndsWith("_it", last_sound());
		});
	}

	[Fact]
	public void a_marker_lost_for_ten_seconds_shows_the_focus_hint() {
		bracelet b = start_bracelet(10);
		b.SendMessage("lost", 1);
		// 595 frames is about 9.92 s, just short of ten seconds, so the hint is still hidden; the
		// next 10 frames bring the total to about 10.08 s.
		Host.Frame(595);
		Assert.False(b.aftext.gameObject.activeSelf);
		Host.Frame(10);
		Assert.True(b.aftext.gameObject.activeSelf);
		Assert.True(b.autofoc.gameObject.activeSelf);
	}

	[Fact]
	public void the_record_button_swallows_its_tap_and_the_others_focus_and_leave() {
		bracelet b = start_bracelet(10);
		b.SendMessage("found", 0);
		tap(Host.ScreenPointOf(Host.FindPath("canvas/rec_button")));
		Host.Frame(30);
		Assert.Equal(1, Host.Log.Count(l => l.StartsWith("[sound] AR_")));
		Assert.True(logged("[sound] select"));

		b.SendMessage("button_click", new int[] { 1255, 0, 0, 0 });
		Assert.True(logged("[focus] FOCUS_MODE_TRIGGERAUTO"));
		b.SendMessage("button_click", new int[] { 255, 0, 0, 0 });
		Host.Frame();
		Assert.True(loaded("room"));
	}
}
