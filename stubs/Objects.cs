// Stand-in for the game engine (not the engine itself): objects, components, scripts and transforms,
// with only the members that the scripts in src/ call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		// a destroyed object compares equal to null
		static bool Alive (Object o) => !(o is null) && !o.destroyed;
		public static bool operator == (Object a, Object b) => (!Alive (a) && !Alive (b)) || ReferenceEquals (a, b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object other) => base.Equals (other);
		public override int GetHashCode () => base.GetHashCode ();

		// takes effect at the end of the frame, or t seconds later
		public static void Destroy (Object obj, float t = 0) {
			if (obj != null)
				Host.doomed.Add ((obj, t));
		}

		/// <summary>
		/// Only a GameObject can be cloned in this stub, so any other original throws
		/// InvalidCastException, whereas Unity's Instantiate also accepts a component and returns
		/// the matching component of the copied object.
		/// </summary>
		public static Object Instantiate (Object original) => Host.Clone ((GameObject)original);

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = (GameObject)Instantiate (original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelf = true;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add (transform);
			Host.objects.Add (this);
		}

		// active when it and all its parents are
		public bool active {
			get => activeSelf && (transform.parentTransform is null || transform.parentTransform.gameObject.active);
			set { activeSelf = value; Host.Refresh (this); }
		}

		public void SetActiveRecursively (bool state) {
			SetAll (this, state);
			Host.Refresh (this);
		}

		static void SetAll (GameObject g, bool state) {
			g.activeSelf = state;
			foreach (Transform child in g.transform.children)
				SetAll (child.gameObject, state);
		}

		public T AddComponent<T> () where T : Component, new () {
			T c = new T { gameObject = this };
			components.Add (c);
			(c as MonoBehaviour)?.Refresh ();
			return c;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		// the object and its children, active ones only
		public T[] GetComponentsInChildren<T> () where T : Component =>
			active ? components.OfType<T> ().Concat (transform.children.SelectMany (c => c.gameObject.GetComponentsInChildren<T> ())).ToArray () : new T[0];

		public Renderer renderer => GetComponent<Renderer> ();
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public Light light => GetComponent<Light> ();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter> ();
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
		public T[] GetComponentsInChildren<T> () where T : Component => gameObject.GetComponentsInChildren<T> ();
		public Collider collider => GetComponent<Collider> ();
		public Renderer renderer => GetComponent<Renderer> ();
		public Light light => GetComponent<Light> ();
		public AudioSource audio => GetComponent<AudioSource> ();

		// a copy with the same field values, on another object
		internal virtual Component Copy (GameObject to) {
			// Fields are copied as they stand, so a field that points at the original object or
			// one of its children still points there in the copy, whereas Unity's Instantiate
			// redirects such references to the matching copies.
			Component c = (Component)MemberwiseClone ();
			c.gameObject = to;
			return c;
		}
	}

	public class Behaviour : Component {
		bool on = true;
		public bool enabled {
			get => on;
			set { on = value; (this as MonoBehaviour)?.Refresh (); }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started, live;
		public bool useGUILayout { get; set; } = true;

		// calls a message method by name, private or public, when the script has it
		internal void Send (string message, params object[] args) {
			MethodInfo m = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters ().Length == 0 ? null : args, null);
		}

		// Awake once the object is first active; OnEnable whenever it turns live (active and enabled)
		internal void Refresh () {
			bool on = !destroyed && gameObject.active;
			if (on && !awoken) {
				awoken = true;
				Send ("Awake");
				on = !destroyed && gameObject.active;
			}
			on = on && enabled;
			if (on == live)
				return;
			live = on;
			// When a script stops being live this stub sends nothing, whereas Unity calls
			// OnDisable when a script is disabled or its object is deactivated.
			if (on)
				Send ("OnEnable");
		}

		// runs to the first yield now, then a step each frame
		public void StartCoroutine (IEnumerator routine) {
			// The host steps the routine once a frame and never reads what it yields, so a wait
			// for seconds lasts one frame here, whereas Unity honours yield instructions; this
			// stub also returns nothing where Unity returns a Coroutine.
			if (routine.MoveNext ())
				Host.coroutines.Add ((this, routine, Host.frame));
		}

		public static void print (object message) => Console.WriteLine (message);

		internal override Component Copy (GameObject to) {
			MonoBehaviour m = (MonoBehaviour)base.Copy (to);
			m.awoken = m.started = m.live = false;
			return m;
		}
	}

	public enum Space { Self }

	// A child follows its parent's position and rotation; scale is not inherited.
	public class Transform : Component {
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localScale { get; set; } = new Vector3 (1, 1, 1);

		public Vector3 position {
			get => parentTransform is null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform is null ? value : parentTransform.rotation.Inverse * (value - parentTransform.position);
		}

		public Quaternion rotation {
			get => parentTransform is null ? localRotation : Quaternion.Mul (parentTransform.rotation, localRotation);
			set => localRotation = parentTransform is null ? value : Quaternion.Mul (parentTransform.rotation.Inverse, value);
		}

		// keeps the world pose
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = p;
				rotation = r;
				Host.Refresh (gameObject);
			}
		}

		public Vector3 forward => rotation * Vector3.forward;
		public void LookAt (Vector3 worldPosition) => rotation = Quaternion.Look (worldPosition - position);
		public void Translate (Vector3 translation, Space relativeTo) => position += rotation * translation;
		public void RotateAround (Vector3 axis, float angle) => rotation = Quaternion.Mul (Quaternion.Axis (axis.normalized, angle), rotation);
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class RequireComponent : Attribute {
		/// <summary>
		/// The argument is ignored and no component is added, whereas Unity adds the required
		/// component when the script is added.
		/// </summary>
		public RequireComponent (Type requiredComponent) { }
	}
}
