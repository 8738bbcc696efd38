/*
 * Checks three prefab helpers on prefabs that Host.MakePrefab makes from an object at local
 * position (1, 2, 3) and scale 2, carrying a Probe that counts Start calls. InstantiatePrefab is
 * tested both as a child maker that keeps the prefab's name and as a replacement. The replacement
 * takes the spot's parent and transform, and the spot is gone one frame later.
 * InstantiateResourcesPrefab loads by Resources path and logs an error for a missing path.
 * ObjectPoolManager is tested for inactive preloads, reuse with a fresh Start, and eviction when
 * over capacity.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>InstantiatePrefab, InstantiateResourcesPrefab, ObjectPoolManager.</summary>
public class PrefabTests : World {
	/// <summary>Counts the Start calls that reach a pooled copy.</summary>
	class Probe : MonoBehaviour {
		public int starts;
		void Start() { starts++; }
	}

	static GameObject Prefab(string name) {
		var prefab = new GameObject(name);
		prefab.transform.localPosition = new Vector3(1, 2, 3);
		prefab.transform.localScale = new Vector3(2, 2, 2);
		prefab.AddComponent<Probe>();
		return Host.MakePrefab(prefab);
	}

	[Fact]
	public void CopiesAreMadeAsChildrenOrReplacements() {
		InstantiatePrefab child = null, replace = null;
		Host.Build(() => {
			GameObject prefab = Prefab("Item");
			var parent = new GameObject("Parent");
			child = new GameObject("Holder").AddComponent<InstantiatePrefab>();
			child.prefab = prefab;
			replace = new GameObject("Spot").AddComponent<InstantiatePrefab>();
			replace.transform.parent = parent.transform;
			replace.transform.localPosition = new Vector3(10, 0, 0);
			replace.transform.localScale = new Vector3(3, 1, 1);
			replace.prefab = prefab;
			replace.isReplace = true;
			replace.isSetPrefabName = false;
		});
		Transform copy = child.transform.GetChild(0);
		Assert.Equal("Item", copy.name);
		Assert.Equal(new Vector3(1, 2, 3), copy.localPosition);
		Transform parentOfReplace = replace.transform.parent;
		// The spot is destroyed after a frame, so its parent is captured before that.
		Host.Frame();
		Assert.False(replace.gameObject);
		Transform replaced = parentOfReplace.GetChild(0);
		Assert.Equal("Item(Clone)", replaced.name);
		// Positions add and scales multiply: the spot's x of 10 plus the prefab's 1 gives 11, and
		// the spot's x scale of 3 times 2 gives 6.
		Assert.Equal(new Vector3(11, 2, 3), replaced.localPosition);
		Assert.Equal(new Vector3(6, 2, 2), replaced.localScale);
	}

	[Fact]
	public void ResourcesPrefabLoadsByPathAndLogsAMissingOne() {
		Host.Build(() => Resources.Add("Prefabs/Item", Prefab("Item")));
		InstantiateResourcesPrefab holder = Make<InstantiateResourcesPrefab>("Holder", h => h.prefabPath = "Prefabs/Item");
		Assert.Equal("Item(Clone)", holder.transform.GetChild(0).name);
		Make<InstantiateResourcesPrefab>("Missing", h => h.prefabPath = "Prefabs/None");
		// A path with nothing registered under it logs exactly this error.
		Assert.Contains(Debug.logged, l => l.Key == LogType.Error && l.Value == "Instantiate prefab error.");
	}

	[Fact]
	public void PoolReusesInactiveCopiesResendsStartAndEvictsTheOldest() {
		GameObject a = null, b = null;
		ObjectPoolManager pool = Make<ObjectPoolManager>("Pool", p => {
			a = Prefab("A");
			b = Prefab("B");
			p.maxCapacity = 2;
			p.clearCount = 1;
			// A capacity of two, with one copy of A preloaded and one object evicted per clear.
			p.preloadPrefabs = new[] { new ObjectPoolManager.PreloadPrefab { prefab = a, count = 1 } };
		});
		GameObject preloaded = pool.transform.GetChild(0).gameObject;
		// Preloaded copies are the pool's children and stay inactive until handed out.
		Assert.False(preloaded.activeSelf);
		GameObject first = pool.GetGameObject(a);
		Assert.Same(preloaded, first);
		Host.Frame();
		int starts = first.GetComponent<Probe>().starts;
		pool.ReleaseGameObject(first);
		// Releasing a copy and asking again returns the same object, and its Start runs once more.
		Assert.Same(first, pool.GetGameObject(a));
		Assert.Equal(starts + 1, first.GetComponent<Probe>().starts);
		GameObject second = pool.GetGameObject(b);
		pool.ReleaseGameObject(second);
		// First is in use, so a new A copy is made, and the pool now holds three objects against a
		// capacity of two.
		GameObject third = pool.GetGameObject(a);
		Assert.NotSame(first, third);
		Host.RunSeconds(0.2f);
		// The eviction happens within 0.2 s and takes the released B copy before any copy in use.
		Assert.False(second);
		Assert.True(first);
		pool.GetGameObject(b);
		Host.RunSeconds(0.2f);
		// With every copy in use, the oldest one, first, is evicted with a warning.
		Assert.False(first);
		Assert.Contains(Debug.logged, l => l.Key == LogType.Warning && l.Value.Contains("Clear Active Object"));
		Assert.Equal(2, pool.transform.childCount);
		// A negative capacity falls back to 10, and the pool still wakes and preloads.
		ObjectPoolManager fallback = Make<ObjectPoolManager>("Fallback", p => {
			p.maxCapacity = -1;
			p.preloadPrefabs = new[] { new ObjectPoolManager.PreloadPrefab { prefab = a, count = 1 } };
		});
		Assert.Equal((10, 1), (fallback.maxCapacity, fallback.transform.childCount));
		// With all 10 in use, the 11th evicts them all, though clearCount (20) asks for more.
		for (int i = 0; i < 11; i++) { fallback.GetGameObject(a); }
		Host.RunSeconds(0.2f);
		Assert.Equal(1, fallback.transform.childCount);
	}
}
