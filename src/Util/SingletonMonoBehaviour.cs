/*
 * Gives each subclass T a static Instance, found lazily as the first T in the scene; if none
 * exists, an error is logged. In Awake, any component that is not that instance destroys itself,
 * but not its GameObject.
 */
using UnityEngine;

namespace Util {
	public class SingletonMonoBehaviour <T> : MonoBehaviour where T: SingletonMonoBehaviour<T> {
		static private T instance;
		
		static public T Instance {
			get {
				if (instance == null) {
					instance = (T)FindObjectOfType(typeof(T));
					if (instance == null) {
						Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
					}
				}
				return instance;
			}
		}
		
		protected void Awake() {
			this.CheckInstance();
		}
		protected bool CheckInstance() {
			if (this == Instance) {
				instance = (T)this;
				return true;
			}
			if (Instance == this) { return true; }
			Destroy(this);
			return false;
		}
	}
}
