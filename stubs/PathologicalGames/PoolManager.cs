// Stand-in for the PoolManager library (PathologicalGames): pools of reusable instances made through Instantiate;
// Despawn sends OnDespawned, deactivates and keeps the instance; Spawn reuses one (or makes one) and sends OnSpawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
		static PoolManager() { Engine.Resetting += Pools.Clear; }
	}

	/// <summary>
	/// Unlike PoolManager's dictionary, this one has no indexer or TryGetValue, so pools are
	/// reached only through the references that Create returns.
	/// </summary>
	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> mPools = new Dictionary<string, SpawnPool>();

		// Makes a GameObject "<name>Pool" holding a new SpawnPool named poolName.
		public SpawnPool Create(string poolName)
		{
			var go = new GameObject(poolName + "Pool");
			var pool = go.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			Add(pool);
			return pool;
		}

		public void Add(SpawnPool pool)
		{
			foreach (var kv in mPools) if (kv.Value == pool && kv.Key != pool.poolName) { mPools.Remove(kv.Key); break; }
			// A pool whose name is already taken replaces the older one here, while PoolManager's
			// Add logs an error and keeps the first.
			mPools[pool.poolName] = pool;
		}

		public bool Remove(SpawnPool pool)
		{
			SpawnPool p;
			return mPools.TryGetValue(pool.poolName, out p) && ReferenceEquals(p, pool) && mPools.Remove(pool.poolName);
		}

		public void Clear() { mPools.Clear(); }
	}

	/// <summary>
	/// Has no instance limit or culling settings, which PoolManager's PrefabPool offers.
	/// </summary>
	public class PrefabPool
	{
		public Transform prefab;
		public int preloadAmount = 1;
		public SpawnPool spawnPool;
		public readonly List<Transform> spawned = new List<Transform>();
		public readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool() { }
		public PrefabPool(Transform prefab) { this.prefab = prefab; }

		public int totalCount => spawned.Count + despawned.Count;
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		public readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

		public Transform group => transform;

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName)) poolName = gameObject.name.Replace("Pool", "").Replace("(Clone)", "");
			PoolManager.Pools.Add(this);
		}

		void OnDestroy() { PoolManager.Pools.Remove(this); }

		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (GetPrefabPool(prefabPool.prefab) != null) return;
			prefabPool.spawnPool = this;
			prefabPools.Add(prefabPool);
			for (int i = 0; i < prefabPool.preloadAmount; i++)
			{
				var inst = Make(prefabPool, group.position, group.rotation);
				inst.gameObject.SetActive(false);
				prefabPool.despawned.Add(inst);
			}
		}

		PrefabPool GetPrefabPool(Transform prefab)
		{
			foreach (var p in prefabPools) if (p.prefab == prefab) return p;
			return null;
		}

		PrefabPool GetPrefabPool(string prefabName)
		{
			foreach (var p in prefabPools) if (p.prefab != null && p.prefab.name == prefabName) return p;
			return null;
		}

		Transform Make(PrefabPool pool, Vector3 pos, Quaternion rot)
		{
			var go = Object.Instantiate(pool.prefab.gameObject, pos, rot) as GameObject;
			go.name = pool.prefab.name + (pool.totalCount + 1).ToString("000");
			go.transform.parent = group;
			return go.transform;
		}

		public Transform Spawn(Transform prefab) => Spawn(prefab, Vector3.zero, Quaternion.identity, null);

		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot, Transform parent)
		{
			var pool = GetPrefabPool(prefab);
			if (pool == null) { pool = new PrefabPool(prefab) { preloadAmount = 0 }; CreatePrefabPool(pool); }
			return Spawn(pool, pos, rot, parent);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot) => Spawn(prefabName, pos, rot, null);

		// The name must be that of a prefab given to CreatePrefabPool (or spawned before).
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			var pool = GetPrefabPool(prefabName);
			if (pool == null) throw new KeyNotFoundException("SpawnPool " + poolName + ": no prefab pool named " + prefabName);
			return Spawn(pool, pos, rot, parent);
		}

		Transform Spawn(PrefabPool pool, Vector3 pos, Quaternion rot, Transform parent)
		{
			Transform inst;
			pool.despawned.RemoveAll(t => t == null);
			if (pool.despawned.Count > 0)
			{
				inst = pool.despawned[0];
				pool.despawned.RemoveAt(0);
				inst.position = pos;
				inst.rotation = rot;
			}
			else inst = Make(pool, pos, rot);
			inst.parent = parent != null ? parent : group;
			pool.spawned.Add(inst);
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform instance)
		{
			foreach (var pool in prefabPools)
				if (pool.spawned.Remove(instance))
				{
					instance.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
					instance.gameObject.SetActive(false);
					instance.parent = group;
					pool.despawned.Add(instance);
					return;
				}
			Debug.LogError("SpawnPool " + poolName + ": " + (instance != null ? instance.name : "null") + " was not spawned by this pool");
		}

	}
}
