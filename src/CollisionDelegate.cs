/*
 * Relays Unity's collision and trigger messages on this object to six public delegate fields. Each
 * call passes this object's collider first and the other party second. Every field starts as a
 * shared no-op, so a message with no handler attached does nothing.
 */
using UnityEngine;

public class CollisionDelegate : MonoBehaviour {
	public delegate void DelegateOnCollisionEnter(Collider self, Collision collision);
	public delegate void DelegateOnCollisionExit(Collider self, Collision collision);
	public delegate void DelegateOnCollisionStay(Collider self, Collision collision);
	public delegate void DelegateOnTriggerEnter(Collider self, Collider other);
	public delegate void DelegateOnTriggerExit(Collider self, Collider other);
	public delegate void DelegateOnTriggerStay(Collider self, Collider other);

	/// <summary>
	/// These shared do-nothing handlers make every field non-null from the start, so the message
	/// methods below invoke them without a null check.
	/// </summary>
	static DelegateOnCollisionEnter emptyOnCollisionEnter = (a, b) => {
	};
	static DelegateOnCollisionStay emptyOnCollisionStay = (a, b) => {
	};
	static DelegateOnCollisionExit emptyOnCollisionExit = (a, b) => {
	};
	static DelegateOnTriggerEnter emptyOnTriggerEnter = (a, b) => {
	};
	static DelegateOnTriggerStay emptyOnTriggerStay = (a, b) => {
	};
	static DelegateOnTriggerExit emptyOnTriggerExit = (a, b) => {
	};

	/// <summary>
	/// Plain assignment replaces the no-op, while += chains a handler after it; either way the
	/// field stays callable.
	/// </summary>
	public DelegateOnCollisionEnter onCollisionEnter = emptyOnCollisionEnter;
	public DelegateOnCollisionStay onCollisionStay = emptyOnCollisionStay;
	public DelegateOnCollisionExit onCollisionExit = emptyOnCollisionExit;
	public DelegateOnTriggerEnter onTriggerEnter = emptyOnTriggerEnter;
	public DelegateOnTriggerStay onTriggerStay = emptyOnTriggerStay;
	public DelegateOnTriggerExit onTriggerExit = emptyOnTriggerExit;

	void OnCollisionEnter(Collision collision) {
		onCollisionEnter(collider, collision);
	}
	void OnCollisionStay(Collision collision) {
		onCollisionStay(collider, collision);
	}
	void OnCollisionExit(Collision collision) {
		onCollisionExit(collider, collision);
	}
	void OnTriggerEnter(Collider other) {
		onTriggerEnter(collider, other);
	}
	void OnTriggerStay(Collider other) {
		onTriggerStay(collider, other);
	}
	void OnTriggerExit(Collider other) {
		onTriggerExit(collider, other);
	}
}
