// Stand-in for UnityEngine's object model (Object, Component, Behaviour, MonoBehaviour, ScriptableObject):
// not the engine, only what the game's scripts call, run by the host in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		static int nextId;
		[NonSerialized] internal int id = NewId();
		internal static int NewId() { return ++nextId; }
		[NonSerialized] internal bool destroyed;
		[SerializeField] string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b) {
			if (!Alive(a) || !Alive(b)) { return !Alive(a) && !Alive(b); }
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && !Alive(this); }
		public override int GetHashCode() { return id; }

		/// <summary>
		/// A null original fails inside Host.Clone with a NullReferenceException, whereas Unity
		/// throws an ArgumentException.
		/// </summary>
		public static Object Instantiate(Object original) { return Host.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original); }
		public static void Destroy(Object obj) { Host.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { Host.QueueDestroy(obj, t); }
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) { go.transform.root.gameObject.persistent = true; }
		}
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in Host.SceneObjects().Where(g => g.activeInHierarchy)) {
				if (type.IsInstanceOfType(go)) { found.Add(go); }
				found.AddRange(go.components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
	}

	public class Component : Object {
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public Camera camera { get { return go.camera; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			go.SendMessage(methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			go.BroadcastMessage(methodName, parameter, options);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, null, options); }
	}

	public class Behaviour : Component {
		[SerializeField] bool isEnabled = true;
		[NonSerialized] internal bool live;

		/// <summary>Turning a component off sends OnDisable, on again OnEnable (while its object is active).</summary>
		public bool enabled {
			get { return isEnabled; }
			set { if (isEnabled != value) { isEnabled = value; Host.Refresh(go); } }
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null) {
			var routine = (IEnumerator)Host.Call(this, Host.FindMethod(GetType(), methodName, value != null), value);
			return Host.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutines(c => c.owner == this && c.routine == routine); }
		public void StopCoroutine(string methodName) { Host.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
		public void Invoke(string methodName, float time) { Host.invokes.Add(new Host.Invocation { owner = this, methodName = methodName, due = Time.time + time }); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Host.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName); }
	}

	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// Unlike Unity, which sends Awake and OnEnable to a newly created ScriptableObject, this
		/// stub only constructs it and sends no messages.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			return so;
		}
	}

	/// <summary>A yielded WaitForSeconds resumes the coroutine once that much game time has passed.</summary>
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool finished, stopped;
		internal object waitFor;
		internal int readyFrame;
		internal float readyTime;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public abstract class PropertyAttribute : Attribute { }
}
