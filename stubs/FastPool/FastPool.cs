// Stand-in for FastPool: pools of GameObject copies by id, each made from its prefab and reused after FastDestroy.
using System.Collections.Generic;
using UnityEngine;

public static class FastPoolManager
{
	static readonly Dictionary<int, FastPool> pools = new Dictionary<int, FastPool>();

	public static FastPool GetPool(int id, GameObject go = null, bool dynamic = true)
	{
		if (!pools.TryGetValue(id, out FastPool pool) && go != null) pools[id] = pool = new FastPool(go);
		return pool;
	}
}

public class FastPool
{
	readonly GameObject prefab;
	readonly List<GameObject> free = new List<GameObject>();

	internal FastPool(GameObject prefab) { this.prefab = prefab; Engine.Prefab(prefab); }

	public GameObject FastInstantiate(Transform parent = null)
	{
		free.RemoveAll(g => g == null);
		if (free.Count == 0)
		{
			GameObject copy = Object.Instantiate(prefab);
			if (parent != null) copy.transform.SetParent(parent);
			return copy;
		}
		GameObject go = free[free.Count - 1];
		free.RemoveAt(free.Count - 1);
		if (parent != null) go.transform.SetParent(parent);
		go.SetActive(true);
		return go;
	}

	public T FastInstantiate<T>() where T : Component => FastInstantiate().GetComponent<T>();

	public void FastDestroy(GameObject go)
	{
		go.SetActive(false);
		if (!free.Contains(go)) free.Add(go);
	}
}
