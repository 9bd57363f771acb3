/*
 * Pooled skeleton remains placed where characters fall. Start creates a PoolManager pool parented
 * under this object, and one second later registers a prefab pool for each skeleton prefab and for
 * the horse skeleton, preloading 10 of each. The spawn methods take an instance from the pool, put
 * it at the character's position at a random height, and lay it flat while keeping the character's
 * heading.
 */
using PathologicalGames;
using UnityEngine;

public class SkeletonDispenser : MonoBehaviour
{
    private static SkeletonDispenser mInstance;

    public GameObject[] skeletonPrefabs;
	public GameObject horseSkeletonPrefab;
	
    private SpawnPool mSkeletonPool;
	
    /// <summary>
    /// Holds only the most recently spawned instance.
    /// </summary>
    private GameObject mTempGameObject;

    private const string SKELETON_POOL = "Skeleton Pool";
	
    public static SkeletonDispenser Instance
    {
        get
        {
            return mInstance;
        }
    }

    private void Awake()
    {
        mInstance = this;
    }

    private void Start()
    {
        mSkeletonPool = PoolManager.Pools.Create(SKELETON_POOL);
        mSkeletonPool.group.parent = transform;
		
        // Invoke finds the method by its name, so renaming CreateSkeletonPool breaks this call
        // without any compile error.
        Invoke("CreateSkeletonPool", 1.0f);
    }

    private void CreateSkeletonPool()
    {
        foreach (GameObject skeleton in skeletonPrefabs)
        {
            var skeletonPool = new PrefabPool(skeleton.transform);
            skeletonPool.preloadAmount = 10;
            mSkeletonPool.CreatePrefabPool(skeletonPool);
        }

        var horseSkeletonPool = new PrefabPool(horseSkeletonPrefab.transform);
        horseSkeletonPool.preloadAmount = 10;
        mSkeletonPool.CreatePrefabPool(horseSkeletonPool);
    }
	
    public void SpawnSkeletonInPlace(Transform aCharacterTrans)
	{
        // Scales Random.value by the prefab count and truncates it; for example, 0.5 with 3
        // prefabs picks index 1.
        int whatSkeleton = (int)(Random.value * skeletonPrefabs.Length);
        mTempGameObject = mSkeletonPool.Spawn(skeletonPrefabs[whatSkeleton].transform).gameObject;
        Vector3 newPosition = aCharacterTrans.position;
        newPosition.y = Random.Range(-2.5f, -3);
        mTempGameObject.transform.position = newPosition;
        Vector3 newRotation = aCharacterTrans.rotation.eulerAngles;
        // A pitch of 90 lays the skeleton flat; the character's yaw and roll are kept.
        newRotation.x = 90;
        mTempGameObject.transform.rotation = Quaternion.Euler(newRotation);
	}
	
	public void SpawnHorseSkeleton(Transform aCharacterTrans)
	{
		// Uses the same placement as SpawnSkeletonInPlace, with the single horse prefab.
		mTempGameObject = mSkeletonPool.Spawn(horseSkeletonPrefab.transform).gameObject;
		Vector3 newPosition = aCharacterTrans.position;
		newPosition.y = Random.Range(-2.5f, -3);
		mTempGameObject.transform.position = newPosition;
		Vector3 newRotation = aCharacterTrans.rotation.eulerAngles;
		newRotation.x = 90;
		mTempGameObject.transform.rotation = Quaternion.Euler(newRotation);
	}
}
