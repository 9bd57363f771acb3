using UnityEngine;
using PathologicalGames;
using Smooth.Slinq;

public class FXSpawner : MonoBehaviour
{
	public FXSpawner()
	{
	}

    private const string FX_POOL_NAME = "FX Pool";

    /// <summary>
    /// The instance that woke most recently wins; there is no duplicate check.
    /// </summary>
    private static FXSpawner mInstance;
    public static FXSpawner Instance { 
        get {
            return mInstance;
        }
    }

    public Transform[] fxPrefabs;

	private PathologicalGames.SpawnPool mFxPool;

    private void Awake() {
        mInstance = this;
    }

    private void Start() {
        // Create the FX Pool and setup a group under this gameobject
        mFxPool = PoolManager.Pools.Create(FX_POOL_NAME);
        // Pooled instances are parented here, so they share this object's lifetime.
        mFxPool.group.parent = transform;

        CreatePrefabsPools();
    }

    private void CreatePrefabsPools() {
        foreach (Transform fx in fxPrefabs) {
            PrefabPool fxPrefabPool = new PrefabPool(fx);
			// Prefab names must match an EFX name, or efx is null and this line throws.
			EFX efx = EFX.GetFXByName(fx.name);
           	fxPrefabPool.preloadAmount = efx.NbrToSpawn;

            mFxPool.CreatePrefabPool(fxPrefabPool);
        }
    }

    /// <summary>
    /// Returns an FX with the passed name if it's available
    /// </summary>
    /// <param name="fxName">The name of the FX to return</param>
    /// <param name="aPosition"></param>
    /// <returns>The gameobject of the FX we want if found, otherwise returns null</returns>
    public GameObject RequestFX(string aFxName, Vector3 aPosition) {
        // The default rotation tilts the effect 90 degrees about X.
        return RequestFX(aFxName, aPosition, Quaternion.Euler(90,0,0));
    }

    public GameObject RequestFX(string aFxName, Vector3 aPosition, Quaternion aRotation) {
        // The name must refer to a prefab pool created in CreatePrefabsPools.
        Transform fx = mFxPool.Spawn(aFxName, aPosition, aRotation);
        fx.GetComponent<FXHandler>().Play();
        return fx.gameObject;
    }

    public void DespawnFX(Transform aFx) {
        mFxPool.Despawn(aFx);
    }


}
