/*
 * Does the same child-or-replace placement as InstantiatePrefab, but it loads the prefab by path
 * from a Resources folder. The copy keeps Unity's default clone name.
 */
using UnityEngine;

public class InstantiateResourcesPrefab : MonoBehaviour {
	public string prefabPath = null;
	public bool isReplace = false;

	void Awake() {
		if (prefabPath == null) { Debug.LogError("Invalid prefab path."); return; }

		// Returns null when the resource is missing; the error is logged there and nothing is placed.
		GameObject obj = InstantiateResources(prefabPath);
		if (obj == null) { return; }
		Vector3 pos = obj.transform.localPosition;
		Vector3 scale = obj.transform.localScale;
		Quaternion rot = obj.transform.localRotation;

		// In replace mode, position offsets add, scales multiply per axis, and the rotation is the
		// prefab's rotation times this object's rotation; then this object is destroyed.
		if (isReplace) {
			obj.transform.parent = transform.parent.transform;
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
	}

	/// <summary>
	/// Loads the asset as a GameObject and clones it, without parenting it or placing it.
	/// </summary>
	public static GameObject InstantiateResources(string path) {
		GameObject prefab = (GameObject)Resources.Load(path, typeof(GameObject));
		if (prefab == null) { Debug.LogError("Instantiate prefab error."); return null; }
		return (GameObject)Instantiate(prefab);
	}
}
