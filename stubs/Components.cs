// Stand-in for the Unity engine, not the engine: vectors, colours, random numbers, transforms, the
// camera, 2D triggers, renderers, sound, the UI and the engine's static services, written from what
// the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
		public static float Distance (Vector2 a, Vector2 b) { return Vector3.Distance(a, b); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp(t, 0, 1); }
	}

	// The game is 2D: a rotation is its angle about z, in degrees.
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion Euler (float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public static class Mathf {
		public const float Deg2Rad = (float)Math.PI / 180;
		public static float Sin (float f) { return (float)Math.Sin(f); }
		public static float Clamp (float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static void InitState (int seed) { random = new System.Random(seed); }
		// Leaves out max.
		public static int Range (int min, int max) { return random.Next(min, max); }
		public static float Range (float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
	}

	public static class ColorUtility {
		public static string ToHtmlStringRGBA (Color c) {
			return string.Concat(new[] { c.r, c.g, c.b, c.a }.Select(v => ((int)Math.Round(Mathf.Clamp(v, 0, 1) * 255)).ToString("X2")));
		}

		// Reads "#RRGGBBAA".
		public static bool TryParseHtmlString (string html, out Color color) {
			color = default;
			// Only the "#RRGGBBAA" form parses here; Unity also accepts #RGB, #RGBA, #RRGGBB and
			// colour names such as red.
			if (html.Length != 9 || html[0] != '#' || !uint.TryParse(html.Substring(1), NumberStyles.HexNumber, null, out uint v))
				return false;
			color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
			return true;
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation;
		public Vector3 localScale = new Vector3(1, 1, 1);

		// Setting it keeps the local values.
		public Transform parent {
			get { return parentTransform; }
			// Reparenting here keeps localPosition, so the world position changes; Unity's parent
			// setter keeps the world position instead.
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 lossyScale => parent is null ? localScale : Scale(parent.lossyScale, localScale, 1);

		public Quaternion rotation => parent is null ? localRotation : Quaternion.Euler(0, 0, parent.rotation.eulerAngles.z + localRotation.eulerAngles.z);

		public Vector3 position {
			get { return parent is null ? localPosition : parent.position + Turn(Scale(localPosition, parent.lossyScale, 1), parent.rotation.eulerAngles.z); }
			set { localPosition = parent is null ? value : Scale(Turn(value - parent.position, -parent.rotation.eulerAngles.z), parent.lossyScale, -1); }
		}

		public void Rotate (float x, float y, float z) {
			// Only the z angle changes and x and y are ignored here; Unity's Rotate turns about
			// all three axes.
			localRotation.eulerAngles.z += z;
		}

		static Vector3 Scale (Vector3 v, Vector3 s, int power) {
			return new Vector3(v.x * (float)Math.Pow(s.x, power), v.y * (float)Math.Pow(s.y, power), v.z * (float)Math.Pow(s.z, power));
		}

		static Vector3 Turn (Vector3 v, float degrees) {
			double a = degrees * Mathf.Deg2Rad;
			return new Vector3((float)(v.x * Math.Cos(a) - v.y * Math.Sin(a)), (float)(v.x * Math.Sin(a) + v.y * Math.Cos(a)), v.z);
		}
	}

	// Orthographic only.
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		float halfWidth => orthographicSize * Screen.width / Screen.height;

		public Vector3 ScreenToWorldPoint (Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (2 * p.x / Screen.width - 1) * halfWidth, c.y + (2 * p.y / Screen.height - 1) * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / halfWidth + 1) * Screen.width / 2, ((p.y - c.y) / orthographicSize + 1) * Screen.height / 2, p.z - c.z);
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;
		internal virtual Vector2 extents => default;
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 extents => new Vector2(size.x / 2, size.y / 2);
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;
		internal override Vector2 extents => new Vector2(radius, radius);
	}

	static class Physics2D {
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// Pairs with a trigger whose world bounds (scale applied, rotation left out) begin to overlap
		// get OnTriggerEnter2D, those that stop get OnTriggerExit2D.
		internal static void Step () {
			// Each collider's world centre and half size, found once a frame.
			var all = Host.Live<Collider2D>().Where(c => c.enabled).Select(c => (c, at: c.transform.position, half: Half(c))).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					var (a, b) = (all[i], all[j]);
					// Here circles are tested as squares of side twice the radius, and no
					// Rigidbody2D is needed. Unity tests circles as circles and sends trigger
					// messages only when one of the two objects has a Rigidbody2D.
					if ((a.c.isTrigger || b.c.isTrigger) && a.c.gameObject != b.c.gameObject
						&& Math.Abs(a.at.x - b.at.x) < a.half.x + b.half.x && Math.Abs(a.at.y - b.at.y) < a.half.y + b.half.y)
						now.Add((a.c, b.c));
				}
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList())
				Send("OnTriggerEnter2D", pair.Item1, pair.Item2);
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
				Send("OnTriggerExit2D", pair.Item1, pair.Item2);
			touching = now;
		}

		static Vector2 Half (Collider2D c) {
			Vector3 scale = c.transform.lossyScale;
			return new Vector2(Math.Abs(c.extents.x * scale.x), Math.Abs(c.extents.y * scale.y));
		}

		static void Send (string message, Collider2D a, Collider2D b) {
			foreach (var (to, other) in new[] { (a, b), (b, a) })
				if (Host.Alive(to))
					foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
						m.Send(message, other);
		}
	}

	public static class LayerMask {
		static Dictionary<string, int> layers = new Dictionary<string, int> { ["Default"] = 0 };

		public static int NameToLayer (string layerName) {
			// An unknown name gets the next free number here; Unity returns -1 for a layer that is
			// not defined.
			if (!layers.TryGetValue(layerName, out int layer))
				layers[layerName] = layer = layers.Count;
			return layer;
		}
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public void PlayOneShot (AudioClip clip) {
			// Only logs the clip's name; no sound plays.
			Debug.Log("Sound: " + clip?.name);
		}
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool (string name, bool value) { bools[name] = value; }
		public bool GetBool (string name) { return bools.TryGetValue(name, out bool value) && value; }
	}

	// Kept in memory.
	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();
		/// <summary>
		/// A key stored with the other type makes the cast throw here; Unity returns the default
		/// value.
		/// </summary>
		public static int GetInt (string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
		public static string GetString (string key, string defaultValue = "") { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
		public static void SetInt (string key, int value) { values[key] = value; }
		public static void SetString (string key, string value) { values[key] = value; }
		public static void DeleteAll () { values.Clear(); }
	}

	public static class Resources {
		// Loads by name a placeholder from the Resources folder beside the build; null where there is none.
		public static T Load<T> (string path) where T : Object {
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(folder) || Directory.GetFiles(folder, path + ".*").Length == 0)
				return null;
			var asset = (T)Activator.CreateInstance(typeof(T), true);
			asset.name = path;
			return asset;
		}
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static bool tapped;
		public static bool GetMouseButtonDown (int button) { return button == 0 && tapped; }
	}

	public static class Screen {
		public static int width, height;
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine(message); }
	}

	public static class Application {
		public static event Action quitting;

		public static void Quit () {
			Debug.Log("Application.Quit");
			quitting?.Invoke();
		}

		public static void OpenURL (string url) { Debug.Log("Application.OpenURL " + url); }
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text;
	}

	public class Image : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Behaviour { }
}
