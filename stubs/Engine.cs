// Stand-in for the Unity engine, not the engine: objects, components, their life cycle, coroutines,
// scenes and the frame loop, written from what the game's scripts and the host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

#pragma warning disable CS0660, CS0661
namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;
		static List<Object> doomed = new List<Object>();

		// As in Unity, a destroyed object equals null.
		public static bool operator == (Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		// Clones the object with its children; references inside the clone point at its own copies.
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(source, null, map);
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
				for (Type t = pair.Key.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			clone.transform.position = position;
			clone.transform.localRotation = rotation;
			// The clone is always activated here. Unity gives the clone the original's active
			// state, so an inactive prefab yields an inactive clone.
			clone.SetActive(true);
			return (T)map[original];
		}

		static GameObject Clone (GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.parent = parent;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Skip(1))
				map[c] = clone.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, clone.transform, map);
			return clone;
		}

		static object Remap (object value, Dictionary<Object, Object> map) {
			if (value is Object o && map.TryGetValue(o, out Object copy))
				return copy;
			if (!(value is Object[] array))
				return value;
			var result = (Object[])Array.CreateInstance(array.GetType().GetElementType(), array.Length);
			for (int i = 0; i < array.Length; i++)
				result[i] = (Object)Remap(array[i], map);
			return result;
		}

		// Takes effect at the end of the frame.
		public static void Destroy (Object obj) {
			doomed.Add(obj);
		}

		internal static void DestroyDoomed () {
			var now = doomed.ToList();
			doomed.Clear();
			now.ForEach(Kill);
		}

		internal static void Kill (Object obj) {
			if (obj.destroyed)
				return;
			obj.destroyed = true;
			if (obj is GameObject go) {
				foreach (Component c in go.components) {
					c.destroyed = true;
					if (c is MonoBehaviour m && m.awoken)
						m.Send("OnDestroy");
				}
				foreach (Transform child in go.transform.children.ToList())
					Kill(child.gameObject);
				go.transform.parent = null;
				GameObject.all.Remove(go);
			}
		}

		public static T[] FindObjectsOfType<T> () where T : Object {
			// A component destroyed on its own stays in its object's list and is still returned
			// here, unlike Unity.
			return Host.Live<T>().ToArray();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject (string name) {
			this.name = name;
			transform = (Transform)Attach(new Transform());
			all.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		internal Component Attach (Component c) {
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent (Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) is null)
					AddComponent(r.type);
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			if (!SceneManager.loading && activeInHierarchy)
				Host.Awaken(c);
			return c;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent (Type type) {
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T GetComponentInChildren<T> () where T : Component {
			return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => !(c is null));
		}

		// Activating an object that has never been awake awakens it.
		public void SetActive (bool value) {
			activeSelf = value;
			if (value && !SceneManager.loading)
				Host.AwakenTree(this);
		}

		public static GameObject FindWithTag (string tag) {
			// An unknown tag gives null here; Unity throws for a tag that is not defined.
			return all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T> () where T : Component { return gameObject.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		List<(IEnumerator body, float resumeAt)> routines = new List<(IEnumerator, float)>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		// Runs the routine at once up to its first yield; Host resumes it.
		public void StartCoroutine (IEnumerator routine) {
			routines.Add((routine, 0));
			Step(routines.Count - 1);
		}

		void Step (int i) {
			IEnumerator body = routines[i].body;
			if (!body.MoveNext())
				routines.RemoveAt(i);
			else
				routines[i] = (body, Time.time + (body.Current is WaitForSeconds w ? w.seconds : 0));
		}

		internal void ResumeRoutines () {
			for (int i = routines.Count - 1; i >= 0; i--)
				if (Time.time > routines[i].resumeAt)
					Step(i);
		}

		// Calls the engine message of that name, private ones included, where the script has it.
		internal void Send (string message, params object[] args) {
			var key = (GetType(), message);
			if (!messages.TryGetValue(key, out MethodInfo method))
				messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	// The host's side of the engine: it runs frames.
	public static class Host {

		// One frame: Start where due, triggers, Update, coroutines, then the frame's destructions.
		public static void RunFrame (float seconds) {
			Time.deltaTime = seconds;
			Time.time += seconds;
			List<MonoBehaviour> due;
			while ((due = Live<MonoBehaviour>().Where(m => m.enabled && !m.started).ToList()).Count > 0)
				foreach (MonoBehaviour m in due.Where(Alive)) {
					m.started = true;
					m.Send("Start");
				}
			Physics2D.Step();
			foreach (MonoBehaviour m in Live<MonoBehaviour>().Where(m => m.enabled))
				if (Alive(m))
					m.Send("Update");
			foreach (MonoBehaviour m in Live<MonoBehaviour>())
				if (Alive(m))
					m.ResumeRoutines();
			Input.tapped = false;
			Object.DestroyDoomed();
		}

		// A tap at a screen point, held for one frame.
		public static void Tap (Vector3 screenPoint, float seconds) {
			Input.mousePosition = screenPoint;
			Input.tapped = true;
			RunFrame(seconds);
		}

		internal static bool Alive (Component c) {
			return !c.destroyed && c.gameObject.activeInHierarchy;
		}

		internal static List<T> Live<T> () {
			return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();
		}

		internal static void Awaken (Component c) {
			if (c is MonoBehaviour m && !m.awoken) {
				m.awoken = true;
				m.Send("Awake");
			}
		}

		internal static void AwakenTree (GameObject go) {
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToList())
				Awaken(c);
			foreach (Transform child in go.transform.children.ToList())
				AwakenTree(child.gameObject);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal Type type;
		public RequireComponent (Type type) { this.type = type; }
	}

	public class SerializeField : Attribute { }

	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) { }
	}

	public class SpaceAttribute : Attribute { }

	public class RangeAttribute : Attribute {
		public RangeAttribute (float min, float max) { }
	}
}

namespace UnityEngine.SceneManagement {

	public enum LoadSceneMode { Single }

	public struct Scene {
		public string name;
	}

	public static class SceneManager {
		// The host registers here what builds each scene by name.
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static bool loading;
		static Scene active;

		public static Scene GetActiveScene () { return active; }

		// Destroys the scene's objects, builds the named one, then awakens what it holds.
		public static void LoadScene (string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			// The scene is replaced at once, inside the caller; Unity's LoadScene completes in the
			// next frame.
			GameObject.all.ToList().ForEach(Object.Kill);
			active.name = sceneName;
			loading = true;
			builders[sceneName]();
			loading = false;
			foreach (GameObject go in GameObject.all.ToList())
				Host.AwakenTree(go);
		}
	}
}
