/*
 * Configures a SimpleProjectileWeapon that fires the Arrow prefab with a 0.2 s reload, plays the
 * bow sound on each accepted shot, and sets the reload to 0.3 s when upgraded.
 */
using SmoothMoves;
using UnityEngine;

public class Bow : SimpleProjectileWeapon 
{
	public Bow()
	{
	}

	override protected void Awake()
	{
		base.Awake();
		mProjectilePrefabId = BoltPrefabs.Arrow;
		mWeaponType = EPowerUp.Bow;
		mReloadTime = 0.2f;
		mUseTime = 0.1f;
		mMaxLevel = 2;
	}

	override public bool DoUse(Vector2 aPosition, float aRotation)
	{
		if(base.DoUse(aPosition, aRotation))
		{
			AudioController.Play(ESound.Bow1Shot.ToString(), transform);
			return true;
		}
		return false;
	}

	override public void Upgrade()
	{
		base.Upgrade();
		mReloadTime = 0.3f;
	}

    override public void AttachToVisual(BoneAnimation aVisual)
    {
    }

}
