/*
 * Configures the boomerang weapon with a 1 s reload and 3 damage. On a successful DoUse, only the
 * locally handled character spawns the networked boomerang, while the sound and the shot stat run
 * on every peer that calls it.
 */
using UnityEngine;

public class BoomerangThrower : Weapon 
{
	#region Inits
	public BoomerangThrower()
	{
	}

	override protected void Awake()
	{
		base.Awake();
		mReloadTime = 1;
		mWeaponType = EPowerUp.Boomerang;
		mMaxLevel = 1;
		mDamage = 3;
	}
	#endregion
	
	#region Startup
	//called when player picks up the weapon
	public override bool Use()
	{
		return base.Use();
	}
		
	//called when player uses the weapon
	public override bool DoUse(Vector2 aPosition, float aRotation)
	{
		if(base.DoUse(aPosition, aRotation))
		{ 
			if(Character.IsCharacterIsHandledByMe)
				BoomerangManager.Instance.ActivateBoomerang(this);

			AudioController.Play(ESound.ThrowBoomerang.ToString(), transform);
			StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.BoomerangShot, 1);
			return true;
		}
		return false;
		
	}

	public void BoomerangAchievement()
	{
		// The flying Boomerang calls this after each 5 s of flight with a living thrower.
		PlatformManager.Achievements.UnlockAchievement(mCharacter.Controls, EPlatformAchievement.BOOMERANG_ORBIT);
	}
}

#endregion
