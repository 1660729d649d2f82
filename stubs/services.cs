// Stand-in for Unity's player services: Input (set by the host), Time, Application, Screen, Cursor, Debug,
// PlayerPrefs (a file per user), Resources (src/Resources beside the program), TextAsset, WWW (a real HTTP GET),
// SceneManager and Shader globals.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// Keeps player services as static state that the host drives. Keys and buttons are fed into
	/// Input, and sample turns them once a frame into this frame's and last frame's sets that the
	/// Down and Up queries compare. PlayerPrefs reads its file on first use and writes it only in
	/// Save.
	/// </summary>
	public enum KeyCode { Return, Escape, Space, UpArrow, DownArrow, RightArrow, LeftArrow, F1, F2, JoystickButton0 }

	public struct Touch {
		public Vector2 position;
	}

	public static class Input {
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), now = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressing = new HashSet<KeyCode>(), releasing = new HashSet<KeyCode>();
		static readonly bool[] buttons_held = new bool[3], buttons_now = new bool[3], buttons_prev = new bool[3];
		internal static Vector2 pointer;

		internal static void reset() {
			held.Clear(); now.Clear(); prev.Clear(); pressing.Clear(); releasing.Clear();
			for (int i = 0; i < 3; i++) buttons_held[i] = buttons_now[i] = buttons_prev[i] = false;
			pointer = Vector2.zero;
		}
		internal static void press(KeyCode k) { pressing.Add(k); }
		internal static void set_button(int b, bool down) { buttons_held[b] = down; }
		internal static void set_key(KeyCode k, bool down) { if (down) held.Add(k); else held.Remove(k); }

		// once a frame: a pressed key goes down this frame and up the next
		internal static void sample() {
			foreach (KeyCode k in releasing) held.Remove(k);
			releasing.Clear();
			foreach (KeyCode k in pressing) { held.Add(k); releasing.Add(k); }
			pressing.Clear();
			prev.Clear(); prev.UnionWith(now);
			now.Clear(); now.UnionWith(held);
			for (int i = 0; i < 3; i++) { buttons_prev[i] = buttons_now[i]; buttons_now[i] = buttons_held[i]; }
		}

		public static bool GetKey(KeyCode k) => now.Contains(k);
		public static bool GetKeyDown(KeyCode k) => now.Contains(k) && !prev.Contains(k);
		public static bool GetKeyUp(KeyCode k) => !now.Contains(k) && prev.Contains(k);
		public static bool GetMouseButton(int b) => buttons_now[b];
		public static bool GetMouseButtonDown(int b) => buttons_now[b] && !buttons_prev[b];
		public static Vector3 mousePosition => new Vector3(pointer.x, pointer.y, 0);
		// the desktop player has no touch screen
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
	}

	public static class Time {
		/// <summary>
		/// Every frame is a fixed 1/60 s here, while Unity measures each frame's real duration.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float realtimeSinceStartup => Host.realtime;
		public static int frameCount => Host.frame;
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum SystemLanguage { English, Italian }

	public static class Application {
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage =>
			CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "it" || (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("it")
				? SystemLanguage.Italian : SystemLanguage.English;
		public static void Quit() { Host.print("[quit]"); Host.QuitRequested = true; }
		public static void OpenURL(string url) { Host.print("[url] " + url); }
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
		public static int levelCount => Host.scene_count;
		// every scene is local
		public static float GetStreamProgressForLevel(int level) => 1f;
	}

	public static class Screen {
		/// <summary>
		/// The size is fixed at 1280×720, whatever the window is; Unity reports the actual screen.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static float dpi => 96;
		public static Resolution currentResolution => new Resolution { width = 1280, height = 720 };
	}

	public static class Cursor { public static bool visible = true; }

	public static class Debug {
		public static void Log(object message) => Host.print(message?.ToString() ?? "Null");
		public static void LogError(object message) => Host.print("[error] " + message);
		public static void LogException(Exception e) => Host.print("[error] " + e);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// kept in a file per user, as Unity does on Linux (~/.config/unity3d/); Host.PrefsFolder moves it
	public static class PlayerPrefs {
		static Dictionary<string, string> values;

		internal static void reset() { values = null; }
		static string file => Path.Combine(Host.PrefsFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "game"), "prefs");

		static Dictionary<string, string> all() {
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(file))
				foreach (string line in File.ReadAllLines(file)) {
					int i = line.IndexOf('=');
					if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
				}
			return values;
		}

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int def) => all().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def;
		public static void SetInt(string key, int value) { all()[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string def) => all().TryGetValue(key, out string v) ? v : def;
		public static void SetString(string key, string value) { all()[key] = value; }
		public static void Save() {
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, all().Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
		public override string ToString() => text;
	}

	// the game's Resources folder, copied beside the program
	public static class Resources {
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>
		/// Only .json, .txt and .bytes files load, and each becomes a TextAsset; Unity's
		/// Resources.Load returns any asset type.
		/// </summary>
		public static Object Load(string path) {
			foreach (string ext in new[] { ".json", ".txt", ".bytes" }) {
				string f = Path.Combine(folder, path + ext);
				if (!File.Exists(f)) continue;
				byte[] data = File.ReadAllBytes(f);
				return new TextAsset { name = Path.GetFileName(path), bytes = data, text = ext == ".bytes" ? null : System.Text.Encoding.UTF8.GetString(data) };
			}
			return null;
		}
	}

	// a real HTTP GET on a background task
	public class WWW {
		readonly Task task;
		public bool isDone => task.IsCompleted;
		public string error { get; private set; }
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public WWW(string url) {
			task = Task.Run(async () => {
				try {
					// The response body is never read: only isDone and error are filled, while
					// Unity's WWW also exposes the downloaded text and bytes.
					HttpResponseMessage r = await client.GetAsync(url);
					if (!r.IsSuccessStatusCode) error = ((int)r.StatusCode) + " " + r.ReasonPhrase;
				} catch (Exception e) { error = e.GetBaseException().Message; }
			});
		}
	}

	public static class Shader {
		internal static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		internal static void reset() { globals.Clear(); }
		public static void SetGlobalColor(string name, Color c) { globals[name] = c; }
		public static void SetGlobalFloat(string name, float f) { globals[name] = f; }
		public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out object v) ? (Color)v : new Color(0, 0, 0, 0);
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string name) => Host.request_scene(name);
	}
}
