/*
 * On Awake, spawns a copy of the prefab. Either the copy becomes a child of this object and keeps
 * the prefab's local transform, or it replaces this object: it joins this object's parent, the two
 * transforms are combined, and this object is destroyed.
 */
using UnityEngine;

public class InstantiatePrefab : MonoBehaviour {
	public GameObject prefab = null;
	public bool isReplace = false;
	public bool isSetPrefabName = true;

	void Awake() {
		if (prefab == null) { Debug.LogError("Invalid prefab."); return; }

		GameObject obj = (GameObject)Instantiate(prefab);
		Vector3 pos = obj.transform.localPosition;
		Vector3 scale = obj.transform.localScale;
		Quaternion rot = obj.transform.localRotation;

		if (isReplace) {
			obj.transform.parent = transform.parent.transform;
			// Offsets add and scales multiply per axis, so a prefab offset of (0, 1, 0) at local
			// position (2, 0, 0) lands at (2, 1, 0).
			obj.transform.localPosition = pos + transform.localPosition;
			obj.transform.localScale = new Vector3(
				scale.x * transform.localScale.x,
				scale.y * transform.localScale.y,
				scale.z * transform.localScale.z);
			obj.transform.localRotation = rot * transform.localRotation;
			Destroy(gameObject);
		} else {
			obj.transform.parent = transform;
			obj.transform.localPosition = pos;
			obj.transform.localScale = scale;
			obj.transform.localRotation = rot;
		}

		if (isSetPrefabName) {
			obj.name = prefab.name;
		}
	}
}
