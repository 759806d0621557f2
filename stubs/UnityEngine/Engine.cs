// Stand-in for the Unity engine (UnityEngine): the frame loop, lifecycle messages, coroutines and Time. Plain replacement, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	// The host's handle on the engine (not Unity API): runs frames of 0.02 s.
	public static class Engine {
		public const float FrameTime = 0.02f;
		public static int FrameCount { get; private set; }

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<Component> scripts = new List<Component> ();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)> ();
		internal static List<GameObject> building;
		static double fixedTime;

		public static void Frame () {
			FrameCount++;
			Time.frameDelta = FrameTime * Time.timeScale;
			Time.now += Time.frameDelta;
			scripts.RemoveAll (c => c.destroyed);
			bool started = true;
			while (started) {
				started = false;
				foreach (Component c in scripts.ToArray ())
					if (!c.started && c.live && !c.destroyed) {
						c.started = started = true;
						Call (c, "Start", null);
					}
			}
			fixedTime += Time.frameDelta;
			while (fixedTime >= FrameTime - 1e-6) {
				fixedTime -= FrameTime;
				Time.inFixed = true;
				Each ("FixedUpdate");
				Physics.Step ();
				Time.inFixed = false;
			}
			Each ("Update");
			RunCoroutines (false);
			Each ("LateUpdate");
			RunCoroutines (true);
			RunDestroys ();
			SceneManager.RunLoads ();
			RunDestroys ();
		}

		public static void Run (float seconds) {
			for (int i = (int)Math.Round (seconds / FrameTime); i > 0; i--)
				Frame ();
		}

		public static void Reset () {
			foreach (GameObject go in objects.ToArray ())
				if (go.transform.parent == null)
					DestroyNow (go);
			objects.Clear ();
			scripts.Clear ();
			coroutines.Clear ();
			destroys.Clear ();
			building = null;
			FrameCount = 0;
			fixedTime = 0;
			Time.now = 0;
			Time.frameDelta = 0;
			Time.timeScale = 1f;
			SceneManager.Reset ();
			Physics.pairs.Clear ();
			PlayerPrefs.Reset ();
		}

		static void Each (string message) {
			foreach (Component c in scripts.ToArray ())
				if (c.started && c.live && !c.destroyed)
					Call (c, message, null);
		}

		static void RunCoroutines (bool endOfFrame) {
			foreach (Coroutine co in coroutines.ToArray ())
				if (!co.done && co.endOfFrame == endOfFrame && (endOfFrame || co.Ready))
					co.Step ();
			coroutines.RemoveAll (co => co.done);
		}

		static void RunDestroys () {
			foreach ((Object obj, double at) d in destroys.ToArray ())
				if (d.at <= Time.now + 1e-6) {
					destroys.Remove (d);
					DestroyNow (d.obj);
				}
		}

		// Builds a scene: objects made by build wake only after it returns, all Awakes before any Start.
		internal static void Build (Action build) {
			List<GameObject> made = building = new List<GameObject> ();
			try {
				build ();
			} finally {
				building = null;
			}
			foreach (GameObject go in made)
				go.pending = false;
			foreach (GameObject go in made)
				foreach (Component c in go.components.ToArray ())
					if (!go.destroyed && go.activeInHierarchy)
						Wake (c);
		}

		internal static void Wake (Component c) {
			if (!c.awoken) {
				c.awoken = true;
				Type t = c.GetType ();
				if (Methods (t, "Start").Length + Methods (t, "Update").Length + Methods (t, "FixedUpdate").Length + Methods (t, "LateUpdate").Length > 0)
					scripts.Add (c);
				Call (c, "Awake", null);
			}
			if (!c.destroyed && !c.live && c.Enabled && c.go.activeInHierarchy) {
				c.live = true;
				Call (c, "OnEnable", null);
			}
		}

		internal static void WakeTree (GameObject go) {
			if (go.pending || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray ())
				if (!c.destroyed && go.activeInHierarchy)
					Wake (c);
			foreach (Transform child in go.transform.children.ToArray ())
				WakeTree (child.gameObject);
		}

		// go has just become inactive in the hierarchy: OnDisable, and its coroutines end.
		internal static void SleepTree (GameObject go) {
			foreach (Component c in go.components.ToArray ()) {
				StopCoroutines (c);
				if (c.live) {
					c.live = false;
					Call (c, "OnDisable", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray ())
				if (child.gameObject.activeSelf)
					SleepTree (child.gameObject);
		}

		static void StopCoroutines (Component c) {
			foreach (Coroutine co in coroutines)
				if (co.owner == c)
					co.done = true;
		}

		internal static void DestroyNow (Object o) {
			if (o.destroyed)
				return;
			if (o is GameObject go) {
				if (go.activeInHierarchy)
					SleepTree (go);
				Kill (go);
				go.transform.Link (null);
			} else if (o is Component c && !(c is Transform)) {
				StopCoroutines (c);
				if (c.live) {
					c.live = false;
					Call (c, "OnDisable", null);
				}
				if (c.awoken)
					Call (c, "OnDestroy", null);
				c.destroyed = true;
				c.go.components.Remove (c);
			} else if (!(o is Component))
				o.destroyed = true;
		}

		static void Kill (GameObject go) {
			foreach (Component c in go.components.ToArray ()) {
				StopCoroutines (c);
				if (c.awoken)
					Call (c, "OnDestroy", null);
				c.destroyed = true;
			}
			foreach (Transform child in go.transform.children.ToArray ())
				Kill (child.gameObject);
			go.destroyed = true;
			objects.Remove (go);
		}

		static readonly Dictionary<(Type, string), (MethodInfo m, Type arg)[]> methodCache = new Dictionary<(Type, string), (MethodInfo, Type)[]> ();

		// Message methods by name, public or private, inherited too; with no parameter or one.
		static (MethodInfo m, Type arg)[] Methods (Type type, string name) {
			(MethodInfo, Type)[] found;
			if (methodCache.TryGetValue ((type, name), out found))
				return found;
			List<(MethodInfo, Type)> list = new List<(MethodInfo, Type)> ();
			for (Type k = type; k != typeof(Component); k = k.BaseType)
				foreach (MethodInfo m in k.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name) {
						ParameterInfo[] ps = m.GetParameters ();
						if (ps.Length < 2 && !m.IsAbstract)
							list.Add ((m, ps.Length == 1 ? ps[0].ParameterType : null));
					}
			return methodCache[(type, name)] = list.ToArray ();
		}

		// Calls the message method on c (an argument goes to a one-parameter method if there is one);
		// a method returning IEnumerator runs as a coroutine. Exceptions are reported and the game goes on, as in Unity.
		internal static void Call (Component c, string name, object arg) {
			(MethodInfo m, Type arg)[] all = Methods (c.GetType (), name);
			if (all.Length == 0)
				return;
			MethodInfo pick = null;
			bool withArg = false;
			foreach ((MethodInfo m, Type p) in all)
				if (arg != null ? p != null && p.IsInstanceOfType (arg) : p == null) {
					pick = m;
					withArg = p != null;
					break;
				}
			if (pick == null)
				foreach ((MethodInfo m, Type p) in all)
					if (arg != null ? p == null : !p.IsValueType) {
						pick = m;
						withArg = p != null;
						break;
					}
			if (pick == null)
				return;
			object result;
			try {
				result = pick.Invoke (c, withArg ? new[] { arg } : null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
				return;
			}
			if (result is IEnumerator routine && c is MonoBehaviour mb)
				mb.StartCoroutine (routine);
		}
	}

	public static class Time {
		internal static double now;
		internal static float frameDelta;
		internal static bool inFixed;

		public static float timeScale = 1f;
		/// <summary>
		/// Outside FixedUpdate, deltaTime is always 0.02 s times timeScale in this stub, unlike
		/// Unity, where it follows the real length of the last frame.
		/// </summary>
		public static float deltaTime { get { return inFixed ? Engine.FrameTime : frameDelta; } }
		/// <summary>
		/// This stub always gives a fixed 0.02 s, unlike Unity, which reports the real time elapsed
		/// since the last frame, unaffected by timeScale.
		/// </summary>
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class Coroutine {
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal bool done, endOfFrame;
		int frame;
		double until;
		Coroutine wait;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
			stack.Push (routine);
		}

		internal bool Ready { get { return Engine.FrameCount >= frame && Time.now + 1e-6 >= until && (wait == null || wait.done); } }

		// Runs the body to its next yield and notes what it waits for.
		internal void Step () {
			endOfFrame = false;
			wait = null;
			until = 0;
			frame = Engine.FrameCount + 1;
			while (!done) {
				IEnumerator top = stack.Peek ();
				bool more;
				try {
					more = top.MoveNext ();
				} catch (Exception e) {
					Console.Error.WriteLine (e);
					done = true;
					return;
				}
				if (!more) {
					stack.Pop ();
					done = stack.Count == 0;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
					stack.Push (nested);
				else {
					if (y is WaitForSeconds w)
						until = Time.now + w.seconds;
					else if (y is WaitForEndOfFrame)
						endOfFrame = true;
					else if (y is Coroutine co)
						wait = co;
					return;
				}
			}
		}
	}
}
