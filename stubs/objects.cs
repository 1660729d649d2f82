// Stand-in for Unity's object model: Object (Unity's null for destroyed objects, Destroy, Instantiate's deep
// copy), GameObject, Component, Behaviour, MonoBehaviour (coroutines), Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string _name = "";
		internal bool destroyed;
		public virtual string name { get => _name; set => _name = value; }

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static void Destroy(Object o) { if (o) Host.destroy_later(o); }
		public static void DestroyImmediate(Object o) { if (o) Host.destroy_now(o); }

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Host.instantiate(original, position, rotation, null);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type t) { type = t; }
	}
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active_self = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			attach(new Transform());
			Host.register(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active_self;
		public bool activeInHierarchy => !destroyed && active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		// Unity's old flag: reads activeSelf, sets as SetActive does

		public void SetActive(bool value) {
			if (active_self == value) return;
			bool was = activeInHierarchy;
			active_self = value;
			Host.activation_changed(this, was);
		}

		internal void attach(Component c) {
			c.go = this;
			if (c is Transform t && components.Count > 0) {
				// a RectTransform takes the place of the Transform
				Transform old = transform;
				t.copy_from(old);
				components[0] = t;
				foreach (Transform ch in old.children) ch.parent_t = t;
				if (old.parent_t != null) old.parent_t.children[old.parent_t.children.IndexOf(old)] = t;
				return;
			}
			components.Add(c);
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		/// <summary>
		/// Inactive objects are searched too, whereas Unity's GetComponentInParent without
		/// includeInactive skips components on inactive objects.
		/// </summary>
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default;
		}
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void collect<T>(GameObject g, List<T> list, bool inactive) {
			if (!inactive && !g.activeInHierarchy) return;
			list.AddRange(g.GetComponents<T>());
			foreach (Transform c in g.transform.children.ToArray()) collect(c.gameObject, list, inactive);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t) {
			foreach (RequireComponent r in t.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			Component c = (Component)Activator.CreateInstance(t);
			attach(c);
			Host.component_added(c);
			return c;
		}

		public void SendMessage(string method) => Host.send(this, method, null, false);
		public void SendMessage(string method, object value) => Host.send(this, method, value, true);
		public void BroadcastMessage(string method) => Host.broadcast(this, method, null, false);
		public void BroadcastMessage(string method, object value) => Host.broadcast(this, method, value, true);

		public static GameObject Find(string name) => Host.find_active(name);
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject => go;
		public virtual Transform transform => go?.transform;
		public override string name { get => go?.name ?? base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public string tag => go.tag;
		public T GetComponent<T>() => go.GetComponent<T>();
		public void SendMessage(string method) => go.SendMessage(method);
		public void SendMessage(string method, object value) => go.SendMessage(method, value);
		public void BroadcastMessage(string method) => go.BroadcastMessage(method);
		public void BroadcastMessage(string method, object value) => go.BroadcastMessage(method, value);
	}

	public class Behaviour : Component {
		bool _enabled = true;
		public bool enabled {
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; Host.enabled_changed(this); }
		}
		public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
	}

	public sealed class Coroutine { internal IEnumerator routine; internal bool done; internal MonoBehaviour owner; }

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public Coroutine StartCoroutine(IEnumerator routine) => Host.start_coroutine(this, routine);
	}

	public class Transform : Component, IEnumerable {
		internal Vector3 local_position;
		internal Quaternion local_rotation = Quaternion.identity;
		internal Vector3 local_scale = Vector3.one;
		internal Transform parent_t;
		internal readonly List<Transform> children = new List<Transform>();

		internal void copy_from(Transform o) {
			local_position = o.local_position; local_rotation = o.local_rotation; local_scale = o.local_scale;
			parent_t = o.parent_t; children.AddRange(o.children);
		}

		public override Transform transform => this;
		public Vector3 localPosition { get => local_position; set => local_position = value; }
		public Quaternion localRotation { get => local_rotation; set => local_rotation = value.safe; }
		public Vector3 localScale { get => local_scale; set => local_scale = value; }

		public Vector3 position {
			get => parent_t == null ? local_position : parent_t.TransformPoint(local_position);
			set => local_position = parent_t == null ? value : parent_t.InverseTransformPoint(value);
		}
		public Quaternion rotation {
			get => parent_t == null ? local_rotation : parent_t.rotation * local_rotation;
			set => local_rotation = parent_t == null ? value.safe : Quaternion.Inverse(parent_t.rotation) * value;
		}
		public Vector3 lossyScale => parent_t == null ? local_scale : Vector3.Scale(parent_t.lossyScale, local_scale);
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = local_position + local_rotation * Vector3.Scale(local_scale, p);
			return parent_t == null ? v : parent_t.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = parent_t == null ? p : parent_t.InverseTransformPoint(p);
			v = Quaternion.Inverse(local_rotation) * (v - local_position);
			return new Vector3(div(v.x, local_scale.x), div(v.y, local_scale.y), div(v.z, local_scale.z));
		}
		static float div(float a, float b) => b == 0 ? 0 : a / b;
		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		public Transform parent { get => parent_t; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays) {
			Vector3 pos = position; Quaternion rot = rotation; Vector3 sc = lossyScale;
			bool was = go.activeInHierarchy;
			parent_t?.children.Remove(this);
			parent_t = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos; rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				local_scale = new Vector3(div(sc.x, ps.x), div(sc.y, ps.y), div(sc.z, ps.z));
			}
			if (was != go.activeInHierarchy) Host.activation_changed(go, was);
		}
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public Transform Find(string path) {
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}
		public bool IsChildOf(Transform p) => this == p || (parent_t != null && parent_t.IsChildOf(p));
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta = new Vector2(100, 100);
		/// <summary>
		/// This is just localPosition because the stub does not model anchors or pivot, whereas in
		/// Unity anchoredPosition is the pivot's offset from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition { get => local_position; set => local_position = new Vector3(value.x, value.y, local_position.z); }
		public Vector3 anchoredPosition3D { set => local_position = value; }
		// bottom-left, top-left, top-right, bottom-right, in world space
		public void GetWorldCorners(Vector3[] corners) {
			// The rectangle is sizeDelta centred on the transform, as if the pivot were centred
			// and the anchors met, whereas Unity builds the corners from rect, which depends on
			// anchors and pivot.
			float w = sizeDelta.x / 2, h = sizeDelta.y / 2;
			corners[0] = TransformPoint(new Vector3(-w, -h, 0));
			corners[1] = TransformPoint(new Vector3(-w, h, 0));
			corners[2] = TransformPoint(new Vector3(w, h, 0));
			corners[3] = TransformPoint(new Vector3(w, -h, 0));
		}
	}
}
