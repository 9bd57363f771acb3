using Bolt;
using UnityEngine;

/// <summary>
/// Add the functionality to be able to spawn bomb
/// </summary>
public class BombSpawner : Weapon
{
	const string BOMB = "bomb";
	
	tk2dSprite						mBombSprite;

	protected override void Awake()
	{
		base.Awake();
		
		// Reload takes 1.5 seconds, and one level means no upgrades.
		mReloadTime = 1.5f;
        mWeaponType = EPowerUp.BombSpawner;
		mMaxLevel = 1;
		mDamage = 3;
	}

    public override bool DoUse(Vector2 aPosition, float aRotation)
    {
        if (base.DoUse(aPosition, aRotation))
        {
            // Only the peer that controls this character spawns the bomb, so each throw makes one
            // network entity.
            if(this.Character.IsCharacterIsHandledByMe)
            {
                Vector3 position = aPosition.ToVector3WithYFromTrans(transform);
                Quaternion rotation = Quaternion.Euler(new Vector3(0, aRotation, 0));
                ThrowBomb(position, rotation);
                StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.BombThrown, 1);
            }
            return true;
        }
        return false;
    }

	void ThrowBomb(Vector3 aPosition, Quaternion aRotation)
	{
        // Keeps the position ActivateBomb chose (off the wall ahead, at ground height) and takes
        // the rotation given to DoUse.
        BoltEntity newBomb = BombManager.Instance.ActivateBomb(this).entity;
        newBomb.transform.rotation = aRotation;
    }
}
