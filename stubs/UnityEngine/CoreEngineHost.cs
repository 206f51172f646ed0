// Stand-in for the Unity player loop (Unity 4.x): EngineHost lets a host program run frames; messages, coroutines, Invoke, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static partial class EngineHost {
		// Fixed game-time step per frame; Time.deltaTime = FrameTime * Time.timeScale.
		public static float FrameTime = 1f / 60f;

		// Exceptions thrown by game code that the engine caught and logged (as Unity does), for tests to inspect.
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invocations = new List<Invocation>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		sealed class Invocation {
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		// Hook that another part of this class may implement (ServicesHost.cs: clears the services' caches on Reset).
		static partial void OnReset();

		// Hook run each frame after FixedUpdate (ServicesPhysics.cs: 2D contacts).
		static partial void OnFixedStep();

		// The scene's root objects (prefabs excluded), in creation order.
		public static IEnumerable<GameObject> Roots {
			get { return objects.Where(go => go.transform.parent is null && !go.prefabFlag).ToArray(); }
		}

		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }

		// Makes Input.GetMouseButtonDown(button) true during the next frame, with Input.mousePosition at position (screen pixels).
		public static void PressMouseButton(int button, Vector3 position) {
			Input.pendingButtons.Add(button);
			Input.mousePosition = position;
		}

		public static void SendApplicationPause(bool paused) {
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live) Call(mb, "OnApplicationPause", paused);
		}

		public static void Run(float seconds) {
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.001f);
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame() {
			Time.frameCount++;
			Time.time += Time.deltaTime;
			// Real time moves by the unscaled frame step, not by the wall clock as in Unity, so it
			// ignores timeScale and any actual delay between frames.
			Time.realtimeSinceStartup += FrameTime;
			Input.BeginFrame();

			while (true) {
				MonoBehaviour[] toStart = behaviours.Where(mb => mb.live && !mb.started).ToArray();
				if (toStart.Length == 0) break;
				foreach (MonoBehaviour mb in toStart) {
					if (!mb.live || mb.started) continue;
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
				}
			}
			MonoBehaviour[] running = behaviours.Where(mb => mb.started).ToArray();
			foreach (MonoBehaviour mb in running)
				if (mb.live) Call(mb, "Update");
			// FixedUpdate runs exactly once per frame, after every Update, and LateUpdate is never
			// called; Unity runs FixedUpdate zero or more times per frame at its fixed timestep,
			// before Update, and calls LateUpdate after Update.
			foreach (MonoBehaviour mb in running)
				if (mb.live) Call(mb, "FixedUpdate");
			OnFixedStep();

			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && Ready(c)) Step(c);

			foreach (Invocation inv in invocations.ToArray()) {
				if (inv.due > Time.time || !invocations.Contains(inv)) continue;
				invocations.Remove(inv);
				// A method that cannot be found is skipped silently, unlike Unity, which logs an
				// error that the Invoke couldn't be called.
				Call(inv.owner, inv.method);
			}

			while (destroyQueue.Count > 0) {
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		// Forgets every object without sending messages, and clears time, input, coroutines and queues.
		public static void Reset() {
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invocations.Clear();
			destroyQueue.Clear();
			Exceptions.Clear();
			FrameTime = 1f / 60f;
			Time.Reset();
			Input.Reset();
			OnReset();
		}

		internal static void Log(string message, LogType type, string stackTrace) {
			string prefix = type == LogType.Log ? "" : type + ": ";
			Console.WriteLine(prefix + message);
			Application.logCallback?.Invoke(message, stackTrace ?? "", type);
		}

		// Scene objects (not prefabs, not destroyed) in tree order from the roots.
		internal static IEnumerable<GameObject> SceneObjects() {
			var list = new List<GameObject>();
			foreach (GameObject root in Roots) AddTree(root, list);
			return list;
		}

		static void AddTree(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform child in go.transform.children) AddTree(child.gameObject, list);
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int argCount) {
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour mb, string name, params object[] args) {
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			return m == null ? null : Invoke(mb, m, args.Length == 0 ? null : args);
		}

		// Like Unity, an exception in a message is logged and the frame goes on.
		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args) {
			try {
				return m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		static bool InScene(GameObject go) { return !go.destroyed && !go.isPrefab && go.activeInHierarchy; }

		internal static void Sync(GameObject root) {
			var list = new List<MonoBehaviour>();
			CollectBehaviours(root, list);
			Sync(list);
		}

		static void CollectBehaviours(GameObject go, List<MonoBehaviour> list) {
			foreach (Component c in go.components)
				if (c is MonoBehaviour mb) list.Add(mb);
			foreach (Transform child in go.transform.children.ToArray()) CollectBehaviours(child.gameObject, list);
		}

		// Brings behaviours in line with their object's state: OnDisable for those that stopped running (coroutines end
		// when the object is deactivated), then every Awake due, then every OnEnable due.
		internal static void Sync(List<MonoBehaviour> list) {
			foreach (MonoBehaviour mb in list) {
				if (mb.live && !(mb.enabledFlag && !mb.destroyed && InScene(mb.gameObject))) {
					mb.live = false;
					Call(mb, "OnDisable");
				}
				if (!mb.destroyed && !InScene(mb.gameObject)) StopCoroutines(mb);
			}
			foreach (MonoBehaviour mb in list) {
				if (!mb.awoken && !mb.destroyed && InScene(mb.gameObject)) {
					mb.awoken = true;
					Call(mb, "Awake");
				}
			}
			foreach (MonoBehaviour mb in list) {
				if (!mb.live && mb.awoken && mb.enabledFlag && !mb.destroyed && InScene(mb.gameObject)) {
					mb.live = true;
					Call(mb, "OnEnable");
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine == null) return null;
			if (owner.destroyed || !InScene(owner.gameObject)) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine) {
			foreach (Coroutine c in coroutines.ToArray())
				if (c.owner == owner && ReferenceEquals(c.routine, routine)) End(c);
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine c in coroutines.ToArray())
				if (ReferenceEquals(c.owner, owner)) End(c);
		}

		static void End(Coroutine c) {
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c) {
			if (Time.frameCount <= c.waitFrame && !(c.waitFor is Coroutine)) return false;
			switch (c.waitFor) {
				case WaitForSeconds _: return Time.time >= c.waitUntil - 0.00001f;
				case Coroutine other: return other.done;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		// Runs the routine up to its next yield; a finished routine wakes the coroutines waiting for it.
		static void Step(Coroutine c) {
			while (true) {
				bool more;
				try {
					more = c.routine.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e);
					more = false;
				}
				if (c.done) return;
				if (!more) {
					End(c);
					foreach (Coroutine waiting in coroutines.ToArray())
						if (!waiting.done && ReferenceEquals(waiting.waitFor, c)) Step(waiting);
					return;
				}
				object y = c.routine.Current;
				if (y is Coroutine nested && nested.done) continue;
				c.waitFor = y;
				c.waitFrame = Time.frameCount;
				if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
				return;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay) {
			invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
		}

		// ---- Destroy ----

		internal static void QueueDestroy(Object o) {
			if (o is null || o.destroyed || destroyQueue.Contains(o)) return;
			destroyQueue.Add(o);
		}

		// OnDisable for running behaviours, OnDestroy for awoken ones, then the objects leave the tree and equal null.
		internal static void DestroyNow(Object o) {
			if (o is null || o.destroyed) return;
			destroyQueue.Remove(o);
			if (o is GameObject go) {
				var list = new List<MonoBehaviour>();
				CollectBehaviours(go, list);
				foreach (MonoBehaviour mb in list)
					if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
				foreach (MonoBehaviour mb in list)
					if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				go.transform.SetParentRaw(null);
				MarkDestroyed(go);
			} else if (o is Transform) {
				Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			} else if (o is Component c) {
				if (c is MonoBehaviour mb) {
					if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				Forget(c);
			} else {
				o.destroyed = true;
			}
		}

		static void MarkDestroyed(GameObject go) {
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.components) Forget(c);
			foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		static void Forget(Component c) {
			c.destroyed = true;
			if (!(c is MonoBehaviour mb)) return;
			mb.live = false;
			behaviours.Remove(mb);
			StopCoroutines(mb);
			invocations.RemoveAll(inv => ReferenceEquals(inv.owner, mb));
		}
	}
}
