// Stand-in for the game engine (not the engine itself): colliders, rigidbodies, layers and the ray
// queries that the scripts in src/ make.
using System;

namespace UnityEngine {
	public class Collider : Component {
		public bool isTrigger { get; set; }
		internal virtual bool Hit (Ray ray, ref RaycastHit hit) => false;

		// keeps the hit when it is nearer than the one found so far
		internal bool Closer (Ray ray, float distance, Vector3 normal, int triangleIndex, ref RaycastHit hit) {
			if (distance < 0 || distance > hit.distance)
				return false;
			hit = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = this, triangleIndex = triangleIndex };
			return true;
		}
	}

	// an axis-aligned box: the unit cube scaled by localScale at position
	public class BoxCollider : Collider {
		internal Vector3 Extents => transform.localScale * .5f;

		internal override bool Hit (Ray ray, ref RaycastHit hit) {
			Vector3 c = transform.position, e = Extents;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++) {
				float o = ray.origin[i] - c[i], d = ray.direction[i];
				if (Math.Abs (d) < 1e-9f) {
					if (Math.Abs (o) > e[i])
						return false;
					continue;
				}
				float t1 = (-e[i] - o) / d, t2 = (e[i] - o) / d;
				if (t1 > t2)
					(t1, t2) = (t2, t1);
				if (t1 > near) {
					near = t1;
					axis = i;
				}
				far = Math.Min (far, t2);
			}
			// a box that holds the origin (near < 0) is not hit
			float s = -Math.Sign (ray.direction[axis]);
			Vector3 normal = new Vector3 (axis == 0 ? s : 0, axis == 1 ? s : 0, axis == 2 ? s : 0);
			return near <= far && Closer (ray, near, normal, -1, ref hit);
		}
	}

	// the triangles of sharedMesh, both faces
	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }

		internal override bool Hit (Ray ray, ref RaycastHit hit) {
			if (sharedMesh == null)
				return false;
			Vector3[] v = sharedMesh.vertices;
			int[] tris = sharedMesh.triangles;
			bool found = false;
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 a = v[tris[i]], e1 = v[tris[i + 1]] - a, e2 = v[tris[i + 2]] - a;
				Vector3 p = Vector3.Cross (ray.direction, e2), s = ray.origin - a, q = Vector3.Cross (s, e1);
				float det = Vector3.Dot (e1, p);
				if (Math.Abs (det) < 1e-9f)
					continue;
				float u = Vector3.Dot (s, p) / det, w = Vector3.Dot (ray.direction, q) / det;
				if (u < 0 || w < 0 || u + w > 1)
					continue;
				Vector3 n = Vector3.Cross (e1, e2).normalized;
				found |= Closer (ray, Vector3.Dot (e2, q) / det, Vector3.Dot (n, ray.direction) > 0 ? -n : n, i / 3, ref hit);
			}
			return found;
		}
	}

	public enum ForceMode { Impulse }

	// mass 1; the host applies gravity and moves it each frame
	public class Rigidbody : Component {
		internal Vector3 velocity;
		public void AddForce (Vector3 force, ForceMode mode) => velocity += force;
	}

	public static class LayerMask {
		public static int NameToLayer (string layerName) => layerName switch {
			"Default" => 0, "Ignore Raycast" => 2, "Player" => 8, "Net" => 9, _ => -1
		};
	}

	// The nearest collider on an active object whose layer is in the mask; "Ignore Raycast" is never hit.
	public static class Physics {
		public static bool Raycast (Vector3 origin, Vector3 direction, float distance, int layerMask) =>
			Cast (new Ray (origin, direction), distance, layerMask, out _);

		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float distance, int layerMask) =>
			Cast (ray, distance, layerMask, out hitInfo);

		// the sphere is taken as the ray of its centre
		public static bool SphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity) =>
			Cast (new Ray (origin, direction), distance, -1, out hitInfo);

		static bool Cast (Ray ray, float distance, int layerMask, out RaycastHit hit) {
			hit = new RaycastHit { distance = distance };
			bool found = false;
			foreach (Collider c in Host.All<Collider> ()) {
				int layer = c.gameObject.layer;
				found |= layer != 2 && (layerMask & 1 << layer) != 0 && c.Hit (ray, ref hit);
			}
			return found;
		}
	}
}
