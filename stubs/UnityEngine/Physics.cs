// Stand-in for Unity's physics and camera: not Unity, a plain replacement. Colliders are sphere (radius 0.5 x scale),
// box (0.5 x scale each way, axis-aligned) and plane (10 x 10 x scale, flat); bodies slide flat on the field and bounce.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {}
	public class SphereCollider : Collider {}
	public class BoxCollider : Collider {}
	public class MeshCollider : Collider {}

	public class Rigidbody : Component {
		public Vector3 velocity;

		// ForceMode.Force on a mass of 1, over one physics step.
		public void AddForce(float x, float y, float z) => velocity += new Vector3(x, y, z) * Physics.step;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public static class Physics {
		internal const float step = 0.02f, drag = 0.5f;

		public static bool Raycast(Ray ray, out RaycastHit hit) {
			RaycastHit[] hits = RaycastAll(ray);
			hit = hits.OrderBy(h => h.distance).FirstOrDefault();
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray) {
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders()) {
				float t = Distance(c, ray);
				if (t >= 0) {
					hits.Add(new RaycastHit { collider = c, point = ray.origin + ray.direction * t, distance = t });
				}
			}
			return hits.ToArray();
		}

		static List<Collider> Colliders() => Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().ToList();

		// How far along the ray it meets the collider, or -1.
		static float Distance(Collider c, Ray ray) {
			Vector3 p = c.transform.position, s = c.transform.localScale, o = ray.origin, d = ray.direction;
			if (c is SphereCollider) {
				Vector3 oc = o - p;
				float b = Vector3.Dot(oc, d), disc = b * b - Vector3.Dot(oc, oc) + s.x * s.x / 4;
				if (disc < 0) {
					return -1;
				}
				float root = (float)Math.Sqrt(disc);
				return -b - root >= 0 ? -b - root : -b + root;
			}
			if (c is BoxCollider) {
				float near = 0, far = float.MaxValue;
				for (int i = 0; i < 3; i++) {
					float t1 = (Axis(p, i) - Axis(s, i) / 2 - Axis(o, i)) / Axis(d, i);
					float t2 = (Axis(p, i) + Axis(s, i) / 2 - Axis(o, i)) / Axis(d, i);
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				return near <= far ? near : -1;
			}
			float tp = (p.y - o.y) / d.y;
			Vector3 hit = o + d * tp;
			return tp >= 0 && Math.Abs(hit.x - p.x) <= 5 * s.x && Math.Abs(hit.z - p.z) <= 5 * s.z ? tp : -1;
		}

		static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

		// One step: bodies move in small sub-steps so that none passes through another, bounce, slow down,
		// then OnCollisionEnter reaches the scripts of both sides of each new hit.
		internal static void Step(float dt) {
			List<Collider> colliders = Colliders().Where(c => !(c is MeshCollider)).ToList();
			List<Rigidbody> bodies = colliders.Select(c => c.GetComponent<Rigidbody>()).Where(b => b != null).ToList();
			int n = 1 + (int)(bodies.Select(b => b.velocity.magnitude).DefaultIfEmpty(0).Max() * dt / 0.1f);
			var hits = new List<(GameObject, GameObject)>();
			for (int k = 0; k < n; k++) {
				bodies.ForEach(b => b.transform.position += b.velocity * (dt / n));
				for (int i = 0; i < colliders.Count; i++) {
					for (int j = i + 1; j < colliders.Count; j++) {
						if (Bounce(colliders[i], colliders[j])) {
							hits.Add((colliders[i].gameObject, colliders[j].gameObject));
						}
					}
				}
			}
			bodies.ForEach(b => b.velocity *= 1 - drag * dt);
			foreach ((GameObject a, GameObject b) in hits) {
				Tell(a, b);
				Tell(b, a);
			}
		}

		static void Tell(GameObject g, GameObject other) {
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) {
				Engine.Send(m, "OnCollisionEnter", new Collision { gameObject = other });
			}
		}

		// Equal masses, elastic; heights stay as they are. A side with no Rigidbody stands still.
		static bool Bounce(Collider a, Collider b) {
			if (!(a is SphereCollider)) {
				(a, b) = (b, a);
			}
			Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
			if (!(a is SphereCollider) || (ra == null && rb == null)) {
				return false;
			}
			Vector3 pa = a.transform.position, pb = b.transform.position, s = b.transform.localScale;
			Vector3 q = b is SphereCollider ? pb : new Vector3(Math.Clamp(pa.x, pb.x - s.x / 2, pb.x + s.x / 2), 0, Math.Clamp(pa.z, pb.z - s.z / 2, pb.z + s.z / 2));
			float reach = a.transform.localScale.x / 2 + (b is SphereCollider ? s.x / 2 : 0);
			Vector3 d = new Vector3(pa.x - q.x, 0, pa.z - q.z);
			float dist = d.magnitude;
			if (dist >= reach || dist == 0) {
				return false;
			}
			Vector3 normal = d * (1 / dist);
			float vn = Vector3.Dot((ra?.velocity ?? Vector3.zero) - (rb?.velocity ?? Vector3.zero), normal);
			if (vn >= 0) {
				return false;
			}
			float share = ra != null && rb != null ? 0.5f : 1f;
			if (ra != null) {
				ra.velocity -= normal * (2 * vn * share);
				a.transform.position = pa + normal * ((reach - dist) * share);
			}
			if (rb != null) {
				rb.velocity += normal * (2 * vn * share);
				b.transform.position = pb - normal * ((reach - dist) * share);
			}
			return true;
		}
	}

	// Looks straight down; a point of an 800x600 screen (origin bottom left) maps through a 60 degree vertical field of view.
	public class Camera : Component {
		public static Camera main => (Camera)Object.FindObjectsOfType(typeof(Camera)).FirstOrDefault(c => ((Camera)c).tag == "MainCamera");

		public Ray ScreenPointToRay(Vector3 pos) {
			float k = (float)Math.Tan(30 * Mathf.Deg2Rad) / 300;
			return new Ray(transform.position, new Vector3((pos.x - 400) * k, -1, (pos.y - 300) * k));
		}
	}
}
