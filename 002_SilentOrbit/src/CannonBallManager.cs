/*
 * Spawns networked cannon balls beside the firing character and tears them down after they
 * explode. The single instance registers itself in Awake and is reached through Instance. A short
 * raycast sets the spawn point and rotation, and destruction waits one second before the trail and
 * the entity are destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;

public class CannonBallManager : ChainsawBehaviour
{
	private const string SPRITE_NAME = "Sprite";
	private const string TRAIL_NAME = "TrailFx";
	
	#region Singleton & Constructor methods
	private static CannonBallManager mInstance;
	#endregion
	
	public GameObject mCannonBallPrefab;
	
	private void Awake()
	{
		mInstance = this;
	}

	public CannonBall ActivateCannonBall(Cannon aCannon)
	{
		Vector3 lRotation = Vector3.zero;

		Vector3 position = GetOrientationAndPosition(aCannon, ref lRotation);
        // The ball spawns at height 0, whatever the character's y.
        position.y = 0;
        ProjectileToken token = new ProjectileToken();
        token.weaponPlayer = aCannon.Character.entity;
	    BoltEntity entity = BoltNetwork.Instantiate(BoltPrefabs.CannonBall, token, position, Quaternion.Euler(lRotation));
		// firstUpdate is set before Activate, and remote copies run their placement once it
		// replicates.
		entity.GetState<ISyncedProjectileState>().firstUpdate = true;
		CannonBall cannonBall = entity.GetComponent<CannonBall>();
		cannonBall.Activate(aCannon);

		return cannonBall;
	}

	private Vector3 GetOrientationAndPosition(Cannon aCannon, ref Vector3 aRotation)
	{
		Vector3 position;
		Quaternion quaternion;
		
		//box character used to check if there is a wall in the direction the weapon is facing
		Transform character = aCannon.Character.transform;
		// The raycast tests only layers 8, 9 and 19.
		int everythingExceptCharacter = ((1 << 8) | (1 << 9) | (1 << 19));
		RaycastHit hit;
		// A hit within 1 unit ahead puts the ball a quarter unit behind the character with the
		// inverted rotation, e.g. a character at (0,0,0) facing +x gives (-0.25,0,0). Otherwise
		// the ball goes to (0.25,0,0) with the character's rotation.
		if (Physics.Raycast(character.position, character.right, out hit, 1f, everythingExceptCharacter))
		{ 
			position = character.position - (character.right / 4);
			quaternion = Quaternion.Inverse(character.rotation);
		}
		else
		{
			position = character.position + (character.right / 4);
			quaternion = character.rotation;
		}
		aRotation.Set(quaternion.eulerAngles.x,  quaternion.eulerAngles.y, quaternion.eulerAngles.z);
		return position;
	}
	
	public void DeactivateCannonBall(CannonBall aCannonBall)
	{
		// The collider and sprite are turned off on every peer; only the owner starts the delayed
		// destruction.
		aCannonBall.GetComponent<Collider>().enabled = false;
		GameObjectExtensions.GetChildByName(aCannonBall.gameObject, SPRITE_NAME).SetActive(false);

		if (aCannonBall.entity.isAttachedAndOwner())
		{
			StartCoroutine(WaitForDestruction(aCannonBall));
		}
	}
	
	IEnumerator WaitForDestruction(CannonBall aCannonBall)
	{	
		yield return new WaitForSeconds(1f);

		// The trail object is destroyed here, apart from the network destroy below.
		if (aCannonBall.TrailGO != null)
		{
			Destroy(aCannonBall.TrailGO);
		}
		// Checked again because the entity can be detached, or lose ownership, during the
		// one-second wait.
		if (aCannonBall.entity.isAttachedAndOwner() && aCannonBall != null && aCannonBall.gameObject != null)
		{
		    BoltNetwork.Destroy(aCannonBall.gameObject);
		}
	}
	#region Accessors
	public static CannonBallManager Instance { get { return mInstance; } }
	#endregion
}
