/*
 * Copies the chosen parts of a target's transform onto this object each LateUpdate. The target is
 * either the assigned object or the one Start finds by name. Position and rotation are world
 * values, and scale is local.
 */
using UnityEngine;

public class FollowGameObject : MonoBehaviour {
	public GameObject targetGameObject;
	public string targetGameObjectName;
	public bool followPosition = true;
	public bool followRotation = true;
	public bool followScale = true;

	void Start() {
		if (targetGameObject == null && targetGameObjectName != null) {
			targetGameObject = GameObject.Find(targetGameObjectName);
		}
		DebugUtils.Assert(targetGameObject != null);
	}
	void LateUpdate() {
		if (followPosition) {
			transform.position = targetGameObject.transform.position;
		}
		if (followRotation) {
			transform.rotation = targetGameObject.transform.rotation;
		}
		if (followScale) {
			transform.localScale = targetGameObject.transform.localScale;
		}
	}
}
