/*
 * Spawns and removes networked boomerang entities. The single scene instance registers itself in
 * Awake and is reached through Instance.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class BoomerangManager : ChainsawBehaviour
{

	#region Singleton & Constructor methods
	private static BoomerangManager mInstance;

	#endregion

	public GameObject mBoomerangPrefab;

	void Awake()
	{
		mInstance = this;
	}

	public void ActivateBoomerang(BoomerangThrower aBoomerangThrower)
	{
		Boomerang boomerang;
		ProjectileToken token = new ProjectileToken();
		token.weaponPlayer = aBoomerangThrower.Character.entity;

		// The token's weaponPlayer lets each peer's Boomerang.Attached find the throwing
		// BoomerangThrower.
		BoltEntity entity = BoltNetwork.Instantiate(BoltPrefabs.Boomerang, token, aBoomerangThrower.transform.position, Quaternion.identity);
		boomerang = entity.GetComponent<Boomerang>();
		boomerang.Activate(aBoomerangThrower);

		boomerang.entity.TakeControl();
		// This is set last, and remote copies run their placement once the value replicates.
		entity.GetState<ISyncedProjectileState>().firstUpdate = true;
	}

	public void DeactivateBoomerang(Boomerang aBoomerang)
	{
		// Only the owner may destroy the entity; on any other peer the call does nothing.
		if (aBoomerang.entity.isAttached && aBoomerang.entity.isOwner)
		{
		    BoltNetwork.Destroy(aBoomerang.gameObject);
		}
	}
	#region Accessors
	public static BoomerangManager Instance { get { return mInstance; } }
	#endregion
}
