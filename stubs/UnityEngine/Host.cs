// The host's part of the engine stand-in (no Unity API): it builds scenes, runs frames and sends the
// application messages that the engine would. Tests and the example drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Host {
		internal class Invocation { public MonoBehaviour owner; public string methodName; public float due; }
		class PendingDestroy { public Object target; public float due; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
		static int building;
		static bool inFrame;
		static string pendingLevel;

		/// <summary>Lets the other stand-ins clear their static state when the host resets the world.</summary>
		internal static event Action Resetting;

		// ---------------------------------------------------------------- the host's calls

		/// <summary>An empty world: every object, persistent ones too, destroyed; time, settings and logs reset.</summary>
		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) { DestroyNow(go); }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); scenes.Clear();
			building = 0; inFrame = false; pendingLevel = null;
			Time.Reset(); Application.Reset(); Screen.Reset(); Debug.Reset(); Resources.Reset(); Physics.Reset(); Input.Reset();
			Resetting?.Invoke();
		}

		/// <summary>Runs the builder as a scene file loads: objects and fields are set first, then the active
		/// ones wake (Awake, OnEnable) in the order they were made.</summary>
		public static void Build(Action builder) {
			building++;
			try { builder(); } finally { building--; }
			if (building == 0) { foreach (GameObject go in Roots()) { Refresh(go); } }
		}
		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Takes an object (and its children) out of the scene: a prefab is not found, woken or
		/// updated, and it stays across loads.</summary>
		public static GameObject MakePrefab(GameObject go) {
			foreach (GameObject g in Hierarchy(go)) { g.prefab = true; }
			return go;
		}

		/// <summary>Sends a message such as OnApplicationFocus, OnApplicationPause or OnApplicationQuit to
		/// every script on the active objects.</summary>
		public static void SendToAll(string message, object value = null) {
			foreach (MonoBehaviour mb in Live().ToArray()) { Message(mb, message, value); }
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) { Frame(); } }
		public static void RunSeconds(float seconds) {
			float end = Time.time + seconds - 1e-4f;
			while (Time.time < end) { Frame(); }
		}
		/// <summary>Runs frames until the condition holds; false if it did not within the game time given.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 60f) {
			float end = Time.time + maxSeconds;
			while (!condition()) {
				if (Time.time >= end) { return false; }
				Frame();
			}
			return true;
		}

		/// <summary>One frame: Start, physics, Update, Invoke, coroutines, LateUpdate, visibility, OnGUI,
		/// then the destroys and scene load that were asked for.</summary>
		public static void Frame() {
			DestroyDue();
			inFrame = true;
			try {
				Time.BeginFrame();
				foreach (MonoBehaviour mb in Live().Where(m => !m.started).ToArray()) {
					if (!mb.live || mb.started) { continue; }
					mb.started = true;
					Message(mb, "Start", null, true);
				}
				Physics.Step();
				foreach (MonoBehaviour mb in Live().Where(m => m.started).ToArray()) { if (mb.live) { Message(mb, "Update", null, true); } }
				foreach (Invocation inv in invokes.Where(i => i.due <= Time.time + 1e-5f).ToArray()) {
					if (!invokes.Remove(inv) || !Object.Alive(inv.owner)) { continue; }
					Message(inv.owner, inv.methodName, null, true);
				}
				StepCoroutines();
				foreach (MonoBehaviour mb in Live().Where(m => m.started).ToArray()) { if (mb.live) { Message(mb, "LateUpdate", null, true); } }
				Renderer.UpdateVisibility();
				GUI.BeginFrame();
				foreach (MonoBehaviour mb in Live().Where(m => m.started).ToArray()) { if (mb.live) { Message(mb, "OnGUI", null, true); } }
				DestroyDue();
				Input.EndFrame();
			} finally { inFrame = false; }
			if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; LoadLevelNow(level); }
		}

		// ---------------------------------------------------------------- registry and life cycle

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.prefab && !g.destroyed); }
		static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null).ToArray(); }
		static IEnumerable<GameObject> Hierarchy(GameObject go) {
			yield return go;
			foreach (Transform child in go.transform) { foreach (GameObject g in Hierarchy(child.gameObject)) { yield return g; } }
		}
		static IEnumerable<MonoBehaviour> Live() {
			return SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(m => m.live && !m.destroyed);
		}

		/// <summary>Brings the object and its children in line with their active and enabled state: Awake once
		/// when first active, OnEnable/OnDisable on changes, coroutines stopped when inactive. During a Build it
		/// waits for the Build's end.</summary>
		internal static void Refresh(GameObject root) {
			if (root == null || root.destroyed || building > 0) { return; }
			foreach (GameObject go in Hierarchy(root).ToArray()) {
				bool active = go.activeInHierarchy && !go.prefab;
				foreach (Component c in go.components.ToArray()) {
					if (c.destroyed) { continue; }
					if (active && !c.awoken) {
						c.awoken = true;
						if (c is MonoBehaviour m) { Message(m, "Awake", null, true); }
					}
					if (!(c is Behaviour b)) { continue; }
					bool live = active && b.enabled && !go.destroyed && !b.destroyed;
					if (live && !b.live) { b.live = true; if (b is MonoBehaviour m) { Message(m, "OnEnable", null, true); } }
					else if (!live && b.live) { b.live = false; if (b is MonoBehaviour m) { Message(m, "OnDisable", null, true); } }
					if (!go.activeInHierarchy && b is MonoBehaviour owner) { StopCoroutines(co => co.owner == owner); }
				}
			}
		}

		// ---------------------------------------------------------------- messages

		internal static MethodInfo FindMethod(Type type, string name, bool withArgument) {
			var key = (type, name, withArgument);
			if (methodCache.TryGetValue(key, out MethodInfo found)) { return found; }
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				MethodInfo[] candidates = t.GetMethods(flags).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
				found = candidates.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? candidates.FirstOrDefault();
			}
			return methodCache[key] = found;
		}
		internal static object Call(MonoBehaviour target, MethodInfo method, object value) {
			if (method == null) { throw new MissingMethodException(target.GetType().Name, "(method)"); }
			try {
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value });
			} catch (TargetInvocationException e) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}
		/// <summary>Calls the named method on one script; an IEnumerator result runs as a coroutine. Inside the
		/// engine's own loop (catch) an exception is logged as Unity logs it; otherwise it reaches the caller.</summary>
		internal static bool Message(MonoBehaviour target, string name, object value, bool catchErrors = false) {
			MethodInfo method = FindMethod(target.GetType(), name, value != null);
			if (method == null) { return false; }
			try {
				if (Call(target, method, value) is IEnumerator routine) { StartCoroutine(target, routine, null); }
			} catch (Exception e) when (catchErrors) {
				Debug.LogException(e);
			}
			return true;
		}

		/// <summary>An engine message (physics, visibility) to every script on an active object.</summary>
		internal static void Notify(GameObject go, string message, object value) {
			if (!go.activeInHierarchy) { return; }
			foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) { Message(mb, message, value, true); }
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(Func<Coroutine, bool> match) {
			foreach (Coroutine co in coroutines.Where(match).ToArray()) { co.stopped = true; coroutines.Remove(co); }
		}
		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		static void Step(Coroutine co) {
			while (true) {
				if (!co.routine.MoveNext()) { co.finished = true; coroutines.Remove(co); return; }
				if (co.stopped) { return; }
				co.waitFor = co.routine.Current;
				co.readyFrame = Time.frameCount + 1;
				co.readyTime = co.waitFor is WaitForSeconds w ? Time.time + w.seconds : 0f;
				if (!(co.waitFor is Coroutine child && child.finished)) { return; }
			}
		}
		static bool Ready(Coroutine co) {
			switch (co.waitFor) {
			case Coroutine child: return child.finished;
			case WWW www: return www.isDone;
			default: return Time.frameCount >= co.readyFrame && Time.time + 1e-5f >= co.readyTime;
			}
		}
		static void StepCoroutines() {
			bool progressed = true;
			while (progressed) {
				progressed = false;
				foreach (Coroutine co in coroutines.ToArray()) {
					if (co.stopped || co.finished || !Ready(co)) { continue; }
					progressed = true;
					try { Step(co); } catch (Exception e) { coroutines.Remove(co); co.stopped = true; Debug.LogException(e); }
				}
			}
		}

		// ---------------------------------------------------------------- destroy

		internal static void QueueDestroy(Object obj, float delay) {
			if (Object.Alive(obj)) { destroyQueue.Add(new PendingDestroy { target = obj, due = Time.time + delay }); }
		}
		/// <summary>At the end of a frame, and before the next one for what was asked between frames (a scene
		/// load's Awake, say), so such objects never Start.</summary>
		static void DestroyDue() {
			foreach (PendingDestroy d in destroyQueue.Where(d => d.due <= Time.time + 1e-5f).ToArray()) {
				destroyQueue.Remove(d);
				DestroyNow(d.target);
			}
		}
		static void DestroyNow(Object obj) {
			if (!Object.Alive(obj)) { return; }
			if (obj is GameObject go) {
				foreach (GameObject g in Hierarchy(go).Reverse().ToArray()) {
					foreach (Component c in g.components.ToArray()) { DestroyComponent(c); }
					g.destroyed = true;
				}
				go.transform.parentTransform?.children.Remove(go.transform);
				foreach (GameObject g in Hierarchy(go).ToArray()) { objects.Remove(g); }
			} else if (obj is Component c) {
				if (c is Transform) { DestroyNow(c.gameObject); } else { DestroyComponent(c); c.go.components.Remove(c); }
			} else {
				obj.destroyed = true;
			}
		}
		static void DestroyComponent(Component c) {
			if (c.destroyed) { return; }
			if (c is Behaviour b && b.live) { b.live = false; if (b is MonoBehaviour m) { Message(m, "OnDisable", null, true); } }
			if (c is MonoBehaviour mb) {
				if (c.awoken) { Message(mb, "OnDestroy", null, true); }
				StopCoroutines(co => co.owner == mb);
				invokes.RemoveAll(i => i.owner == mb);
			}
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- scenes

		internal static void LoadLevel(string name) {
			if (inFrame) { pendingLevel = name; } else { LoadLevelNow(name); }
		}
		static void LoadLevelNow(string name) {
			if (!scenes.TryGetValue(name, out Action builder)) {
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in Roots().Where(g => !g.persistent)) { DestroyNow(go); }
			destroyQueue.RemoveAll(d => !Object.Alive(d.target));
			Application.loadedLevelName = name;
			Build(builder);
		}

		// ---------------------------------------------------------------- Instantiate

		/// <summary>Copies a whole hierarchy with its components; references to objects inside the copied
		/// hierarchy point at the copies, others stay as they are.</summary>
		internal static Object Clone(Object original) {
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				var copy = (Object)original.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.id = Object.NewId();
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneObjects(source, null, map);
			foreach (var pair in map.ToArray()) {
				if (pair.Key is Component from && !(from is Transform)) { CopyFields(from, pair.Value, map); }
			}
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			root.name = source.name + "(Clone)";
			Refresh(root);
			return (Object)map[original];
		}
		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map) {
			var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.SetActiveInternal(source.activeSelf);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (parent != null) { copy.transform.parentTransform = parent; parent.children.Add(copy.transform); }
			foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed)) { map[c] = copy.AddInternal(c.GetType()); }
			foreach (Transform child in source.transform) { CloneObjects(child.gameObject, copy.transform, map); }
			return copy;
		}
		static void CopyFields(object from, object to, Dictionary<object, object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Serialized(f)) { continue; }
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}
		static bool Serialized(FieldInfo f) {
			if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) { return false; }
			return f.IsPublic || f.IsDefined(typeof(SerializeField));
		}
		static object CopyValue(object value, Dictionary<object, object> map) {
			switch (value) {
			case null: return null;
			case string _: return value;
			case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
			case Array a:
				Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { arr.SetValue(CopyValue(a.GetValue(i), map), i); }
				return arr;
			case IList list when value.GetType().IsGenericType:
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) { copy.Add(CopyValue(item, map)); }
				return copy;
			}
			Type type = value.GetType();
			if (type.IsValueType || !type.IsSerializable) { return value; }
			object clone = Activator.CreateInstance(type, true);
			CopyFields(value, clone, map);
			return clone;
		}
	}
}
