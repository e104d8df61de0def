// Stand-in for the game engine (not the engine itself): the value types that the scripts in src/ use,
// with only the members they call.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 forward => new Vector3 (0, 0, 1);
		internal static Vector3 right => new Vector3 (1, 0, 0);
		/// <summary>
		/// This indexer is read-only and internal, whereas Unity's Vector3 indexer is public and
		/// can also set a component.
		/// </summary>
		internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public float magnitude => (float)Math.Sqrt (Dot (this, this));
		public Vector3 normalized => magnitude > 1e-6f ? this * (1 / magnitude) : zero;
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3 (-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float f) => new Vector3 (a.x * f, a.y * f, a.z * f);
		internal static float Dot (Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Reflect (Vector3 inDirection, Vector3 inNormal) => inDirection - inNormal * (2 * Dot (inDirection, inNormal));
		public override string ToString () => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up => new Vector2 (0, 1);
		public static Vector2 operator + (Vector2 a, Vector2 b) => new Vector2 (a.x + b.x, a.y + b.y);
		public static Vector2 operator * (float f, Vector2 a) => new Vector2 (a.x * f, a.y * f);
	}

	// A rotation, kept as the three axes it turns x, y and z into.
	public struct Quaternion {
		internal Vector3 right, up, forward;
		internal Quaternion (Vector3 right, Vector3 up, Vector3 forward) { this.right = right; this.up = up; this.forward = forward; }
		public static Quaternion identity => new Quaternion (Vector3.right, Vector3.up, Vector3.forward);
		public static Vector3 operator * (Quaternion q, Vector3 v) => q.right * v.x + q.up * v.y + q.forward * v.z;
		internal static Quaternion Mul (Quaternion a, Quaternion b) => new Quaternion (a * b.right, a * b.up, a * b.forward);
		internal Quaternion Inverse => new Quaternion (new Vector3 (right.x, up.x, forward.x), new Vector3 (right.y, up.y, forward.y), new Vector3 (right.z, up.z, forward.z));

		// turns by angle (radians) about the unit axis k
		internal static Quaternion Axis (Vector3 k, float angle) {
			float c = (float)Math.Cos (angle), s = (float)Math.Sin (angle);
			Vector3 Turn (Vector3 v) => v * c + Vector3.Cross (k, v) * s + k * (Vector3.Dot (k, v) * (1 - c));
			return new Quaternion (Turn (Vector3.right), Turn (Vector3.up), Turn (Vector3.forward));
		}

		public static Quaternion FromToRotation (Vector3 fromDirection, Vector3 toDirection) {
			Vector3 a = fromDirection.normalized, b = toDirection.normalized, k = Vector3.Cross (a, b);
			float angle = (float)Math.Atan2 (k.magnitude, Vector3.Dot (a, b));
			if (k.magnitude < 1e-6f)
				k = Vector3.Cross (a, Math.Abs (a.x) < .9f ? Vector3.right : Vector3.up);
			return Axis (k.normalized, angle);
		}

		// looks along forward with y up
		internal static Quaternion Look (Vector3 forward) {
			Vector3 f = forward.normalized, r = Vector3.Cross (Vector3.up, f);
			r = r.magnitude < 1e-6f ? Vector3.right : r.normalized;
			return new Quaternion (r, Vector3.Cross (f, r), f);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color (0, 0, 0, 1);
		public static Color green => new Color (0, 1, 0, 1);
		public static Color red => new Color (1, 0, 0, 1);
	}

	// GUI rects: pixels from the top left
	public struct Rect {
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		internal bool Contains (Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public struct Plane {
		public Vector3 normal;
		/// <summary>
		/// Only the normal is kept, whereas Unity's Plane also stores the plane's distance from the
		/// origin.
		/// </summary>
		public Plane (Vector3 a, Vector3 b, Vector3 c) { normal = Vector3.Cross (b - a, c - a).normalized; }
	}

	public struct Ray {
		/// <summary>
		/// These are internal fields here, whereas Unity exposes origin and direction as public
		/// properties that scripts can read and set.
		/// </summary>
		internal Vector3 origin, direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct Bounds {
		public Vector3 center, extents;
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public int triangleIndex;
	}
}
