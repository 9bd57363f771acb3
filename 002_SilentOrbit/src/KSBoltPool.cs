/*
 * Serves as Bolt's prefab pool. The constructor builds one persistent spawn pool holding a prefab
 * pool for each registered poolable entity. Instantiate and Destroy route those prefabs through
 * that pool and create or destroy every other prefab normally, so the registry alone decides which
 * objects are recycled.
 */
using UnityEngine;
using PathologicalGames;
using Bolt;
using System.Collections.Generic;

public class KSBoltPool : IPrefabPool
{
    private PathologicalGames.SpawnPool mPool;
    private const string STRING_ID_PREFIX = "boltprefab_";
    private const string BOLT_POOL = "BoltPool";

    public KSBoltPool()
    {
        mPool = PoolManager.Pools.Create(BOLT_POOL);
        // The pool survives scene loads; DestroyPool removes it and sets mPool to null, after
        // which this instance should not spawn or despawn again.
        GameObject.DontDestroyOnLoad(mPool.gameObject);
        CreatePools();
    }

    public void DestroyPool()
    {
        GameObject.Destroy(mPool.gameObject);
        mPool = null;
    }

    private void CreatePools()
    {
        List<EBoltPoolableEntity> pools =  EBoltPoolableEntity.AllPoolableEntities;
        for(int i = 0; i < pools.Count; i++)
        {
            GameObject prefab = LoadPrefab(pools[i].Id);
            PrefabPool pool = new PrefabPool(prefab.transform);
            // Nothing is created up front; instances are made on first spawn and reused after
            // that.
            pool.preloadAmount = 0;
            mPool.CreatePrefabPool(pool);
        }
    }

    public void Destroy(GameObject gameObject)
    {
        BoltEntity entity = gameObject.GetComponent<BoltEntity>();

        EBoltPoolableEntity poolEntity = EBoltPoolableEntity.GetPoolableEntityByPrefabId(entity.prefabId);

        if(poolEntity != null)
        {
            mPool.Despawn(gameObject.transform);
        }
        else
        {
            ClearChildEntities(entity);
            Object.Destroy(gameObject);
        }
    }

    private void ClearChildEntities(BoltEntity aParentEntity)
    {
        BoltEntity[] entities = aParentEntity.GetComponentsInChildren<BoltEntity>();

        foreach (BoltEntity entity in entities)
        {
            // GetComponentsInChildren also returns the component on the parent itself, so it is
            // skipped.
            if (entity == aParentEntity)
                continue;

            if (entity.isAttached)
            {
                // Unparenting attached child entities keeps them alive when the parent is
                // destroyed; unattached children are destroyed with it.
                entity.transform.parent = null;
            }
        }
    }

    public GameObject Instantiate(PrefabId prefabId, Vector3 position, Quaternion rotation)
    {
        string poolName = null;
		GameObject result = null;

        EBoltPoolableEntity poolableEntity = EBoltPoolableEntity.GetPoolableEntityByPrefabId(prefabId);

        if (poolableEntity != null)
        {
            result = mPool.Spawn(poolableEntity.PoolName, position, rotation).gameObject;
        }
        else
        {
            result = GameObject.Instantiate(LoadPrefab(prefabId), position, rotation) as GameObject;
        }

        result.GetComponent<BoltEntity>().enabled = true;
        return result;
    }

    public GameObject LoadPrefab(PrefabId prefabId)
    {
        return PrefabDatabase.Find(prefabId);
    }
}
