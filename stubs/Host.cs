// Stand-in only, no Unity class: the part of the Unity player that holds the scene, steps its frames and
// loads the levels that the game asks for. The example and the tests drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Host {
		public static float step = 1 / 30f;
		public static List<string> log = new List<string>();
		public static string levelRequested;
		internal static string pending;
		internal static List<GameObject> scene = new List<GameObject>();
		static double time;
		static int frame;
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static List<Routine> routines = new List<Routine>();
		static HashSet<Behaviour> awoken = new HashSet<Behaviour>(), started = new HashSet<Behaviour>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		class Routine {
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public double wakeTime;
			public int wakeFrame;
			public bool done;
		}

		// Builds the named level when Application.LoadLevel asks for it, at the end of that frame.
		public static void Register(string level, Action build) { builders[level] = build; }

		public static void Reset() {
			Clear();
			log.Clear();
			builders.Clear();
			levelRequested = pending = null;
			time = frame = 0;
			Time.timeScale = 1;
			Time.deltaTime = 0;
			PlayerPrefs.ints.Clear();
			Input.held.Clear();
			Input.pressed.Clear();
			Input.touches.Clear();
			Input.mouseHeld = false;
			Input.mousePosition = Input.acceleration = Vector3.zero;
			Application.platform = RuntimePlatform.Android;
			AudioListener.volume = 1;
		}

		static void Clear() {
			foreach (GameObject go in scene.ToList()) Object.Destroy(go);
			routines.Clear();
			awoken.Clear();
			started.Clear();
		}

		// Awake and Start once for behaviours new to the scene, then FixedUpdate (not while time stands
		// still), Update, the coroutines that are due and LateUpdate; then the level asked for is loaded.
		public static void Frame() {
			frame++;
			Time.deltaTime = step * Time.timeScale;
			time += Time.deltaTime;
			Each("Awake");
			Each("Start");
			if (Time.timeScale > 0) Each("FixedUpdate");
			Each("Update");
			foreach (Routine r in routines.ToList()) {
				if (!r.owner) r.done = true;
				else if (!r.done && r.owner.gameObject.activeInHierarchy && frame >= r.wakeFrame && time >= r.wakeTime) Advance(r);
			}
			routines.RemoveAll(r => r.done);
			Each("LateUpdate");
			Input.pressed.Clear();
			if (pending != null && builders.TryGetValue(pending, out Action build)) {
				Clear();
				build();
			}
			pending = null;
		}

		public static void Run(float seconds) {
			for (int n = (int)Math.Round(seconds / step); n > 0; n--) Frame();
		}

		static void Each(string method) {
			foreach (Behaviour b in scene.ToList().SelectMany(go => go.components.OfType<Behaviour>()).ToList()) {
				if (!b || !b.gameObject.activeInHierarchy) continue;
				if (method == "Awake" ? awoken.Add(b) : b.enabled && (method != "Start" || started.Add(b))) Call(b, method, null);
			}
		}

		static MethodInfo Method(Type type, string name) {
			if (!methods.TryGetValue((type, name), out MethodInfo m)) {
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			return m;
		}

		static object Call(object target, string name, object[] args) {
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
		}

		// Every method of that name on the object's scripts, private ones too, as Unity's SendMessage.
		internal static void Send(GameObject go, string name, object[] args) {
			bool received = false;
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) {
				if (Method(b.GetType(), name) == null) continue;
				received = true;
				Call(b, name, args);
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// The coroutine runs at once up to its first yield.
		internal static void StartCoroutine(MonoBehaviour owner, string name) {
			Routine r = new Routine { owner = owner, name = name, body = (IEnumerator)Call(owner, name, null) };
			routines.Add(r);
			Advance(r);
		}

		internal static void StopCoroutine(MonoBehaviour owner, string name) {
			foreach (Routine r in routines) if (r.owner == owner && r.name == name) r.done = true;
		}

		static void Advance(Routine r) {
			if (!r.body.MoveNext()) {
				r.done = true;
				return;
			}
			r.wakeFrame = frame + 1;
			r.wakeTime = r.body.Current is WaitForSeconds w ? time + w.seconds : 0;
		}
	}
}
