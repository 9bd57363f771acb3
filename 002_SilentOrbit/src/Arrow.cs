/*
 * Drives one networked arrow from launch to removal. Attached reads the shooter from the attach
 * token, counts the shot and calls Activate. Activate launches the arrow and sets the weapon's
 * damage from its level. On the owning peer, a spawn raycast, a raycast each FixedUpdate and
 * trigger contacts catch the first hit. OnCollision turns that hit into a scenario event sent to
 * the server, and OnProjectileHit plays the scenario out. Deactivate clears the visuals, and the
 * owner destroys the entity half a second later.
 */
using UnityEngine;
using System.Collections.Generic;
using Smooth.Compare;

public class Arrow : Bolt.EntityEventListener<ISimpleProjectileState>, ISimpleProjectile
{
	#region CONSTANTS
	const string CROSSBOW_ARROW	= "Arrow2";
	const string STANDARD_ARROW	= "Arrow";
	const string ARROW_EXPLOSION_FX = "ArrowExplosion";
	const string DEACTIVATE_FUNC = "Deactivate";
	const string DO_DESTROY = "DoDestroy";
	#endregion

	#region PRIVATE
	/// <summary>
	/// Set by Activate and cleared by Deactivate, so cleanup runs once per activation even if a hit
	/// and the wall timer both call Deactivate.
	/// </summary>
	bool							mActive;
	Rigidbody						mRigidbody;
	Collider						mCollider;
	Transform						mTransform;
	#endregion

	#region PUBLIC
	public GameObject				mTrailFxPrefab;
	public int 						projectileId;
		   
	protected Weapon 				mWeapon;
	int 							mLevel;
	protected bool 					mWallHit;
	/// <summary>
	/// Latched on the first hit so later FixedUpdate and trigger calls pass no further collider to
	/// OnCollision.
	/// </summary>
	protected bool					mIsHitDone;
			
	protected AudioObject 			mWhistleSound;

	protected bool					mIsInit;

	Character						mCharacterShooter;
	Character						mTempCharacter;
	protected float 				mExplosionRadius = 2.0f;
			
	protected ParticleSystem 		mTrailFx;
	protected RaycastHit 			mHitInfo;
	protected Collider 				mHit;

	protected bool 					mHasMoved;
	tk2dSprite						mArrowVisual;
	#endregion

	protected void Init()
	{
		mArrowVisual = GetComponentInChildren<tk2dSprite>();
		mRigidbody = GetComponent<Rigidbody>();
		mCollider = GetComponent<Collider>();
		mTransform = transform;
	}

	#region Bolt
	public override void Attached()
	{
		base.Attached();

		ProjectileToken tokenInfo = entity.attachToken as ProjectileToken;
		mCharacterShooter = tokenInfo.weaponPlayer.GetComponent<Character>();
		mWeapon = mCharacterShooter.PowerUpController.CurrentWeapon;
		StatsTracker.Instance.UpdateStateWithPlayer(mWeapon.Character, ETrackedStat.ArrowsShot, 1);
		Activate();
	}

	public override void Detached() 
	{
	}
	#endregion

	protected virtual void Activate()
	{
		if(!mIsInit)
		{
			Init();
			mIsInit = true;
		}

		mHasMoved = true;
		mArrowVisual.gameObject.SetActive(true);
		mLevel = mWeapon.Level;
		mRigidbody.isKinematic = false;
		mCollider.enabled = true;
		
		// Rotating the unit X vector gives the arrow's local right axis, so it flies at 22 units
		// per second the way it faces.
		Vector3 direction = mTransform.rotation * new Vector3(1, 0, 0);
		mRigidbody.velocity = direction * 22;
		mActive = true;
		
		mWallHit 			= false;
		mIsHitDone			= false;
		CreateTrailFX();
		
		// Level 1 is a plain arrow at damage 3; any other level deals 6 and takes the explosive
		// path in OnCollision and Deactivate.
		if (mLevel == 1)
		{
			mWeapon.SetDamage(3);
			mWhistleSound = AudioController.Play(ESound.ArrowFlyBy.ToString(), mTransform);
		}
		else
		{
			mWeapon.SetDamage(6);
			mWhistleSound = AudioController.Play(ESound.ExplosiveArrowFlyBy.ToString(), mTransform);
		}
		
		if(entity.isAttachedAndOwner())
		{
			// Probes one unit from the shooter along the shooter's right, catching a target
			// already at the muzzle before the first FixedUpdate. On a hit, CheckForCollision also
			// moves the arrow to the contact point.
			mHit = CheckForCollision(mCharacterShooter.transform.position, mCharacterShooter.transform.right, 1f);

			if (mHit != null)
			{
				mIsHitDone = true;
				OnCollision(mHit);
			}
		}
		
		mArrowVisual.SetSprite((mWeapon is Crossbow) ? CROSSBOW_ARROW : STANDARD_ARROW);
	}
	
	protected void CreateTrailFX()
	{
		mTrailFx = (Instantiate(mTrailFxPrefab, mTransform.position, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
		mTrailFx.transform.parent = mTransform;
		// Puts the trail 0.4 units behind the arrow on its local X, tinted with the shooter's
		// colour, or grey when there is no shooter.
		mTrailFx.transform.localPosition = new Vector3(-.4f, 0, 0);
		mTrailFx.transform.localRotation = Quaternion.identity;
		mTrailFx.startColor = GetCharacterColor();
		mTrailFx.Play();
		
		mTrailFx.enableEmission = true;
	}
	
	protected Collider CheckForCollision(Vector3 aStartPos, Vector3 aDirection, float aDistance)
	{
		int layerMask = (1 << 8 | 1 << 9 | 1 << 19);
		
		if (Physics.Raycast(aStartPos, aDirection, out mHitInfo, aDistance, layerMask))
		{
			mTransform.position = mHitInfo.point;
			return mHitInfo.collider;
		}
		
		return null;
	}

	void FixedUpdate () 
	{
		if (mIsHitDone || !entity.isAttachedAndOwner())
			return;

		// At 22 units per second, a 0.02 s physics step moves the arrow 0.44 units, which is
		// inside this 0.5 unit probe.
		mHit = CheckForCollision(mTransform.position, mTransform.right, 0.5f);

		if (mHit != null)
		{
			mIsHitDone = true;
			OnCollision(mHit);
		}
	}

	Color GetCharacterColor()
	{
		if (mCharacterShooter != null)
			return ColorUtil.GetColor(mCharacterShooter);
		else
			return Color.grey;
	}
	
	protected virtual void OnTriggerEnter(Collider aCollider)
	{
		if (mCharacterShooter != null &&
			mCharacterShooter.gameObject != null && 
			aCollider.gameObject != mCharacterShooter.gameObject && 
			!mIsHitDone)
		{
			mIsHitDone = true;
			OnCollision(aCollider);
		}
	}

	protected virtual void OnCollision(Collider aCollider)
	{
		// At level 1, only the owner reports character hits, as enemy or friend by TeamId. Layer
		// 21 objects are hit and deactivated locally with no event. Other colliders without a
		// Character are hit and reported as walls. On a non-owner, a character hit matches no
		// branch. Other levels only report Explode, and only from the owner.
		if (mLevel == 1)
		{
			mTempCharacter = aCollider.gameObject.GetComponent<Character>();
			if(mTempCharacter != null && entity.isAttachedAndOwner())
			{
				bool isFriend = mCharacterShooter != null && mTempCharacter.TeamId == mCharacterShooter.TeamId;
				if (!isFriend)
				{
					DispatchCollisionEventWithScenario(ESimpleProjectileHitScenario.HitEnemy);
					mWeapon.HitTarget(aCollider.gameObject);
				}
				else
					DispatchCollisionEventWithScenario(ESimpleProjectileHitScenario.HitFriend);
			}
			else if (aCollider.gameObject.layer == 21)
			{
				mWeapon.HitTarget(aCollider.gameObject);
				Deactivate(true);
			}
			else if (mTempCharacter == null)
			{
				mWeapon.HitTarget(aCollider.gameObject);
				DispatchCollisionEventWithScenario(ESimpleProjectileHitScenario.HitWall);
			}
		}
		else if(entity.isAttachedAndOwner())
		{
			DispatchCollisionEventWithScenario(ESimpleProjectileHitScenario.Explode);
		}
	}

	void DispatchCollisionEventWithScenario(ESimpleProjectileHitScenario aScenario)
	{
		// Unreliable event to the server only, carrying this arrow's network id and the scenario
		// as an int.
		var evnt	= SimpleProjectileHitEvent.Create(Bolt.GlobalTargets.OnlyServer, Bolt.ReliabilityModes.Unreliable);
		evnt.projectileId = entity.networkId;
		evnt.scenario = (int)aScenario;
		evnt.Send();
	}

	public void OnProjectileHit(ProjectileHitInfo aEvent)
	{
		HandleVisualNotificationFromHitScenario(aEvent.scenario);
	}

	protected void HandleVisualNotificationFromHitScenario(ESimpleProjectileHitScenario aScenario)
	{
		switch(aScenario)
		{
		case ESimpleProjectileHitScenario.HitEnemy:
			//play SFX
			AudioController.Play(ESound.ArrowHitPlayer.ToString(), mTransform.position);
			Deactivate(true);
			break;
		case ESimpleProjectileHitScenario.HitFriend:
			Deactivate(true);
			break;
		case ESimpleProjectileHitScenario.HitWall:
			OnHitWall();
			break;
		case ESimpleProjectileHitScenario.Explode:
			Explode();
			break;
		}
	}

	private void Explode()
	{
		// Only the peer handling the shooter's character destroys walls; the hits below run
		// wherever Explode runs.
		if(mWeapon.Character.IsCharacterIsHandledByMe)
		{
			WallManager.Instance.DestroyWalls(mTransform.position, mExplosionRadius, mCharacterShooter);	
		}

		// get all hittables touched by the explosion:
		List<IHitable> explosionHits = HittableManager.Instance.GetAllHittablesInRange(mExplosionRadius, mTransform.position);
		for(int i = 0; i < explosionHits.Count; i++)
		{
			var character = explosionHits[i] as Character;
			// Hits every non-character hittable within the 2 unit radius and each character not on
			// the shooter's team.
			if(character == null || character.TeamId != mWeapon.Character.TeamId)
			{
				mWeapon.HitTarget((explosionHits[i] as MonoBehaviour).gameObject);
			}
		}
		
		Deactivate(true);
	}
	
	private void DoVisualExplosion()
	{
		FXSpawner.Instance.RequestFX(ARROW_EXPLOSION_FX, new Vector3(mTransform.position.x, 3, mTransform.position.z));	
		AudioController.Play(ESound.ArrowExplosion.ToString(), mTransform.position);
		if (DataManager.Instance.OptionsData.CameraShake)
			CameraShaker.Instance.ShakeCamera(ShakeValues.MEDIUM);
	}

	protected void OnHitWall()
	{
		// Freezes the arrow where it struck, with physics and collider off, stops the trail, and
		// calls Deactivate by name after 8 seconds.
		if (mWhistleSound != null && mWhistleSound.IsPlaying())
		{
			mWhistleSound.Stop();
		}
		
		AudioController.Play(ESound.Arrow1HitWall.ToString(), mTransform);
		
		mWallHit = true;
		mRigidbody.velocity = Vector3.zero;
		mRigidbody.isKinematic = true;
		mCollider.enabled = false;

		if (mTrailFx != null)
		{
			mTrailFx.Stop();
		}
		
		Invoke(DEACTIVATE_FUNC, 8.0f);
	}
	
	public void Deactivate(bool aIsHitPlayer)
	{
		if (!mActive) return;
		
		mTrailFx.Stop();
		Destroy(mTrailFx.gameObject);
		mArrowVisual.gameObject.SetActive(false);

		if (mLevel > 1)
		{
			DoVisualExplosion();
		}

		if (entity.isAttachedAndOwner())
		{
			// The owner waits 0.5 s so the explosion effects can start before the network entity
			// is destroyed.
			Invoke(DO_DESTROY, .5f);
		}

		mActive = false;
	}

	void DoDestroy()
	{
		if(entity.isAttachedAndOwner())
			BoltNetwork.Destroy(entity.gameObject);
	}
	
	/// <summary>
	/// Parameterless overload so Invoke can reach Deactivate by name.
	/// </summary>
	public void Deactivate()
	{
		Deactivate(false);
	}

	public void SetLocalCollided(Collider aCollider)
	{
		mHit = aCollider;
	}
}
