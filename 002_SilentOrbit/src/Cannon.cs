/*
 * Fires cannon balls. When the base DoUse accepts a shot, the peer handling the character asks
 * CannonBallManager for a ball and counts the stat, while every peer plays the muzzle effect and
 * sound.
 */
using UnityEngine;

public class Cannon : Weapon
{
	public Cannon()
	{
	}

	#region Startup
	override protected void Awake()
	{
		base.Awake();
		mReloadTime = 1.5f;
		mWeaponType = EPowerUp.Cannon;
		mMaxLevel = 1;
		mDamage = 3;
	}
	//called when player uses the weapon
	public override bool DoUse(Vector2 aPosition, float aRotation)
	{
		if(base.DoUse(aPosition,aRotation))
		{
			if (Character.IsCharacterIsHandledByMe)
			{
				CreateCannonBall(aPosition.ToVector3WithYFromTrans(transform), aRotation.ToQuaternionWithTransValues(transform));
				StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.RipperShot, 1);
			}
			PlayShootFx();
			AudioController.Play(ESound.CannonShot.ToString(), transform.position, null);
			return true;
		}
		return false;
	}
	#endregion

	private void PlayShootFx()
	{
		// The effect goes 0.4 units (1/2.5) ahead along the character's right and is pinned to
		// height -2.
		Vector3 tempPosition = Character.transform.position + Character.transform.right / 2.5f;
		tempPosition.y = -2f;
		GameObject fxObject = FXSpawner.Instance.RequestFX(EFX.CANNON_SHOT_FX.Name, tempPosition);
		ParticleSystem[] fxParticleArray = fxObject.GetComponentsInChildren<ParticleSystem>();
		Color col = ColorUtil.GetColor(this.Character);
		for (int i = 0; i < fxParticleArray.Length; i++)
		{
			fxParticleArray[i].startColor = col;
		}
		// Every system gets the player's colour, but Play is called only on the first one found.
		fxParticleArray[0].Play();
	}

	private void CreateCannonBall(Vector3 aPosition, Quaternion aRotation)
	{
		CannonBallManager.Instance.ActivateCannonBall(this);
	}
}
