// Stand-in for Unity's camera projection and physics queries: Camera (perspective or orthographic projection from its transform
// and the screen size), colliders (box, sphere, mesh, character controller), Physics.RaycastAll, and
// CharacterController.Move with its collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum RenderMode { ScreenSpaceOverlay }

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;
		public bool orthographic;
		public float orthographicSize = 5;
		public float aspect => (float)Screen.width / Screen.height;
		public static Camera main => Host.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");

		float tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic) return new Vector3((l.x / (orthographicSize * aspect) + 1) / 2 * Screen.width, (l.y / orthographicSize + 1) / 2 * Screen.height, l.z);
			float z = l.z == 0 ? 1e-6f : l.z;
			float nx = l.x / (z * tan * aspect), ny = l.y / (z * tan);
			return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			float nx = s.x / Screen.width * 2 - 1, ny = s.y / Screen.height * 2 - 1;
			Vector3 l = orthographic ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, s.z) : new Vector3(nx * s.z * tan * aspect, ny * s.z * tan, s.z);
			return transform.position + transform.rotation * l;
		}
		public Ray ScreenPointToRay(Vector3 s) {
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(near, orthographic ? transform.forward : near - transform.position);
		}
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	public struct Bounds {
		public Vector3 min, max;
		public Bounds(Vector3 center, Vector3 size) { min = center - size / 2; max = center + size / 2; }
		public Vector3 size => max - min;
		public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		public void Encapsulate(Vector3 p) { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
	}

	public class Collider : Component {
		bool _enabled = true;
		public bool enabled { set => _enabled = value; }
		public bool isTrigger;
		internal bool live => !destroyed && _enabled && gameObject.activeInHierarchy;
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		// the nearest hit along the ray within max, in world units
		internal virtual bool raycast(Ray ray, float max, out RaycastHit hit) { hit = default; return false; }

		// a box in the object's local space: slab test in local space, distance measured in world space
		internal bool raycast_box(Ray ray, float max, Vector3 center, Vector3 size, out RaycastHit hit) {
			hit = default;
			Vector3 o = transform.InverseTransformPoint(ray.origin);
			Vector3 far = transform.InverseTransformPoint(ray.origin + ray.direction);
			Vector3 d = far - o;
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity; int axis = -1; float sign = 1;
			for (int i = 0; i < 3; i++) {
				float mn = center[i] - size[i] / 2, mx = center[i] + size[i] / 2;
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < mn || o[i] > mx) return false; continue; }
				float a = (mn - o[i]) / d[i], b = (mx - o[i]) / d[i];
				float s = -1;
				if (a > b) { float tmp = a; a = b; b = tmp; s = 1; }
				if (a > t0) { t0 = a; axis = i; sign = s; }
				if (b < t1) t1 = b;
				if (t0 > t1) return false;
			}
			if (t1 < 0) return false;
			// A ray that starts inside the box hits at distance zero here, whereas Unity's
			// raycasts do not detect a collider that holds the ray's origin.
			float t = t0 >= 0 ? t0 : 0;
			Vector3 lp = o + d * t;
			Vector3 wp = transform.TransformPoint(lp);
			float dist = Vector3.Distance(ray.origin, wp);
			if (dist > max) return false;
			Vector3 n = Vector3.zero;
			if (axis >= 0) n[axis] = sign;
			hit = new RaycastHit { point = wp, distance = dist, collider = this, normal = transform.TransformDirection(n).normalized };
			return true;
		}

		internal Bounds box_bounds(Vector3 center, Vector3 size) {
			var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
			return b;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public override Bounds bounds => box_bounds(center, size);
		internal override bool raycast(Ray ray, float max, out RaycastHit hit) => raycast_box(ray, max, center, size, out hit);
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		float world_radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.one * world_radius * 2);
		internal override bool raycast(Ray ray, float max, out RaycastHit hit) {
			hit = default;
			Vector3 c = transform.TransformPoint(center); float r = world_radius;
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			if (disc < 0) return false;
			float t = -b - (float)Math.Sqrt(disc);
			// As with boxes, an origin inside the sphere gives a hit at distance zero, which Unity
			// does not report.
			if (t < 0) t = q <= 0 ? 0 : -b + (float)Math.Sqrt(disc);
			if (t < 0 || t > max) return false;
			Vector3 p = ray.GetPoint(t);
			hit = new RaycastHit { point = p, distance = t, collider = this, normal = (p - c).normalized };
			return true;
		}
	}

	public class MeshCollider : Collider {
		public Mesh sharedMesh;
		public override Bounds bounds {
			get {
				if (sharedMesh == null || sharedMesh.vertices.Length == 0) return base.bounds;
				var b = new Bounds(transform.TransformPoint(sharedMesh.vertices[0]), Vector3.zero);
				foreach (Vector3 v in sharedMesh.vertices) b.Encapsulate(transform.TransformPoint(v));
				return b;
			}
		}
		internal override bool raycast(Ray ray, float max, out RaycastHit hit) {
			hit = default;
			if (sharedMesh == null) return false;
			Vector3[] v = sharedMesh.vertices; int[] tr = sharedMesh.triangles;
			bool found = false;
			for (int i = 0; i + 2 < tr.Length; i += 3) {
				Vector3 a = transform.TransformPoint(v[tr[i]]), b = transform.TransformPoint(v[tr[i + 1]]), c = transform.TransformPoint(v[tr[i + 2]]);
				// Moller-Trumbore, both faces
				Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
				// Both faces are hit here, whereas Unity's raycasts skip mesh back faces by
				// default.
				float det = Vector3.Dot(e1, p);
				if (Math.Abs(det) < 1e-9f) continue;
				Vector3 s = ray.origin - a;
				float u = Vector3.Dot(s, p) / det;
				if (u < 0 || u > 1) continue;
				Vector3 qv = Vector3.Cross(s, e1);
				float w = Vector3.Dot(ray.direction, qv) / det;
				if (w < 0 || u + w > 1) continue;
				float t = Vector3.Dot(e2, qv) / det;
				if (t < 0 || t > max || (found && t >= hit.distance)) continue;
				Vector3 n = Vector3.Cross(e1, e2).normalized;
				if (Vector3.Dot(n, ray.direction) > 0) n = -n;
				hit = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = this, normal = n };
				found = true;
			}
			return found;
		}
	}

	public class ControllerColliderHit {
		public Collider collider;
		public Vector3 normal, point, moveDirection;
	}

	public class Collision { public Collider collider; }

	// its capsule is taken as the box that holds it
	public class CharacterController : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		readonly HashSet<Collider> triggers = new HashSet<Collider>();

		Vector3 box_size => new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2);
		public override Bounds bounds => box_bounds(center, box_size);
		internal override bool raycast(Ray ray, float max, out RaycastHit hit) => raycast_box(ray, max, center, box_size, out hit);

		public void Move(Vector3 motion) {
			// The full motion is applied first and any overlap is then pushed out along one world
			// axis, whereas Unity sweeps the capsule along the motion. Here a large motion can
			// pass through a thin collider, step offset, slope limit and skin width play no part,
			// and Move returns nothing where Unity returns CollisionFlags.
			transform.position += motion;
			var hits = new List<ControllerColliderHit>();
			var inside = new HashSet<Collider>();
			foreach (Collider c in Host.components.OfType<Collider>().ToArray()) {
				if (c == this || !c.live || c.transform.IsChildOf(transform)) continue;
				Bounds me = bounds, other = c.bounds;
				if (!me.Intersects(other)) continue;
				if (c.isTrigger) { inside.Add(c); continue; }
				// the shortest way out, along one axis
				float best = float.PositiveInfinity; Vector3 push = Vector3.zero;
				for (int i = 0; i < 3; i++) {
					float up = other.max[i] - me.min[i], down = me.max[i] - other.min[i];
					if (up < best) { best = up; push = Vector3.zero; push[i] = up; }
					if (down < best) { best = down; push = Vector3.zero; push[i] = -down; }
				}
				transform.position += push;
				Vector3 n = push.normalized;
				hits.Add(new ControllerColliderHit { collider = c, normal = n, point = transform.position - n * (me.size.magnitude / 2), moveDirection = motion.normalized });
			}
			foreach (ControllerColliderHit h in hits) Host.notify(gameObject, "OnControllerColliderHit", h);
			foreach (Collider c in inside) {
				if (!triggers.Contains(c)) { Host.notify(gameObject, "OnTriggerEnter", c); Host.notify(c.gameObject, "OnTriggerEnter", this); }
				Host.notify(gameObject, "OnTriggerStay", c); Host.notify(c.gameObject, "OnTriggerStay", this);
			}
			foreach (Collider c in triggers.Where(t => !inside.Contains(t)).ToArray()) {
				if (c) Host.notify(c.gameObject, "OnTriggerExit", this);
				Host.notify(gameObject, "OnTriggerExit", c);
			}
			triggers.Clear(); triggers.UnionWith(inside);
		}
	}

	public static class Physics {
		/// <summary>
		/// The default mask of -1 includes the Ignore Raycast layer, which Unity's default mask
		/// leaves out.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -1) {
			var hits = new List<RaycastHit>();
			foreach (Collider c in Host.components.OfType<Collider>().ToArray())
				if (c.live && (layerMask & (1 << c.gameObject.layer)) != 0 && c.raycast(ray, maxDistance, out RaycastHit h)) hits.Add(h);
			return hits.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1) {
			RaycastHit[] all = RaycastAll(ray, maxDistance, layerMask);
			hit = all.OrderBy(h => h.distance).FirstOrDefault();
			return all.Length > 0;
		}
	}
}
