// The example host: registers the scene builders with the engine stand-in, loads the first scene
// and feeds the player's input from standard input (see ../shared/HOST.md).
using System;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;

// Marks a static method that builds the scene of that name.
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public class scene : Attribute {
	public string name;
	public scene(string name) { this.name = name; }
}

public static class scenes {
	// registers every [scene] builder of this program with the stand-in
	public static void register_all() {
		foreach (Type t in typeof(scenes).Assembly.GetTypes())
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				foreach (scene s in m.GetCustomAttributes<scene>()) {
					MethodInfo mi = m;
					Host.RegisterScene(s.name, () => mi.Invoke(null, null));
				}
	}
}

public static class program {
	public static int Main(string[] args) {
		Host.Output = line => Console.WriteLine(line);
		scenes.register_all();
		Host.LoadScene(args.Length > 0 ? args[0] : "about");
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			if (w[0] == "quit") break;
			try { run(w); } catch (Exception e) { Console.WriteLine("[error] " + e.Message); }
		}
		return 0;
	}

	static void run(string[] w) {
		// a trailing "right" uses the right mouse button (1), as the map's dragger wants
		int b = w[w.Length - 1] == "right" ? 1 : 0;
		if (b == 1) w = w.Take(w.Length - 1).ToArray();
		switch (w[0]) {
		case "wait": Host.Frame(w.Length > 1 ? int.Parse(w[1]) : 1); break;
		// `key NAME down` / `key NAME up` hold a key and let it go
		case "key":
			KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
			if (w.Length > 2) Host.SetKey(k, w[2] == "down"); else Host.PressKey(k);
			break;
		case "down": Host.SetPointer(point(w)); Host.SetButton(b, true); Host.Frame(1); break;
		case "move": Host.SetPointer(point(w)); break;
		case "up": Host.SetButton(b, false); break;
		case "tap": Host.SetPointer(point(w)); Host.SetButton(0, true); Host.Frame(1); Host.SetButton(0, false); Host.Frame(1); break;
		case "send": send(w); break;
		case "show": show(w[1]); break;
		case "tree": foreach (string p in Host.ActivePaths()) Console.WriteLine(p); break;
		default: Console.WriteLine("[error] unknown command " + w[0]); break;
		}
	}

	static Vector2 point(string[] w) {
		if (w.Length > 2) return new Vector2(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture));
		GameObject go = Host.FindPath(w[1]);
		if (go == null) throw new Exception("no object " + w[1]);
		return Host.ScreenPointOf(go);
	}

	static void send(string[] w) {
		GameObject go = Host.FindPath(w[1]);
		if (go == null) throw new Exception("no object " + w[1]);
		int[] ints = w.Skip(3).Select(int.Parse).ToArray();
		if (ints.Length == 0) go.SendMessage(w[2]);
		else if (ints.Length == 1) go.SendMessage(w[2], ints[0]);
		else go.SendMessage(w[2], ints);
	}

	static void show(string path) {
		GameObject go = Host.FindPath(path);
		Console.WriteLine(go == null ? "[show] no object " + path : "[show] " + Host.Describe(go));
	}
}
