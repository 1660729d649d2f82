// The stand-in's own addition, in place of the Unity player: the world of objects, the frame loop
// (Start, Update, coroutines, animation, LateUpdate, OnGUI, destroys, scene loads), message calls by
// reflection, and the small host API that the example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine {
	// an engine component that the player steps each frame (animators, animations)
	internal interface IFrameStep { void step(); }

	public static class Host {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroy_queue = new List<Object>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static bool building;
		static string pending_scene;

		public static readonly List<string> Log = new List<string>();
		public static Action<string> Output;
		public static bool QuitRequested;
		public static string CurrentScene;
		public static string PrefsFolder;

		internal static float time, realtime;
		internal static int frame;

		public static void Reset() {
			foreach (GameObject g in objects.ToArray()) destroy_now(g, false);
			objects.Clear(); components.Clear(); coroutines.Clear(); destroy_queue.Clear(); awoken.Clear();
			Log.Clear(); QuitRequested = false; CurrentScene = null; pending_scene = null; PrefsFolder = null;
			time = realtime = 0; frame = 0;
			Input.reset(); PlayerPrefs.reset(); Cursor.visible = true; Shader.reset(); GUI.drawn.Clear();
		}

		public static void print(string line) { Log.Add(line); Output?.Invoke(line); }

		// ---- scenes ----
		public static void RegisterScene(string name, Action build) { builders[name] = build; }
		internal static int scene_count => builders.Count;
		internal static void request_scene(string name) { pending_scene = name; }

		public static void LoadScene(string name) {
			if (!builders.TryGetValue(name, out Action build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject g in objects.ToArray()) destroy_now(g, true);
			coroutines.Clear(); destroy_queue.Clear();
			CurrentScene = name;
			print("[scene] " + name);
			building = true;
			try { build(); } finally { building = false; }
			foreach (GameObject g in objects.ToArray()) if (g.activeInHierarchy) awake(g, false);
		}

		// ---- frames ----
		public static void Frame(int n = 1) {
			for (int i = 0; i < n && !QuitRequested; i++) step_frame();
		}

		static IEnumerable<MonoBehaviour> live_behaviours() =>
			components.OfType<MonoBehaviour>().ToArray().Where(b => !b.destroyed && awoken.Contains(b) && b.isActiveAndEnabled);

		/// <summary>
		/// No FixedUpdate is ever called, and OnGUI runs once per frame. Unity calls FixedUpdate on
		/// its fixed timestep and may call OnGUI several times per frame, once per GUI event.
		/// </summary>
		static void step_frame() {
			frame++; time += Time.deltaTime; realtime += Time.deltaTime;
			Input.sample();
			foreach (MonoBehaviour b in live_behaviours())
				if (!b.started && !b.destroyed && b.isActiveAndEnabled) { b.started = true; call(b, "Start"); }
			foreach (MonoBehaviour b in live_behaviours()) if (b.started && b.isActiveAndEnabled) call(b, "Update");
			step_coroutines();
			foreach (Component c in components.ToArray())
				if (c is IFrameStep s && !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour bh) || bh.enabled)) s.step();
			foreach (MonoBehaviour b in live_behaviours()) if (b.started && b.isActiveAndEnabled) call(b, "LateUpdate");
			GUI.drawn.Clear();
			foreach (MonoBehaviour b in live_behaviours()) if (b.started && b.isActiveAndEnabled) call(b, "OnGUI");
			foreach (Object o in destroy_queue.ToArray()) { destroy_queue.Remove(o); destroy_now(o, true); }
			if (pending_scene != null) { string s = pending_scene; pending_scene = null; LoadScene(s); }
		}

		// ---- object bookkeeping ----
		internal static void register(GameObject g) { objects.Add(g); }

		internal static void component_added(Component c) {
			components.Add(c);
			if (!building && c.gameObject.activeInHierarchy && !copying) awake_component(c);
		}

		static bool copying;

		static void awake(GameObject g, bool recurse) {
			foreach (Component c in g.components.ToArray()) awake_component(c);
			if (recurse) foreach (Transform ch in g.transform.children.ToArray()) if (ch.gameObject.activeInHierarchy) awake(ch.gameObject, true);
		}

		static void awake_component(Component c) {
			if (c.destroyed || c is Transform || !awoken.Add(c)) return;
			if (c is MonoBehaviour) {
				call(c, "Awake");
				if (((Behaviour)c).enabled) call(c, "OnEnable");
			}
		}

		internal static void activation_changed(GameObject g, bool was) {
			bool now = g.activeInHierarchy;
			if (was == now || building) return;
			if (now) awake(g, true);
			else each_behaviour(g, b => { if (b.enabled && awoken.Contains(b)) call(b, "OnDisable"); });
			if (!now) coroutines.RemoveAll(co => co.owner.gameObject.transform.IsChildOf(g.transform));
		}

		static void each_behaviour(GameObject g, Action<MonoBehaviour> a) {
			foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) a(b);
			foreach (Transform ch in g.transform.children.ToArray()) if (ch.gameObject.active_self) each_behaviour(ch.gameObject, a);
		}

		internal static void enabled_changed(Behaviour b) {
			if (!(b is MonoBehaviour) || !awoken.Contains(b) || !b.gameObject.activeInHierarchy) return;
			call(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void destroy_later(Object o) { destroy_queue.Add(o); }

		internal static void destroy_now(Object o, bool messages = true) {
			if (o.destroyed) return;
			if (o is Transform t) o = t.gameObject;
			if (o is GameObject g) {
				foreach (Transform ch in g.transform.children.ToArray()) destroy_now(ch.gameObject, messages);
				foreach (Component c in g.components.ToArray()) destroy_component(c, messages);
				g.transform.parent_t?.children.Remove(g.transform);
				g.destroyed = true;
				objects.Remove(g);
			} else if (o is Component c) {
				destroy_component(c, messages);
				c.gameObject.components.Remove(c);
			} else o.destroyed = true;
		}

		static void destroy_component(Component c, bool messages) {
			if (messages && c is MonoBehaviour b && awoken.Contains(b)) {
				if (b.enabled && b.gameObject.activeInHierarchy) call(b, "OnDisable");
				call(b, "OnDestroy");
			}
			c.destroyed = true;
			components.Remove(c);
			coroutines.RemoveAll(co => co.owner == c);
		}

		// ---- Instantiate: a deep copy of the hierarchy ----
		internal static Object instantiate(Object original, Vector3? pos, Quaternion? rot, Transform parent) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			copying = true;
			GameObject copy;
			try {
				copy = clone_tree(src, map);
				foreach (var pair in map.ToArray())
					if (pair.Key is Component sc && !(sc is Transform)) copy_fields(sc, (Component)pair.Value, map);
			} finally { copying = false; }
			copy.name = src.name + "(Clone)";
			// The clone's root is always made active here, unlike Unity, where a copy of an
			// inactive original starts out inactive.
			copy.active_self = true;
			if (parent != null) copy.transform.SetParent(parent, false);
			if (pos.HasValue) copy.transform.position = pos.Value;
			if (rot.HasValue) copy.transform.rotation = rot.Value.safe;
			if (!building && copy.activeInHierarchy) awake(copy, true);
			return map[original];
		}

		static GameObject clone_tree(GameObject src, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active_self = src.active_self };
			map[src] = g;
			Transform st = src.transform;
			if (st is RectTransform srt) {
				var rt = new RectTransform { sizeDelta = srt.sizeDelta };
				g.attach(rt);
			}
			Transform t = g.transform;
			t.local_position = st.local_position; t.local_rotation = st.local_rotation; t.local_scale = st.local_scale;
			map[st] = t;
			foreach (Component c in src.components.Skip(1)) {
				if (c.destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType());
				g.attach(nc);
				components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in st.children) {
				if (ch.destroyed) continue;
				GameObject cg = clone_tree(ch.gameObject, map);
				cg.transform.parent_t = t;
				t.children.Add(cg.transform);
			}
			return g;
		}

		static readonly Type[] engine_bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

		static void copy_fields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
			// Every non-readonly field is copied, private and unserializable ones included.
			// Unity's Instantiate copies only serialized fields and leaves the rest at their
			// initial values.
			for (Type t = from.GetType(); t != null && !engine_bases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(to, copy_value(f.GetValue(from), map));
		}

		static object copy_value(object v, Dictionary<Object, Object> map) {
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (v is Array a) {
				Array b = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) b.SetValue(copy_value(a.GetValue(i), map), i);
				return b;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(copy_value(e, map));
				return l;
			}
			// A dictionary field gets a new dictionary with the same entries; Unity does not
			// serialize dictionaries, so its clones do not receive the original's entries.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return Activator.CreateInstance(t, v);
			return v;
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> method_cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] methods(Type t, string name) {
			if (!method_cache.TryGetValue((t, name), out MethodInfo[] ms)) {
				var list = new List<MethodInfo>();
				for (Type bt = t; bt != null && bt != typeof(MonoBehaviour); bt = bt.BaseType)
					list.AddRange(bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name));
				method_cache[(t, name)] = ms = list.ToArray();
			}
			return ms;
		}

		// calls the method on the component if it has one taking no argument or the one given; true if called
		internal static bool call(Component c, string name, object arg = null, bool has_arg = false) {
			foreach (MethodInfo m in methods(c.GetType(), name)) {
				ParameterInfo[] ps = m.GetParameters();
				object[] args;
				if (ps.Length == 0) args = null;
				else if (ps.Length == 1 && has_arg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) args = new[] { arg };
				else continue;
				object r;
				try { r = m.Invoke(c, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
				if (r is IEnumerator routine && c is MonoBehaviour mb) start_coroutine(mb, routine);
				return true;
			}
			return false;
		}

		// a message that needs no receiver (physics callbacks)
		internal static void notify(GameObject g, string method, object arg) {
			foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) call(b, method, arg, true);
		}

		internal static void send(GameObject g, string method, object arg, bool has_arg) {
			bool any = false;
			foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) any |= call(b, method, arg, has_arg);
			if (!any) Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		internal static void broadcast(GameObject g, string method, object arg, bool has_arg) {
			bool any = false;
			void walk(GameObject o) {
				foreach (MonoBehaviour b in o.GetComponents<MonoBehaviour>()) any |= call(b, method, arg, has_arg);
				foreach (Transform ch in o.transform.children.ToArray()) if (ch.gameObject.activeInHierarchy) walk(ch.gameObject);
			}
			walk(g);
			if (!any) Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}

		// ---- coroutines ----
		internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator routine) {
			var co = new Coroutine { owner = owner, routine = routine };
			advance(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		// runs the routine to its next yield: null waits a frame, a WWW until it is done
		static void advance(Coroutine co) {
			try { co.done = !co.routine.MoveNext(); }
			catch (Exception ex) { Debug.LogException(ex); co.done = true; }
		}

		static void step_coroutines() {
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.owner.destroyed) { coroutines.Remove(co); continue; }
				// Only a WWW that is not done holds a routine back; any other yielded value
				// resumes it on the next frame. In Unity, WaitForSeconds waits its time and a
				// yielded Coroutine waits for that routine to end.
				if (co.routine.Current is WWW w && !w.isDone) continue;
				advance(co);
				if (co.done) coroutines.Remove(co);
			}
		}

		// ---- host input ----
		public static void PressKey(KeyCode k) => Input.press(k);
		public static void SetKey(KeyCode k, bool down) => Input.set_key(k, down);
		public static void SetPointer(Vector2 pixels) => Input.pointer = pixels;
		public static void SetButton(int button, bool down) => Input.set_button(button, down);

		// ---- lookups for the example and the tests ----
		internal static GameObject find_active(string name) {
			string[] parts = name.Split('/');
			bool rooted = name.StartsWith("/");
			parts = parts.Where(p => p.Length > 0).ToArray();
			foreach (GameObject g in objects)
				if (g.activeInHierarchy && matches(g.transform, parts, parts.Length - 1, rooted)) return g;
			return null;
		}

		static bool matches(Transform t, string[] parts, int i, bool rooted) {
			if (t == null || t.name != parts[i]) return false;
			if (i == 0) return !rooted || t.parent == null;
			return matches(t.parent, parts, i - 1, rooted);
		}

		public static GameObject FindPath(string path) {
			string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			foreach (GameObject g in objects.ToArray()) {
				if (g.transform.parent != null || g.name != parts[0]) continue;
				if (parts.Length == 1) return g;
				Transform t = g.transform.Find(string.Join("/", parts.Skip(1)));
				if (t != null) return t.gameObject;
			}
			return null;
		}

		public static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

		public static IEnumerable<string> ActivePaths() => objects.Where(g => g.activeInHierarchy).Select(PathOf);

		public static Vector2 ScreenPointOf(GameObject g) {
			if (g.transform is RectTransform rt) {
				Canvas c = g.GetComponentInParent<Canvas>();
				if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay) return rt.position;
			}
			Camera cam = Camera.main;
			Vector3 p = cam != null ? cam.WorldToScreenPoint(g.transform.position) : g.transform.position;
			return new Vector2(p.x, p.y);
		}

		public static string Describe(GameObject g) {
			var s = new StringBuilder(PathOf(g));
			s.Append(g.activeInHierarchy ? " active" : " inactive");
			s.Append(" at " + g.transform.position);
			foreach (Component c in g.components) {
				switch (c) {
				case UI.Text t: s.Append(" text \"" + t.text + "\" color " + t.color); break;
				case TextMesh tm: s.Append(" text \"" + tm.text + "\""); break;
				case UI.Image im: s.Append(" image " + (im.sprite != null ? im.sprite.name : "") + " color " + im.color + (im.enabled ? "" : " disabled")); break;
				case UI.RawImage ri: s.Append(" rawimage " + (ri.texture != null ? ri.texture.name : "") + " color " + ri.color + (ri.enabled ? "" : " disabled")); break;
				case Renderer r: s.Append(" renderer " + (r.enabled ? "enabled" : "disabled") + (r.has_material ? " color " + r.material.color : "")); break;
				case Animator a: s.Append(" animator " + a.state_name); break;
				case MeshFilter mf: s.Append(" mesh " + (mf.sharedMesh != null ? mf.sharedMesh.vertices.Length : 0) + " vertices"); break;
				case ParticleSystem ps: s.Append(" particles " + (ps.enableEmission ? "on" : "off")); break;
				case Animation an: s.Append(" animation " + (an.isPlaying ? "playing" : "stopped")); break;
				}
				if (c is Renderer rr && rr.has_material && rr.material.mainTextureOffset != Vector2.zero) s.Append(" offset " + rr.material.mainTextureOffset);
				if (c is MonoBehaviour mb && methods(mb.GetType(), "OnGUI").Length > 0) foreach (string d in GUI.drawn) s.Append(" gui \"" + d + "\"");
			}
			if (g.transform.localScale != Vector3.one) s.Append(" scale " + g.transform.localScale);
			return s.ToString();
		}

		public static void SetStateLength(Animator a, string state, float seconds) => a.lengths[state] = seconds;
		public static void SetClipLength(AnimationClip clip, float seconds) => clip.length = seconds;
		public static void AddStateBehaviour(Animator a, string state, StateMachineBehaviour b) => a.add_behaviour(state, b);
	}
}
