/*
 * Keeps a scene-wide instance, set in Awake, and a list of bullets that DeactivateMinigunBullet
 * hides and appends.
 */
using UnityEngine;
using System.Collections.Generic;

public class MinigunBulletManager : ChainsawBehaviour {
	
	public GameObject mMinigunBulletPrefab;
	
	private static MinigunBulletManager mInstance;
	
	private List<MinigunBullet> mInactiveMinigunBullets;
	
	
	private void Awake(){
		mInstance = this;
		mInactiveMinigunBullets = new List<MinigunBullet>();
	}
	
	
	public void ActivateMinigunBullet( Minigun aMinigun, Vector3 aStartPos, Quaternion aRotation, Vector2 aRandomDirection ){
	}
	
	/// <summary>
	/// There is no duplicate check, so deactivating the same bullet twice adds it to the list
	/// twice.
	/// </summary>
	public void DeactivateMinigunBullet( MinigunBullet aMinigunBullet ){
		aMinigunBullet.gameObject.SetActive( false );
		mInactiveMinigunBullets.Add( aMinigunBullet );
	}

	public static MinigunBulletManager Instance{
		get{
			return mInstance;
		}
	}
}
