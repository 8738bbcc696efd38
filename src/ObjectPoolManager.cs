/*
 * Pools GameObject copies per prefab under this object. The list runs from least to most recently
 * touched, because getting or releasing an object moves it to the end. Getting reuses an inactive
 * copy of the same prefab or creates a new one, and releasing only deactivates. When the list is
 * at maxCapacity, each creation first evicts up to clearCount entries: the oldest inactive ones
 * first, then the oldest of any kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolManager : MonoBehaviour {
	private const string TAG = "ObjectPoolManager";
	public int maxCapacity = 100;
	public int clearCount = 20;

	[System.Serializable]
	public class PreloadPrefab {
		public GameObject prefab;
		public int count;
	}
	public PreloadPrefab[] preloadPrefabs;

	public class PoolHolder {
		public GameObject obj;
		public GameObject prefab;

		public PoolHolder(GameObject obj, GameObject prefab) {
			this.obj = obj;
			this.prefab = prefab;
		}
	}
	List<PoolHolder> poolList;

	void Awake() {
		// The fallbacks come first, so a non-positive capacity sizes the list with 10.
		if (this.maxCapacity <= 0) { this.maxCapacity = 10; }
		if (this.clearCount <= 0) { this.clearCount = 1; }
		poolList = new List<PoolHolder>(this.maxCapacity);

		foreach (PreloadPrefab preload in preloadPrefabs) {
			for (int i = 0; i < preload.count; i++) {
				PoolHolder holder = this.CreateGameObject(preload.prefab);
				// Preloaded copies start inactive, so GetGameObject can hand them out.
				holder.obj.SetActive(false);
			}
		}
	}

	public GameObject GetGameObject(GameObject prefab) {
		// Prefabs are matched by instance ID, and only inactive copies qualify.
		PoolHolder holder = poolList.Find(p => !p.obj.activeSelf && p.prefab.GetInstanceID() == prefab.GetInstanceID());
		if (holder == null) {
			holder = this.CreateGameObject(prefab);
			holder.obj.SetActive(true);
		} else {
			holder.obj.SetActive(true);
			// A reused object has already run Start, so Start is sent again to every script in its
			// hierarchy. A freshly created object gets Start from Unity itself.
			holder.obj.BroadcastMessage("Start", SendMessageOptions.DontRequireReceiver);
		}
		this.SetMostPriority(holder.obj);
		return holder.obj;
	}
	public void ReleaseGameObject(GameObject obj) {
		obj.SetActive(false);
		this.SetMostPriority(obj);
	}

	PoolHolder CreateGameObject(GameObject prefab) {
		if (poolList.Count >= this.maxCapacity) {
			this.ClearOlderGameObject();
		}
		var obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = this.transform;
		obj.name = prefab.GetInstanceID().ToString() + ":" + obj.GetInstanceID().ToString() + " " + obj.name;
		PoolHolder holder = new PoolHolder(obj, prefab);
		poolList.Add(holder);
		return holder;
	}
	void ClearOlderGameObject() {
		int noActiveCount = 0;
		List<PoolHolder> holders = this.poolList.FindAll(p => !p.obj.activeSelf);
		// Take clearCount 20: with 30 inactive entries, only the first and oldest 20 are
		// destroyed; with 5, all 5 go and 15 more come off the front of the list below.
		if (clearCount < holders.Count) { holders.RemoveRange(clearCount, holders.Count - clearCount); }
		noActiveCount = holders.Count;
		for (int i = 0; i < holders.Count; i++) {
			DestroyGameObject(holders[i].obj);
		}
		if (noActiveCount < clearCount) {
			Debug.LogWarning(TAG + ": Clear Active Object. count: " + (clearCount - noActiveCount));
			// Not enough inactive objects, so active ones are evicted from the front of the list,
			// as many as there are.
			for (int i = 0; i < (clearCount - noActiveCount) && poolList.Count > 0; i++) {
				DestroyGameObject(poolList[0].obj);
			}
		}
	}
	bool DestroyGameObject(GameObject obj) {
		PoolHolder holder = this.poolList.Find(p => p.obj == obj);
		if (holder == null) { return false; }
		this.poolList.Remove(holder);
		holder.obj.SetActive(false);
		// The object leaves the list and is hidden at once, but it is destroyed a tenth of a
		// second later.
		Destroy(holder.obj, 0.1f);
		return true;
	}
	bool SetMostPriority(GameObject obj) {
		PoolHolder holder = this.poolList.Find(p => p.obj == obj);
		if (holder == null) { return false; }
		this.poolList.Remove(holder);
		this.poolList.Add(holder);
		return true;
	}
}
