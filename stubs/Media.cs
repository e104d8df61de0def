// Stand-in for the game engine (not the engine itself): meshes, materials, renderers, camera, screen,
// sound, GUI, input, time, saved settings and the application, with only the members that the
// scripts in src/ call. Nothing is drawn or heard: the host reads what was drawn and played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public class Texture : Object { }

	public class Texture2D : Texture { }

	public class Material : Object {
		public Color color { get; set; }
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; }
		internal Material Copy () => (Material)MemberwiseClone ();
	}

	public class Mesh : Object {
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];

		public void Clear () {
			vertices = normals = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
		}

		// nothing reads a mesh's bounds here
		public void RecalculateBounds () { }
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh { get; set; }
	}

	public class Renderer : Component {
		bool ownMaterial;
		public Material sharedMaterial { get; set; }

		// the renderer's own copy of its material
		public Material material {
			get {
				if (!ownMaterial)
					sharedMaterial = sharedMaterial == null ? new Material () : sharedMaterial.Copy ();
				ownMaterial = true;
				return sharedMaterial;
			}
			set {
				sharedMaterial = value;
				ownMaterial = true;
			}
		}

		// the object's box; empty while the object is inactive
		public Bounds bounds => gameObject.active ? new Bounds { center = transform.position, extents = transform.localScale * .5f } : new Bounds ();
	}

	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer {
		internal float startWidth, endWidth;
		internal readonly Vector3[] positions = new Vector3[2];

		public void SetWidth (float start, float end) {
			startWidth = start;
			endWidth = end;
		}

		public void SetPosition (int index, Vector3 position) => positions[index] = position;
	}

	public class ParticleEmitter : Component {
		public void Simulate (float deltaTime) { }
	}

	public class Light : Behaviour { }

	public class GUITexture : Behaviour {
		public Color color { get; set; }
	}

	// a 60 degree vertical view
	public class Camera : Behaviour {
		// pixels from the bottom left; z the depth in front of the camera
		public Vector3 WorldToScreenPoint (Vector3 position) {
			Vector3 p = transform.rotation.Inverse * (position - transform.position);
			float f = Screen.height * .5f / (float)Math.Tan (Math.PI / 6);
			return new Vector3 (Screen.width * .5f + p.x * f / p.z, Screen.height * .5f + p.y * f / p.z, p.z);
		}
	}

	public static class Screen {
		public static int width = 800, height = 600;
		public static bool lockCursor;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		// set by the host: what Play plays
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play () {
			isPlaying = true;
			Host.Sounds.Add (clip.name);
		}

		public void Pause () => isPlaying = false;
		public void PlayOneShot (AudioClip clip, float volumeScale = 1) => Host.Sounds.Add (clip.name);
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) => Host.Sounds.Add (clip.name);
	}

	public class GUIStyleState {
		public Color textColor { get; set; }
	}

	public class GUIStyle {
		public GUIStyleState normal { get; } = new GUIStyleState ();
		public int fontSize { get; set; }

		public GUIStyle () { }

		public GUIStyle (GUIStyle other) {
			normal.textColor = other.normal.textColor;
			fontSize = other.fontSize;
		}
	}

	// What is drawn in a frame is the screen; a button is pressed in the frame the host clicked inside it.
	public static class GUI {
		public static void Label (Rect position, string text, GUIStyle style) => Host.Gui.Add (("label", text, position));

		public static bool Button (Rect position, string text, GUIStyle style) {
			Host.Gui.Add (("button", text, position));
			return Host.click is Vector2 p && position.Contains (p);
		}
	}

	public enum KeyCode { E, M, Escape, F1, Alpha1, Alpha2, Alpha3 }

	// true or non-zero in the frame in which the host pressed, clicked or scrolled
	public static class Input {
		public static bool GetKeyDown (KeyCode key) => Host.keys.Contains (key);
		public static bool GetMouseButtonDown (int button) => Host.buttons.Contains (button);
		public static float GetAxis (string axisName) => axisName == "Mouse ScrollWheel" ? Host.scroll : 0;
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime => Host.Step * timeScale;
	}

	// kept in Host.PrefsFile, a key=value a line
	public static class PlayerPrefs {
		internal static Dictionary<string, int> prefs;

		static Dictionary<string, int> Prefs => prefs ??= File.Exists (Host.PrefsFile)
			? File.ReadAllLines (Host.PrefsFile).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1]))
			: new Dictionary<string, int> ();

		public static int GetInt (string key, int defaultValue) => Prefs.TryGetValue (key, out int value) ? value : defaultValue;

		public static void SetInt (string key, int value) {
			Prefs[key] = value;
			File.WriteAllLines (Host.PrefsFile, prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public static class Application {
		public static void Quit () => Host.Quit = true;
	}
}
