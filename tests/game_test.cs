using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one global world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base of the tests: a fresh world, PlayerPrefs in a folder of the test's own, the example's scenes.
public abstract class game_test : IDisposable {
	protected readonly string prefs_dir;

	protected game_test() {
		Host.Reset();
		prefs_dir = Path.Combine(Path.GetTempPath(), "game_test_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefs_dir);
		Host.PrefsFolder = prefs_dir;
		new_boot();
		scenes.register_all();
	}

	// game_data is a process-wide singleton: forget it, as a new start of the game does
	protected static void new_boot() {
		typeof(game_data).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose() {
		Host.Reset();
		try { Directory.Delete(prefs_dir, true); } catch (IOException) { }
	}

	// loads a scene as the host does and runs n frames
	protected void load(string scene, int frames = 1) {
		Host.LoadScene(scene);
		Host.Frame(frames);
	}

	protected bool logged(string text) {
		return Host.Log.Any(l => l.Contains(text));
	}

	protected bool loaded(string scene) => logged("[scene] " + scene);

	// the pointer pressed and released at a screen point (or on an object), then the frames after
	protected static void tap(Vector2 p, int frames = 1) {
		Host.SetPointer(p);
		Host.SetButton(0, true);
		Host.Frame(1);
		Host.SetButton(0, false);
		Host.Frame(frames);
	}

	protected static void tap(string path, int frames = 1) => tap(at(path), frames);

	protected static Vector2 at(string path) => Host.ScreenPointOf(Host.FindPath(path));

	protected static string text(string path) => Host.FindPath(path).GetComponent<Text>().text;

	// runs a on a device set to Italian
	protected static void italian(Action a) {
		CultureInfo was = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo("it-IT");
		try { a(); } finally { CultureInfo.CurrentUICulture = was; }
	}
}
