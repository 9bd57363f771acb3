/*
 * Spawns bombs as networked entities in front of their spawner and removes them afterwards.
 * ActivateBomb places the bomb at ground height, takes control so its Update runs there, and flags
 * firstUpdate so other peers can show it. It then hands the launch velocity to the Bomb.
 * DeactivateBomb hides the bomb on every peer, and the owner destroys it after one second.
 */
using System.Collections;
using System.Collections.Generic;
using Bolt;
using UnityEngine;

public class BombManager : ChainsawBehaviour
{
    #region CONSTANTS
    const string SPRITE_NAME = "Sprite";
    const string SPARK_NAME = "Spark";
    #endregion

	#region STATIC MEMBERS
	static BombManager mInstance;
	#endregion
	
	#region PUBLIC MEMBERS
	public GameObject mBombPrefab;
	#endregion
	
	#region PRIVATE MEMBERS
	List<Bomb>	mInactiveBombs;
	#endregion
	
	void Awake()
	{
		mInstance = this;
		mInactiveBombs = new List<Bomb>();
	}

    /// <summary> Instantiate a bomb on the network in front of its spawner and activate it.</summary>
    /// <param name="aBombSpawner"> The object that spawn the bomb. </param>
    /// <returns> The activated bomb. </returns>
    public Bomb ActivateBomb(BombSpawner aBombSpawner)
    {
		
        ProjectileToken token = new ProjectileToken();
        token.weaponPlayer = aBombSpawner.Character.entity;

        //adjust the position so it doesn't hit the wall behind
        Vector3 offset = Vector3.zero;
        // A raycast one unit ahead on layers 8, 9 and 19 decides both values. If it hits, the bomb
        // is offset along the character's right and given only that unit velocity. If it misses,
        // there is no offset, and the velocity is 1.5 times the character's velocity plus 8 along
        // its right.
        Vector3 velocity = GetVelocityAndOffset(aBombSpawner, ref offset);
        Vector3 pos = aBombSpawner.transform.position + offset;
        pos.y = 0;

        BoltEntity newBomb = BoltNetwork.Instantiate(BoltPrefabs.Bomb, token, pos, Quaternion.identity);
        // Control makes Bomb.Update run on this peer. Setting firstUpdate lets waiting peers run
        // their placement callback.
        newBomb.TakeControl();
        newBomb.GetState<ISyncedProjectileState>().firstUpdate = true;
        var script = newBomb.GetComponent<Bomb>();
		script.Activate(aBombSpawner, velocity);

        return script;
    }

    Vector3 GetVelocityAndOffset(BombSpawner aSpawner, ref Vector3 aOffset)
    {
        aOffset.Set(0, 0, 0);
        Vector3 velocity = Vector3.zero;

        Transform characterTrans = aSpawner.Character.transform;
        int layerMask = ( 1 << 8 | 1 << 9 | 1 << 19 );

        RaycastHit hitInfo;
        if (Physics.Raycast(characterTrans.position, characterTrans.right, out hitInfo, 1f, layerMask))
        {
            aOffset.Set( characterTrans.right.x, characterTrans.right.y, characterTrans.right.z );
            velocity = characterTrans.right;
        }
        else
        {
            // Example: a standing character facing +X with nothing ahead throws at (8, 0, 0).
            velocity = 1.5f*aSpawner.Character.Velocity + characterTrans.right * 8;
        }

        return velocity;
    }

    public void DeactivateBomb(Bomb aBomb)
    {
		aBomb.GetComponent<Collider>().enabled = false;
		aBomb.gameObject.GetChildByName(SPRITE_NAME).SetActive(false);
		aBomb.gameObject.GetChildByName(SPARK_NAME).SetActive(false);

		if(aBomb.entity.isAttachedAndOwner())
			StartCoroutine(WaitForDestroy(aBomb));
    }

    IEnumerator WaitForDestroy(Bomb aBomb)
    {
		yield return new WaitForSeconds(1);
		
		// The bomb may already be gone after the wait, so it is destroyed only if it still exists.
		if (aBomb != null)
			BoltNetwork.Destroy(aBomb.gameObject);
	}
	
	#region PUBLIC ACCESSOR
	public static BombManager Instance
	{
		get { return mInstance; }
	}
	#endregion
}
