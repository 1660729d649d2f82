// Stand-in for Unity's rendering, animation and sound, as state only: nothing is drawn or heard. Renderers,
// materials, meshes, textures, text meshes, particles, the Animator (states with lengths, going back to the
// default state, state behaviours), legacy Animation, AudioSource (the host prints each clip played).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Keeps rendering, animation and sound as plain state that only the calling code and tests
	/// read. Animator and Animation move forward in IFrameStep.step by the fixed Time.deltaTime,
	/// and AudioSource only prints the name of each clip it plays.
	/// </summary>
	public class Texture : Object { }
	// a blank placeholder: every pixel is white
	public class Texture2D : Texture {
		public Color GetPixel(int x, int y) => Color.white;
	}
	public class Sprite : Object { }

	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset = Vector2.zero, mainTextureScale = new Vector2(1, 1);
		public Material() { }
		public Material(Material m) { name = m.name; color = m.color; mainTexture = m.mainTexture; mainTextureOffset = m.mainTextureOffset; mainTextureScale = m.mainTextureScale; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public bool receiveShadows = true;
		public Material sharedMaterial;
		Material own;
		internal bool has_material => own != null || sharedMaterial != null;
		// its own copy on first use, as Unity does
		public Material material {
			get { if (own == null) { own = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); sharedMaterial = own; } return own; }
			set { own = value; sharedMaterial = value; }
		}
		/// <summary>
		/// Only the first array entry is kept, as the one material, and an empty array clears it;
		/// Unity assigns every entry, one per submesh, and also has a getter, which this stub
		/// lacks.
		/// </summary>
		public Material[] materials { set => material = value.Length > 0 ? value[0] : null; }
	}
	public class MeshRenderer : Renderer { }

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;
		public void RecalculateNormals() {
			normals = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				Vector3 n = Vector3.Cross(vertices[triangles[i + 1]] - vertices[triangles[i]], vertices[triangles[i + 2]] - vertices[triangles[i]]);
				for (int k = 0; k < 3; k++) normals[triangles[i + k]] += n;
			}
			for (int i = 0; i < normals.Length; i++) normals[i] = normals[i].normalized;
		}
		public void RecalculateBounds() {
			if (vertices.Length == 0) { bounds = default; return; }
			bounds = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) bounds.Encapsulate(v);
		}
	}
	public class MeshFilter : Component {
		public Mesh sharedMesh;
		public Mesh mesh { set => sharedMesh = value; }
	}

	public class TextMesh : Component { public string text = ""; }

	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public float startSize = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	// ---- Animator ----
	public struct AnimatorStateInfo {
		public int fullPathHash, nameHash, shortNameHash;
	}

	public abstract class StateMachineBehaviour : Object {
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour, IFrameStep {
		public float speed = 1;
		internal string default_state, state_name;
		float state_time;
		internal Dictionary<string, float> lengths = new Dictionary<string, float>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();

		// Unity's hash of a state or parameter name: CRC-32 of its UTF-8 bytes
		public static int StringToHash(string name) {
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name)) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return unchecked((int)~crc);
		}

		float length_of(string s) => lengths.TryGetValue(s, out float l) ? l : 1f;

		public void Play(string state) => Play(state, -1, 0);
		public void Play(string state, int layer, float normalizedTime) {
			if (state.StartsWith("Base Layer.")) state = state.Substring(11);
			if (default_state == null) default_state = state;
			state_name = state;
			state_time = float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * length_of(state);
			// The state behaviours' OnStateEnter runs at once, inside Play; Unity calls it during
			// the Animator's next update.
			if (behaviours.TryGetValue(state, out var list))
				foreach (StateMachineBehaviour b in list) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
		}

		// a played state other than the default ends after its length, and the default comes back
		void IFrameStep.step() {
			if (state_name == null || state_name == default_state) return;
			state_time += Time.deltaTime * speed;
			if (state_time >= length_of(state_name)) Play(default_state);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			string s = state_name ?? "";
			return new AnimatorStateInfo {
				fullPathHash = StringToHash("Base Layer." + s), nameHash = StringToHash("Base Layer." + s),
				shortNameHash = StringToHash(s)
			};
		}

		public void SetFloat(string n, float v) { floats[n] = v; }
		public void SetBool(string n, bool v) { bools[n] = v; }
		public bool GetBool(string n) => bools.TryGetValue(n, out bool v) && v;

		internal void add_behaviour(string state, StateMachineBehaviour b) {
			if (!behaviours.TryGetValue(state, out var list)) behaviours[state] = list = new List<StateMachineBehaviour>();
			list.Add(b);
		}
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour => behaviours.Values.SelectMany(l => l).OfType<T>().ToArray();
	}

	// ---- legacy Animation ----
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, ClampForever = 8 }

	public class AnimationClip : Object { public float length { get; internal set; } = 1f; }

	public class AnimationState {
		public string name;
		public float time, speed = 1, length = 1;
		public bool enabled;
		public WrapMode wrapMode;
		public AnimationClip clip;
	}

	public class Animation : Behaviour, IEnumerable, IFrameStep {
		public AnimationClip clip;
		public WrapMode wrapMode;
		List<AnimationState> states = new List<AnimationState>();

		public void AddClip(AnimationClip c, string newName) {
			states.Add(new AnimationState { name = newName, clip = c, length = c.length });
			if (clip == null) clip = c;
		}
		public AnimationState this[string n] => states.FirstOrDefault(s => s.name == n);
		public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();
		public bool isPlaying => states.Any(s => s.enabled);

		public bool Play() { AnimationState s = clip != null ? states.FirstOrDefault(x => x.clip == clip) : states.FirstOrDefault(); return s != null && Play(s.name); }
		public bool Play(string n) {
			AnimationState s = this[n];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s) { o.enabled = false; }
			s.enabled = true;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0; } }

		// a playing state's time moves with its speed; past its length or below 0 it stops and rewinds
		void IFrameStep.step() {
			foreach (AnimationState s in states) {
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (s.time > s.length || s.time < 0) {
					if (w == WrapMode.Loop) s.time = s.length > 0 ? Mathf.Repeat(s.time, s.length) : 0;
					else if (w == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0, s.length);
					else { s.enabled = false; s.time = 0; }
				}
			}
		}
	}

	// ---- sound ----
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1, spatialBlend;
		public void Play() { if (clip != null) Host.print("[sound] " + clip.name); }
		/// <summary>
		/// Stop does nothing here; Unity stops the clip that is playing.
		/// </summary>
		public void Stop() { }
		public void PlayOneShot(AudioClip c) { if (c != null) Host.print("[sound] " + c.name); }
	}
}
