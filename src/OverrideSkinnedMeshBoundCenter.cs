/*
 * On Awake, moves the local bounds center of this object's skinned mesh renderer to setCenter and
 * keeps the bounds' size. Without a renderer, it only logs a warning.
 */
using UnityEngine;

public class OverrideSkinnedMeshBoundCenter : MonoBehaviour {
	public Vector3 setCenter = Vector3.zero;

	void Awake() {
		SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
		if (smr == null) { Debug.LogWarning("Not found SkeneedMeshRenderer. name: " + gameObject.name); return; }
		Bounds bounds = smr.localBounds;
		bounds.center = setCenter;
		smr.localBounds = bounds;
	}
}
