// Stand-in for UnityEngine.GameObject: components, activation, messages, lookup by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool prefab, persistent;
		bool active = true;

		public int layer;
		/// <summary>
		/// Any string is taken as a tag in this stub, unlike Unity, which throws when a tag not
		/// defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) {
			this.name = name;
			AddInternal(typeof(Transform));
			Host.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) { AddComponent(t); }
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>Activating wakes the components that never woke and sends OnEnable; deactivating sends OnDisable
		/// and stops the coroutines below.</summary>
		public void SetActive(bool value) {
			if (active == value) { return; }
			active = value;
			Host.Refresh(this);
		}

		internal void SetActiveInternal(bool value) { active = value; }
		internal Component AddInternal(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}
		public Component AddComponent(Type type) {
			Component c = AddInternal(type);
			Host.Refresh(this);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var found = new List<T>();
			Collect(this, found, includeInactive);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> found, bool includeInactive) {
			if (!includeInactive && !go.activeInHierarchy) { return; }
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform) { Collect(child.gameObject, found, includeInactive); }
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		/// <summary>Calls the named method, private ones too, on every script of this object; an IEnumerator
		/// result runs as a coroutine.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			if (activeInHierarchy) {
				foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) { received |= Host.Message(mb, methodName, value); }
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		/// <summary>
		/// The options argument is ignored in this stub, so a broadcast that no script receives
		/// logs nothing, unlike Unity, which logs an error under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) { Host.Message(mb, methodName, parameter); }
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		/// <summary>The first active object in the scene with that name, or null.</summary>
		public static GameObject Find(string name) {
			return Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}
}
