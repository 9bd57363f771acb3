/*
 * Rail-shooting weapon with one level, damage 5 and a 0.4 s reload. Each successful DoUse clears
 * the target list and has RailManager spawn a new Rail.
 */
using UnityEngine;
using SmoothMoves;
using System.Collections.Generic;
using Bolt;

public class RailGun : NotSyncedProjectileWeapon {
	private List<Rail>							mRails;
	private List<GameObject>					mTargetHit;

	protected override void Awake () {
		base.Awake ();
		mWeaponType = EPowerUp.RailGun;
		mReloadTime = 0.4f;
		mMaxLevel = 1;
		mTargetHit = new List<GameObject>();
		mDamage = 5;
	}

	public override bool DoUse (Vector2 aPosition, float aRotation) {
		if(!base.DoUse (aPosition, aRotation)){
			return false;
		}
		
		mTargetHit.Clear();
		
		AudioController.Play(ESound.RailgunFire.ToString(), transform);
		RailManager.Instance.ActivateRail (this, aPosition.ToVector3WithYFromTrans(transform), aRotation.ToQuaternionWithTransValues(transform));
		StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.LaserShot, 1);
		return true;
	}
	
	/// <summary>
	/// Left empty, so the rail gun is never attached to the visual's Weapon bone.
	/// </summary>
	public override void AttachToVisual ( BoneAnimation aVisual ) {
	}
	
	public override bool HitTarget (GameObject aGameObject) {
		// mTargetHit is cleared only in DoUse, so each object is damaged at most once per shot and
		// a repeat call returns false.
		if(!mTargetHit.Contains(aGameObject)){
			IHitable lHitable = aGameObject.GetInterface<IHitable>();
			if(lHitable != null){
				mTargetHit.Add(aGameObject);
				lHitable.OnHit( mCharacter, mWeaponType, mDamage );
				return true;
			}
		}
		return false;
	}

	public void RailgunAchievement () {
		PlatformManager.Achievements.UnlockAchievement(mCharacter.Controls, EPlatformAchievement.LASER_TRIPLE_KILL);
	}
}
