// Stand-in for the game engine (not the engine itself): the host side, where a start program or a test
// plays the engine's part. It runs a frame, feeds the next frame's input, hands back what the last
// frame drew and the sounds played, and clears all state.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Host {
		public const float Step = .02f;	// one frame, in seconds
		public static string PrefsFile = "PlayerPrefs.txt";
		public static bool Quit;	// set by Application.Quit
		public static readonly List<(string kind, string text, Rect rect)> Gui = new List<(string, string, Rect)> ();	// the last frame's labels and buttons
		public static readonly List<string> Sounds = new List<string> ();	// clips played, until the host clears it

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> coroutines = new List<(MonoBehaviour, IEnumerator, int)> ();
		internal static List<(Object obj, float time)> doomed = new List<(Object, float)> ();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		internal static readonly HashSet<int> buttons = new HashSet<int> ();
		internal static float scroll;
		internal static Vector2? click;
		internal static int frame;

		// input for the next frame
		public static void Key (KeyCode key) => keys.Add (key);
		public static void Mouse (int button) => buttons.Add (button);
		public static void Scroll (float value) => scroll = value;
		public static void Click (float x, float y) => click = new Vector2 (x, y);

		internal static List<T> All<T> () where T : Component => objects.Where (o => o.active).SelectMany (o => o.components.OfType<T> ()).ToList ();

		// one frame: Start for new scripts, rigidbodies and triggers, Update, coroutines, OnGUI, then destroys
		public static void Frame () {
			frame++;
			float dt = Time.deltaTime;
			List<MonoBehaviour> scripts = All<MonoBehaviour> ();
			foreach (MonoBehaviour m in scripts)
				if (m.live && !m.started) {
					m.started = true;
					m.Send ("Start");
				}
			foreach (Rigidbody body in All<Rigidbody> ()) {
				body.velocity += new Vector3 (0, -9.81f, 0) * dt;
				body.transform.position += body.velocity * dt;
			}
			Triggers ();
			foreach (MonoBehaviour m in scripts)
				if (m.live)
					m.Send ("Update");
			foreach (var c in coroutines.ToList ())
				if (c.frame < frame && (c.owner == null || !c.owner.gameObject.active || !c.routine.MoveNext ()))
					coroutines.Remove (c);
			Gui.Clear ();
			foreach (MonoBehaviour m in All<MonoBehaviour> ())
				if (m.live)
					m.Send ("OnGUI");
			doomed = doomed.Select (d => (d.obj, d.time - dt)).ToList ();
			foreach (var d in doomed.Where (d => d.time <= 0).ToList ()) {
				doomed.Remove (d);
				Kill (d.obj);
			}
			keys.Clear ();
			buttons.Clear ();
			scroll = 0;
			click = null;
		}

		// a trigger's scripts hear when a non-trigger box starts to overlap it
		static void Triggers () {
			List<BoxCollider> boxes = All<BoxCollider> ();
			var now = new HashSet<(Collider, Collider)> ();
			foreach (BoxCollider t in boxes)
				foreach (BoxCollider o in boxes)
					if (t.isTrigger && !o.isTrigger && t.gameObject != o.gameObject && Overlap (t, o) && now.Add ((t, o)) && !touching.Contains ((t, o)))
						foreach (MonoBehaviour m in t.gameObject.components.OfType<MonoBehaviour> ().ToList ())
							m.Send ("OnTriggerEnter", o);
			touching = now;
		}

		static bool Overlap (BoxCollider a, BoxCollider b) {
			Vector3 d = a.transform.position - b.transform.position, e = a.Extents + b.Extents;
			return System.Math.Abs (d.x) < e.x && System.Math.Abs (d.y) < e.y && System.Math.Abs (d.z) < e.z;
		}

		static void Kill (Object o) {
			if (o.destroyed)
				return;
			o.destroyed = true;
			if (o is GameObject g) {
				objects.Remove (g);
				g.transform.parentTransform?.children.Remove (g.transform);
				foreach (Transform child in g.transform.children.ToList ())
					Kill (child.gameObject);
				foreach (Component c in g.components)
					c.destroyed = true;
			} else if (o is Component c) {
				c.gameObject.components.Remove (c);
				if (c is MonoBehaviour m)
					m.live = false;
			}
		}

		// a copy of the object with its children and components, active, at the original's pose
		internal static GameObject Clone (GameObject original) {
			GameObject copy = Copy (original, null);
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			Refresh (copy);
			return copy;
		}

		static GameObject Copy (GameObject o, Transform parent) {
			GameObject c = new GameObject (o.name) { layer = o.layer, tag = o.tag };
			Transform t = c.transform;
			t.parentTransform = parent;
			parent?.children.Add (t);
			t.localPosition = o.transform.localPosition;
			t.localRotation = o.transform.localRotation;
			t.localScale = o.transform.localScale;
			foreach (Component k in o.components)
				if (!(k is Transform))
					c.components.Add (k.Copy (c));
			foreach (Transform child in o.transform.children)
				Copy (child.gameObject, t);
			return c;
		}

		// delivers Awake and OnEnable after the object or a parent turned active
		internal static void Refresh (GameObject g) {
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour> ().ToList ())
				m.Refresh ();
			foreach (Transform child in g.transform.children.ToList ())
				Refresh (child.gameObject);
		}

		// clears every object and all static state; saved settings are read again from PrefsFile
		public static void Reset () {
			objects.Clear ();
			coroutines.Clear ();
			doomed.Clear ();
			touching.Clear ();
			Gui.Clear ();
			Sounds.Clear ();
			keys.Clear ();
			buttons.Clear ();
			scroll = 0;
			click = null;
			Quit = false;
			frame = 0;
			Time.timeScale = 1;
			Screen.lockCursor = false;
			PlayerPrefs.prefs = null;
		}
	}
}
