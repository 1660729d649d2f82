/*
 * Plays the runner scene end to end through the test host. It starts with choosing a runner on
 * SELECT, then the INTRO corridor with its codes, shop, questions and scores. Then comes the run
 * itself, with lanes, jumps, obstacles, fruit, letters, the shield, the tutorial, death and pause.
 * The helpers build on each other: to_corridor loads the scene and presses Space, and start_run
 * presses Space again and checks the state, so every run begins from a fresh load. Progress is
 * read through the runner's get_state and the game_data singleton, which tests also write
 * directly. By the asserts, get_state is 10 on the corridor, 0 while running, 1 after an impact
 * and 20 while the tutorial waits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 13-20: the runner, from the choice of a runner to the scores.
public class runner_tests : game_test {

	/// <summary>
	/// These are properties, so each use looks the object up again and stays current after a
	/// reload.
	/// </summary>
	static runner game => Host.FindPath("game").GetComponent<runner>();
	static game_data data => game_data.Instance();
	static Transform player => Host.FindPath("game/game_layer/player").transform;
	static bool active(string path) => Host.FindPath(path).activeInHierarchy;

	static void key(KeyCode k, int frames) { Host.PressKey(k); Host.Frame(frames); }
	/// <summary>
	/// Keeps the text after "animator " in the host's description, which tests compare with a state
	/// name such as Run.
	/// </summary>
	static string animator(string path) => Host.Describe(Host.FindPath(path)).Split("animator ")[1];

	// the runner is chosen: the corridor screen with its buttons
	void to_corridor(bool tutorial = true) {
		load("runner", 40);
		// tutorial_done is set after load and before Space so the run that follows skips the
		// tutorial.
		if (!tutorial) data.tutorial_done = 1;
		key(KeyCode.Space, 80);
	}

	// a run has started; a returning player skips the tutorial
	void start_run(bool tutorial = false) {
		to_corridor(tutorial);
		// 160 frames let the corridor give way to the run before the state is checked.
		key(KeyCode.Space, 160);
		Assert.Equal(0, game.get_state());
	}

	void enter_code(int code) {
		tap("INTRO/buttons_code/btn_codes", 20);
		// Digits are read from the lowest. For 123456, cypher_0 is tapped six times and cypher_1
		// five times, down to cypher_5 once; a zero digit taps nothing.
		for (int c = 0; c < 6; c++, code /= 10)
			for (int n = 0; n < code % 10; n++) tap("INTRO/codes/cypher_" + c, 20);
		tap("INTRO/codes/btn_check", 20);
	}

	[Fact]
	public void choosing_a_runner() {
		load("runner", 40);
		Assert.True(active("SELECT"));
		key(KeyCode.RightArrow, 2);
		// btn_char_4 selects index 3, so button numbers run one above current_runner.
		Assert.Equal(1, data.current_runner);
		tap("SELECT/canvas/btn_char_4", 20);
		Assert.Equal(3, data.current_runner);
		Assert.Equal("Selection enter", animator("SELECT/hero/man"));
		key(KeyCode.Space, 80);
		Assert.True(active("INTRO"));
		Assert.False(active("SELECT"));
		Assert.Equal(10, game.get_state());
	}

	[Fact]
	public void the_corridor_gives_a_power_for_a_code_and_for_the_questionnaire() {
		to_corridor();
		Assert.Equal("x3", text("INTRO/Panel_lives/text"));
		enter_code(721910);
		Assert.Equal(data.get_string("str_power_add"), text("INTRO/prize_txt/text"));
		Assert.Equal("x2", text("INTRO/Panel_power/text"));
		// the scores fade in in place of the corridor; Space there spends no power and brings one corridor back
		tap("INTRO/buttons_code/btn_scores", 80);
		Assert.True(active("SCORES"));
		Assert.False(active("INTRO"));
		key(KeyCode.Space, 120);
		Assert.Equal(2, data.power);
		// Only one intro clone may be active after coming back from the scores.
		Assert.Single(Host.ActivePaths(), "intro(Clone)");
		tap("INTRO/buttons_code/btn_questions", 60);
		// answer_1 is tapped once per question, and finishing the questionnaire adds one power, as
		// the code did.
		foreach (int q in new[] { 1, 2, 3 }) tap("INTRO/questionario/answer_1", 60);
		Assert.Equal(3, data.power);
		Assert.False(Host.FindPath("INTRO/buttons_code/btn_questions").activeSelf);
		tap("INTRO/buttons_code/btn_room", 40);
		Assert.Equal("room", Host.CurrentScene);
	}

	[Fact]
	public void a_code_works_once_and_a_wrong_one_is_told() {
		to_corridor();
		enter_code(721910);
		enter_code(721910);
		Assert.Equal(data.get_string("str_code_used"), text("INTRO/prize_txt/text"));
		enter_code(123456);
		Assert.Equal(data.get_string("str_code_wrong"), text("INTRO/prize_txt/text"));
		// Neither the repeat nor the wrong code adds power beyond the first code's 2.
		Assert.Equal(2, data.power);
	}

	[Fact]
	public void the_shop_sells_only_for_fruit() {
		to_corridor();
		tap("INTRO/buttons_code/btn_shop", 20);
		tap("INTRO/shop/buy_lives", 20);
		// With too little fruit the purchase does nothing. With 1600, one life costs 1500, leaving
		// 100.
		Assert.Equal(3, data.lives);
		data.fruits = 1600;
		tap("INTRO/shop/buy_lives", 20);
		Assert.Equal(4, data.lives);
		Assert.Equal(100, data.fruits);
	}

	[Fact]
	public void running_changes_lanes_jumps_and_the_camera_follows() {
		start_run();
		key(KeyCode.LeftArrow, 30);
		Assert.True(player.position.x < -0.9f);
		Assert.True(logged("[sound] swoosh"));
		key(KeyCode.UpArrow, 10);
		Assert.True(player.position.y > 0.4f);
		Host.Frame(30);
		Assert.True(player.position.y < 0.2f);
		Transform cam = Host.FindPath("Main Camera").transform;
		// The camera trails 2.5 units behind the player on z, compared to two decimal places.
		Assert.Equal(player.position.z - 2.5f, cam.position.z, 2);
		Assert.True(game.meters > 5);
		Assert.Contains(Host.ActivePaths(), p => p.StartsWith("game/game_layer/ground_"));
	}

	[Fact]
	public void an_obstacle_kills_but_a_dash_passes_a_post() {
		start_run();
		// 90 frames with no input run into the first obstacle.
		Host.Frame(90);
		Assert.Equal(1, game.get_state());
		Assert.True(logged("[sound] impact"));

		start_run();
		Host.Frame(40);
		// The dash at frame 40 passes the post, and the run goes on past z 13.
		key(KeyCode.DownArrow, 50);
		Assert.Equal(0, game.get_state());
		Assert.True(player.position.z > 13);
	}

	[Fact]
	public void fruit_is_collected_on_the_way() {
		start_run(true);
		Host.Frame(40);
		Assert.True(data.fruits > 0);
		Assert.True(logged("[sound] coin"));
		// After the doubler, one collect_fruit adds 2, and a frame later the HUD shows x2.
		game.collect_bonus_coin_double();
		int before = data.fruits;
		game.collect_fruit();
		Host.Frame(1);
		Assert.Equal(before + 2, data.fruits);
		Assert.Equal("x2", text("HUD/Panel_coin_mult/text"));
	}

	[Fact]
	public void nine_letters_give_a_life() {
		start_run();
		game.collect_letter(0);
		Host.Frame(1);
		// A frame is stepped so the HUD redraws; each letter not yet collected shows as an
		// underscore.
		Assert.Equal("P________", text("HUD/letters/bonus"));
		for (int l = 1; l < 9; l++) game.collect_letter(l);
		Host.Frame(1);
		Assert.Equal(4, data.lives);
		Assert.Equal(9, text("HUD/letters/bonus").Count(char.IsLetter));
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("[error]"));
		// 130 frames after the ninth letter, the mask is back to 0.
		Host.Frame(130);
		Assert.Equal(0, game.letters_mask);
	}

	[Fact]
	public void a_power_bought_in_the_corridor_gives_the_shield_that_breaks_the_post() {
		to_corridor(false);
		tap("INTRO/buttons_code/btn_shop", 20);
		// Fruit is set after the shop opens so buy_power can be afforded.
		data.fruits = 25000;
		tap("INTRO/shop/buy_power", 20);
		key(KeyCode.Space, 160);
		Assert.Equal("x2", text("HUD/power"));
		// Space during a run spends a power, taking it from 2 to 1 and putting a shield clone on
		// the player.
		key(KeyCode.Space, 2);
		Assert.Equal(1, data.power);
		Assert.NotNull(player.Find("shield_1(Clone)"));
		Host.Frame(90);
		Assert.Equal(0, game.get_state());
		// With the shield on, the post leaves a destroy clone and the run continues.
		Assert.Contains(Host.ActivePaths(), p => p.StartsWith("destroy(Clone)"));
	}

	[Fact]
	public void the_tutorial_waits_for_the_shown_action() {
		start_run(true);
		Host.Frame(140);
		Assert.Equal(20, game.get_state());
		Assert.True(active("Main Camera/tutorial_1"));
		float z = player.position.z;
		key(KeyCode.UpArrow, 30);
		Assert.Equal(20, game.get_state());
		// The player does not advance while the tutorial waits, and the wrong key leaves it
		// waiting; only DownArrow resumes the run.
		Assert.Equal(z, player.position.z);
		key(KeyCode.DownArrow, 60);
		Assert.Equal(0, game.get_state());
		Assert.True(player.position.z > 21);
	}

	[Fact]
	public void dying_offers_the_save_me_then_the_scores() {
		start_run();
		Host.Frame(90);
		Assert.True(active("HUD/saveme"));
		key(KeyCode.Space, 60);
		// Space on saveme spends a life, from 3 to 2, and the run resumes on the Run animation.
		Assert.Equal(2, data.lives);
		Assert.Equal(0, game.get_state());
		Assert.Equal("Run", animator("game/game_layer/player/man"));
		Host.Frame(120);
		Assert.Equal(1, game.get_state());
		Host.Frame(300);
		Assert.True(active("SCORES"));
		Assert.Equal(((int)game.meters).ToString(), text("SCORES/canvas/score/txt"));
		Assert.Equal(20, Host.FindPath("SCORES/canvas/score_table").transform.childCount);
		key(KeyCode.Space, 80);
		Assert.True(active("INTRO"));
		key(KeyCode.Space, 160);
		Assert.StartsWith("Run", animator("game/game_layer/player/man"));
	}

	[Fact]
	public void pause_resumes_with_the_countdown_and_exits_to_the_room() {
		start_run();
		key(KeyCode.Escape, 2);
		Assert.True(active("PAUSE"));
		Assert.Equal(data.get_string("str_paused"), text("PAUSE/canvas/txt"));
		float z = player.position.z;
		key(KeyCode.Space, 2);
		// Resuming starts a countdown at 3, and the player stays in place for the first 60 frames
		// of it.
		Assert.Equal("3", text("HUD/restart/text"));
		Host.Frame(60);
		Assert.Equal(z, player.position.z);
		Host.Frame(130);
		Assert.Equal(0, game.get_state());
		tap("HUD/btn_pause", 10);
		tap("PAUSE/canvas/btn_exit", 40);
		Assert.Equal("room", Host.CurrentScene);
	}
}
