// Stand-in for the Unity engine (UnityEngine, Unity 4): the objects, components and services that src/
// calls, plain, with no rendering, no physics simulation and no collision detection. Host.cs steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public virtual string name { get; set; }
		internal bool destroyed;

		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

		/// <summary>
		/// Destruction takes effect at once here, while Unity delays it until after the current
		/// Update loop.
		/// </summary>
		public static void Destroy(Object o) {
			if (o is GameObject go) {
				foreach (Transform child in go.transform) Destroy(child.gameObject);
				foreach (Component c in go.components) c.destroyed = true;
				Host.scene.Remove(go);
			} else if (o is Component c) c.gameObject.components.Remove(c);
			o.destroyed = true;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Host.scene.Add(this);
		}

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		/// <summary>
		/// The new behaviour's Awake runs in the next Host.Frame here, while Unity calls Awake
		/// within AddComponent on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
		}

		public static GameObject Find(string name) { return Host.scene.FirstOrDefault(go => go.name == name && go.activeInHierarchy); }

		public void SendMessage(string methodName) { Host.Send(this, methodName, new object[0]); }
		public void SendMessage(string methodName, object value) { Host.Send(this, methodName, new[] { value }); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
	}

	public class Transform : Component, IEnumerable {
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;
		internal List<Transform> children = new List<Transform>();
		Transform mParent;

		public Transform parent {
			get { return mParent; }
			set {
				if (mParent != null) mParent.children.Remove(this);
				mParent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public int childCount { get { return children.Count; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Transform FindChild(string name) { return children.FirstOrDefault(t => t.name == name); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(string methodName) { Host.StartCoroutine(this, methodName); }
		public void StopCoroutine(string methodName) { Host.StopCoroutine(this, methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
	}

	public class Material : Object {
		public Material(string name) { this.name = name; }
	}

	public class Collision {
		public GameObject gameObject;
	}

	public enum WrapMode { Once, Loop, ClampForever }

	// Keeps the clip that plays; a queued clip waits in queued. Clips have no length here.
	public class Animation : Behaviour {
		public WrapMode wrapMode;
		public string queued;
		string playing;

		public void CrossFade(string clip) { playing = clip; queued = null; }
		public void CrossFadeQueued(string clip) { if (playing == null) playing = clip; else queued = clip; }
		public bool IsPlaying(string clip) { return playing == clip; }
	}

	public class AudioSource : Behaviour {
		public float volume = 1;
		public bool isPlaying;
		/// <summary>
		/// With no clip to play out, isPlaying stays true until Pause; in Unity it turns false when
		/// the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class GUIText : Behaviour { }

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Collider collider;
	}

	// Orthographic cameras looking along +z, unrotated: screen pixels map to the world around the position.
	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		public static Camera main {
			get {
				GameObject go = Host.scene.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy);
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Ray ScreenPointToRay(Vector3 p) {
			float unit = orthographicSize / (Screen.height / 2f);
			return new Ray(transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, 0), Vector3.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			float pixels = (Screen.height / 2f) / orthographicSize;
			Vector3 d = p - transform.position;
			return new Vector3(Screen.width / 2f + d.x * pixels, Screen.height / 2f + d.y * pixels, d.z);
		}
	}

	public static class Physics {
		// Colliders are boxes: their transform's position, and its scale as the size.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) {
			hit = new RaycastHit();
			foreach (GameObject go in Host.scene.ToList()) {
				Collider c = go.GetComponent<Collider>();
				if (!go.activeInHierarchy || c == null || !c.enabled || (layerMask & (1 << go.layer)) == 0) continue;
				float near = 0, far = distance;
				for (int i = 0; i < 3 && near <= far; i++) {
					float min = go.transform.position[i] - go.transform.localScale[i] / 2, max = min + go.transform.localScale[i];
					if (ray.direction[i] == 0) {
						if (ray.origin[i] < min || ray.origin[i] > max) near = far + 1;
						continue;
					}
					float t1 = (min - ray.origin[i]) / ray.direction[i], t2 = (max - ray.origin[i]) / ray.direction[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) {
					hit.collider = c;
					distance = near;
				}
			}
			return hit.collider != null;
		}
	}

	public static class Screen {
		public static int width = 800, height = 600;
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum RuntimePlatform { Android, OSXEditor, OSXWebPlayer, WindowsWebPlayer }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.Android;

		public static void LoadLevel(string name) { Host.levelRequested = Host.pending = name; }

		// The web page is not here: the call is logged.
		public static void ExternalCall(string functionName, params object[] args) {
			Debug.Log("ExternalCall " + functionName + "(" + string.Join(", ", args) + ")");
		}
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> ints = new Dictionary<string, int>();
		/// <summary>
		/// Values live only in memory here and Host.Reset clears them, while Unity's PlayerPrefs
		/// keep them on disk.
		/// </summary>
		public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public enum KeyCode { UpArrow, LeftControl, RightControl }

	public struct Touch {
		public Vector2 position;
	}

	// The host sets this state; pressed holds the keys pressed in this frame only.
	public static class Input {
		public static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		public static bool mouseHeld;
		public static Vector3 mousePosition, acceleration;
		public static List<Touch> touches = new List<Touch>();

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		/// <summary>
		/// Only button 0 can be held here, while Unity reports the other mouse buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Debug {
		/// <summary>
		/// Messages go into Host.log here, not to the Unity console.
		/// </summary>
		public static void Log(object message) { Host.log.Add("" + message); }
		public static void LogError(object message) { Host.log.Add("Error: " + message); }
	}

	public class ExecuteInEditMode : Attribute { }

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is ignored: unlike in Unity, AddComponent does not add the required component
		/// here.
		/// </summary>
		public RequireComponent(Type type) { }
	}
}
