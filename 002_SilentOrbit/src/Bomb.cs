/*
 * Runs one networked bomb. On attach, it schedules Explode one second ahead and hides its visuals
 * until placement is confirmed. On the peer that created the bomb, Activate supplies the launch
 * velocity and a random spin, and Update slides the bomb with friction. When the bomb explodes,
 * every peer shows the effects. The owner alone destroys walls and hits hittables that are not
 * teammates, and BombManager then deactivates the bomb.
 */
using System;
using System.Collections.Generic;
using Bolt;
using UnityEngine;

/// <summary>
/// Bomb class. This class handles bombs on each network players.
/// </summary>
public class Bomb : Bolt.EntityBehaviour<ISyncedProjectileState>
{
	#region CONSTANTS
	const string BOMB_PREFIX = "bombe_";
	const string SPRITE_NAME = "Sprite";
	const string SPARK_NAME = "Spark";
	#endregion

	#region PRIVATE
	bool								mIsActive = false;

	BombSpawner							mBombSpawner;
	List<IHitable>						mExplosionHits;
	AudioObject 						mSparkSound;
	Character							mTempCharacter;
	float								mExplosionRadius = 3.25f;

	CharacterController 				mCharacterController;
	Vector3								mVelocity;
	Vector3								mForce;
	Vector3								mTempVector3_1;
	float 								mRotationSpeed;
	SoccerBall							mSoccerBall;
	ProjectileToken						mTokenInfo;
	bool								mGoodPlacementDone;
	#endregion

	public override void Attached()
	{
		base.Attached();

		state.transform.SetTransforms(transform, transform);
		Invoke("Explode", 1.0f);
		gameObject.GetComponent<Collider>().enabled = true;
		gameObject.GetChildByName(SPRITE_NAME).SetActive(false);
		gameObject.GetChildByName(SPARK_NAME).SetActive(false);

		mTokenInfo = entity.attachToken as ProjectileToken;

		// The owner, or a peer whose state already has firstUpdate set, shows the bomb at once.
		// Other peers wait for the firstUpdate callback, so a bomb is not shown before its synced
		// position arrives.
		if (entity.isOwner || state.firstUpdate)
		{
			GoodPlacementReady();
			mGoodPlacementDone = true;
		}
		else
		{
			state.AddCallback("firstUpdate", OnFirstUpdateDone);
		}
	}

	void OnFirstUpdateDone()
	{
		if (!state.firstUpdate)
			return;

		state.RemoveCallback("firstUpdate", OnFirstUpdateDone);
		GoodPlacementReady();
		mGoodPlacementDone = true;
	}

	/// <summary> Called when the object detach from the network when its destroyed.</summary>
	public override void Detached()
	{
		mGoodPlacementDone = false;
	}

	protected void GoodPlacementReady()
	{
		gameObject.GetChildByName(SPARK_NAME).SetActive(true);
		gameObject.GetChildByName(SPRITE_NAME).SetActive(true);

		SetBombColor(mTokenInfo.weaponPlayer.GetComponent<Character>());

		AudioController.Play(ESound.ThrowBomb.ToString(), this.transform);
		mSparkSound = AudioController.Play(ESound.BombSpark.ToString(), this.transform);

		mIsActive = true;
	}

	/// <summary> Change the bomb color to the color of its owner. </summary>
	/// <param name="aCharacter"> The owner character.</param>
	protected void SetBombColor(Character aCharacter)
	{
		tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();

		if(DataManager.Instance.CurrentMap.teamGame)
		{
			// In team games, the sprite follows TeamId: team 1 gets one sprite, and any other team
			// gets the second. Otherwise the sprite follows the skin, so SkinId 0 gives "bombe_1".
			sprite.SetSprite((aCharacter.TeamId == 1) ? "bombe_1" : "bombe_4");
		}
		else 
		{
			sprite.SetSprite(BOMB_PREFIX + (aCharacter.SkinId + 1).ToString());
		}
	}

	public void Activate(BombSpawner aBombSpawner, Vector3 aVelocity)
	{
		mBombSpawner = aBombSpawner;

		// The soccer ball is looked up only in Soccer mode, and only once per bomb.
		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.Soccer && mSoccerBall == null)
			mSoccerBall = FindObjectOfType(typeof(SoccerBall)) as SoccerBall;
			
		if(mCharacterController == null)
			mCharacterController = GetComponent<CharacterController>();

		mCharacterController.enabled = true;

		// Spin is 1 to 2 degrees per frame around Y. Range(0, 100) yields 0 to 99, so values 51 to
		// 99, 49 in 100, reverse the spin.
		mRotationSpeed = UnityEngine.Random.Range(1f, 2f);
		if (UnityEngine.Random.Range(0, 100) > 50)
			mRotationSpeed *= -1;
			
		mVelocity = aVelocity;
	}
	
	void Update()
	{
		if (!entity.hasControl || !mIsActive)
			return;

		// The push away from the ball is horizontal and applies only within about 1.30 units,
		// since 1.7 is the squared distance. After Normalize it adds at most one unit per frame.
		mForce.Set(0, 0, 0);

		if (mSoccerBall != null)
		{
			mTempVector3_1 = mSoccerBall.transform.position;
			mTempVector3_1.y = transform.position.y;
			if ((transform.position - mTempVector3_1).sqrMagnitude <= 1.7f)
			{
				mForce += (transform.position - mTempVector3_1);
			}
		}
		mForce.Normalize();
		
		mVelocity += mForce;
		mCharacterController.Move(mVelocity * Time.deltaTime);
		// If the controller moved the bomb more than about 1.41 units per second off the intended
		// velocity, as when it meets an obstacle, the actual velocity is adopted.
		if ((mCharacterController.velocity - mVelocity).sqrMagnitude > 2f)
			mVelocity = mCharacterController.velocity;
		// Per-frame damping: at 60 fps, with deltaTime near 0.0167, speed is multiplied by about
		// 0.963.
		mVelocity *= (.98f - Time.deltaTime);
		
		// rotation
		mTempVector3_1.Set(0, mRotationSpeed, 0);
		transform.Rotate(mTempVector3_1);
	}
	
	private void Explode()
	{
		if(mSparkSound != null)
			mSparkSound.Stop();

		// play FX
		FXSpawner.Instance.RequestFX(EFX.BOMB_EXPLOSION.Name, transform.position);

		AudioController.Play(ESound.BombExplosion.ToString(), transform.position);
		
		// apply dmg
		if(this.entity.isAttachedAndOwner())
		{
			WallManager.Instance.DestroyWalls(transform.position, mExplosionRadius, mBombSpawner.Character);

			mExplosionHits = HittableManager.Instance.GetAllHittablesInRange(mExplosionRadius, transform.position);
			for(int i = 0; i < mExplosionHits.Count; i++)
			{
				mTempCharacter = mExplosionHits[i] as Character;
				if(mTempCharacter == null || mTempCharacter.TeamId != mBombSpawner.Character.TeamId)
				{
					mBombSpawner.HitTarget((mExplosionHits[i] as MonoBehaviour).gameObject);
				}
			}
		}
		
		if (DataManager.Instance.OptionsData.CameraShake)
			CameraShaker.Instance.ShakeCamera(ShakeValues.MEDIUM);

		mIsActive = false;
		BombManager.Instance.DeactivateBomb(this);
	}
}
