/*
 * Drives a networked boomerang. The owning peer flies it out along the thrower's facing, then
 * steers it back until the thrower touches it, while other peers show only the synced transform
 * and the effects. Attached and the firstUpdate callback gate the visual setup, Activate starts
 * the flight timers on the owner, Update moves it, and OnTriggerEnter sends hits to the
 * BoomerangThrower. A ground hit stops it through OnHitWall and an event that stops the other
 * peers too; a catch or the delayed Deactivate hands it to BoomerangManager for destruction.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class Boomerang : Bolt.EntityEventListener<ISyncedProjectileState>
{
	private const string COMEBACK_STR = "ComeBack";
	private const string BOOMERANG_1 = "boomerang_1";
	private const string BOOMERANG_4 = "boomerang_4";
	private const string BOOMERANG = "boomerang_";
	private const string READY_TO_BE_CAUGHT = "ReadyToBeCaught";
	private const string RAIL_HIT_FX = "RailHitFx";
	private const string DEACTIVATE_FUNC = "Deactivate";
	private const string FIRST_UPDATE = "firstUpdate";
	
	public GameObject mTrailFxPrefab;

	private ParticleSystem mTrailFx1;
	private ParticleSystem mTrailFx2;
	private float mRotation;
	/// <summary>
	/// Flight speed in units per second, and the cap on return speed; Update compares sqrMagnitude
	/// with mSpeed * mSpeed so it needs no square root.
	/// </summary>
	private int mSpeed = 16;
	/// <summary>
	/// Degrees per second that the sprite spins.
	/// </summary>
	private int mRotationSpeed = 1000;
	private float mRevolvingAroundPlayerTime;
	/// <summary>
	/// Seconds of flight with a living thrower before BoomerangAchievement fires; the counter then
	/// starts again from zero.
	/// </summary>
	private float mRevolvingAroundPlayerAchievementTime = 5f;
	private Vector3 mVelocity;
	/// <summary>
	/// Heading saved on the last homing frame while the thrower lived, so the boomerang can keep
	/// drifting after the thrower dies.
	/// </summary>
	private Vector3 mLastAliveDirection;
	private Vector3 mLastPosition = default(Vector3);
	private Vector3 mThrowDirection;
	private bool mIsActive;
	private bool mHasHitWall;
	private bool mIsComingBack;
	private bool mCanBeCaught;
	private bool mIsPlayerAlive;
	private BoomerangThrower mBoomerangThrower;
	private Character mTempCharacter;
	private AudioObject mSpinSound;
	private Collider mCollider;
	private bool mGoodPlacementDone;

	#region Init
	private void Awake()
	{
		mCollider = GetComponent<Collider>();
	}

	override public void Attached()
	{
		state.transform.SetTransforms(transform, transform);
		// The sprite is hidden here and shown again by SetBoomerangColor once placement runs.
		tk2dSprite sprite = GetComponentsInChildren<tk2dSprite>(true)[0];
		sprite.gameObject.SetActive(false);

		mHasHitWall = false;
		mIsActive = true;
		mIsPlayerAlive = true;
		ProjectileToken token = entity.attachToken as ProjectileToken;
		// The owner starts with the collider off until Activate turns it on; remote copies keep it
		// on, but OnTriggerEnter ignores them while they are attached.
		mCollider.enabled = !entity.isOwner;
		// The spawn token carries the thrower's character entity, which lets every peer find its
		// BoomerangThrower.
		mBoomerangThrower = (token.weaponPlayer.gameObject.GetComponentsInChildren<BoomerangThrower>(true)[0]);
		// The owner places at once, and so does a remote copy whose firstUpdate has already
		// arrived; any other copy waits for the property callback.
		if (entity.isOwner || state.firstUpdate)
		{
			GoodPlacement();
			mGoodPlacementDone = true;
		}
		else
		{
			state.AddCallback(FIRST_UPDATE, OnFirstUpdateDone);
		}
	}

	void OnFirstUpdateDone()
	{
		// The callback fires on any change to firstUpdate, so a false value is ignored and the
		// callback stays registered.
		if (state.firstUpdate == false)
			return;
		state.RemoveCallback(FIRST_UPDATE, OnFirstUpdateDone);
		GoodPlacement();
		mGoodPlacementDone = true;
	}

	override public void Detached()
	{
		mGoodPlacementDone = false;
		Destroy(mTrailFx1.gameObject);
		Destroy(mTrailFx2.gameObject);
	}

	void GoodPlacement()
	{
		InitTrailFx();
		SetBoomerangColor();
		AudioController.Play(ESound.ThrowBoomerang.ToString(), transform);
		mSpinSound = AudioController.Play(ESound.BoomerangLoop.ToString(),transform);
	}

	void SetBoomerangColor()
	{
		tk2dSprite sprite = GetComponentsInChildren<tk2dSprite>(true)[0];
		sprite.gameObject.SetActive(true);

		if (DataManager.Instance.CurrentMap.teamGame == true)
		{
			// In team games the colour comes from the team: TeamId 1 gives boomerang_1, and every
			// other team gives boomerang_4.
			sprite.SetSprite(mBoomerangThrower.Character.TeamId == 1 ? BOOMERANG_1 : BOOMERANG_4);
		}
		else
		{
			// Outside team games the sprite follows the skin, e.g. SkinId 2 gives boomerang_3.
			sprite.SetSprite(BOOMERANG + (mBoomerangThrower.Character.SkinId + 1));
		}
	}
	#endregion
	#region Methods
	public void Activate(BoomerangThrower aBoomerangThrower)
	{
		mBoomerangThrower = aBoomerangThrower;
		transform.position = mBoomerangThrower.Character.transform.position;
		mRotation = 0.0f;
		mRevolvingAroundPlayerTime = 0f;
		mCollider.enabled = true;
		mIsComingBack = false;
		mCanBeCaught = false;

		mThrowDirection = mBoomerangThrower.Character.transform.right;

		// At 0.25 s ComeBack switches Update from straight flight to homing; at 0.15 s
		// ReadyToBeCaught lets the thrower, who overlaps the spawn point, catch it, and not
		// before.
		Invoke(COMEBACK_STR, 0.25f);

		Invoke(READY_TO_BE_CAUGHT, 0.15f);
	}

	void InitTrailFx()
	{
		mTrailFx1 = (((GameObject)Instantiate(mTrailFxPrefab, transform.position, Quaternion.identity))).GetComponent<ParticleSystem>();
		mTrailFx1.transform.parent = transform;
		// The two trails sit 0.4 units on either side of the centre and, as children, spin with
		// it.
		mTrailFx1.transform.localPosition = new Vector3(0.4f, 0, 0);
		mTrailFx1.transform.localRotation = Quaternion.identity;
		mTrailFx1.startColor = ColorUtil.GetColor(mBoomerangThrower.Character);
		mTrailFx1.Play();

		mTrailFx2 = (((GameObject)Instantiate(mTrailFxPrefab, transform.position, Quaternion.identity))).GetComponent<ParticleSystem>();
		mTrailFx2.transform.parent = transform;
		mTrailFx2.transform.localPosition = new Vector3(-0.4f, 0, 0);
		mTrailFx2.transform.localRotation = Quaternion.identity;
		mTrailFx2.startColor = ColorUtil.GetColor(mBoomerangThrower.Character);
		mTrailFx2.Play();
	}

	void ReadyToBeCaught()
	{
		mCanBeCaught = true;
	}

	void ComeBack()
	{
		mIsComingBack = true;
	}

	void FixedUpdate()
	{
		//if we do not own this object, do not rotate him on X & Z axes
		if(!entity.hasControl)
		{
			// Keeps the synced yaw but forces X and Z to 90, the same fixed tilt the owner sets in
			// Update.
			float lSpriteRotationY = transform.rotation.eulerAngles.y;
			transform.rotation = Quaternion.Euler(90, lSpriteRotationY, 90);
		}
	}
	void Update()
	{
		// Only the owner moves the boomerang, and only while it is attached, active and not
		// stopped by a hit.
		if (mHasHitWall)
		{
			return;
		}
		if (mIsActive == false)
		{
			return;
		}
		if (entity.isAttached == false)
		{
			return;
		}
		if (entity.isOwner == false)
		{
			return;
		}
		// The spin keeps growing more negative without wrapping; Quaternion.Euler accepts any
		// angle.
		mRotation -= mRotationSpeed*Time.deltaTime;		
		transform.rotation = Quaternion.Euler(90,mRotation,90);
		
		if (mIsComingBack)
		{
			if (mIsPlayerAlive)
			{
				// Homing adds 42 units/s² toward the thrower and then clamps to mSpeed. Example:
				// flying out at 16 and pulled straight back, the velocity must change by 32, which
				// takes about 0.76 s, to reach 16 in the other direction.
				mVelocity += ((mBoomerangThrower.Character.transform.position - transform.position).normalized * 42f) * Time.deltaTime;

				if (mVelocity.sqrMagnitude > mSpeed * mSpeed)
				{
					mVelocity = mVelocity.normalized * mSpeed;
				}
				mLastAliveDirection = mVelocity.normalized;
			}
			else
			{
				// With the thrower dead, it adds only the unit heading per second, so it drifts on
				// along its last course, still capped at mSpeed.
				mVelocity += mLastAliveDirection * Time.deltaTime;

				if (mVelocity.sqrMagnitude > mSpeed * mSpeed)
				{
					mVelocity = mVelocity.normalized * mSpeed;
				}
			}
		}
		else
		{
			// Before ComeBack the velocity is set again every frame, so the outward flight stays
			// straight.
			mVelocity = mThrowDirection * mSpeed;
		}
		// Time counts only while the thrower lives; every 5 s of it unlocks the achievement once.
		if (mBoomerangThrower.Character.IsAlive == true)
		{
			mRevolvingAroundPlayerTime += Time.deltaTime;
			if (mRevolvingAroundPlayerTime >= mRevolvingAroundPlayerAchievementTime)
			{
				mRevolvingAroundPlayerTime = 0;
				mBoomerangThrower.BoomerangAchievement();
			}
		}
		else
		{
			// Nothing in Update sets this back to true, so after the thrower dies the boomerang no
			// longer homes in during this flight.
			mIsPlayerAlive = false;
		}
		transform.position += mVelocity * Time.deltaTime;
	}
	#endregion
	#region Collision
	void OnTriggerEnter(Collider aCollider)
	{
		// Triggers are handled only by the owner or a detached object, and only until the
		// boomerang stops.
		if (!mIsActive || mHasHitWall || (entity.isAttached == true && entity.isOwner == false))
		{
			return;
		}
		mTempCharacter = aCollider.gameObject.GetComponent<Character>();
		if (mTempCharacter != null)
		{
			// Touching the thrower before mCanBeCaught is set does nothing.
			if (mCanBeCaught && mTempCharacter == mBoomerangThrower.Character)
			{
				Deactivate();
			}
			else
			{
				// A null thrower character makes every character count as an enemy.
				bool isTeamMate = (mBoomerangThrower.Character != null && mTempCharacter.TeamId == mBoomerangThrower.Character.TeamId);
				if (isTeamMate == false)
				{
					RemoteFXTriggerer.Instance.TriggerSoundFX(ESound.BoomerangHit, transform.position);
					AudioController.Play(ESound.BoomerangHit.ToString(),transform.position, null);
					mBoomerangThrower.HitTarget(aCollider.gameObject);
				}
			}
		}
		else if(aCollider.gameObject.layer == 21) //deatch
		{
			mBoomerangThrower.HitTarget(aCollider.gameObject);
		}
		else if(aCollider.gameObject.layer == 8)//wall
		{
			// A wall does not stop the boomerang. The other peers get a hit effect, and only the
			// peer handling the thrower destroys the wall.
			RequestPlayHitFX(false);
			if(mBoomerangThrower.Character.IsCharacterIsHandledByMe)
				WallManager.Instance.DestroyWall(aCollider.gameObject, mBoomerangThrower.Character);
		}
		else//ground
		{
			// Flag true makes the other peers run OnHitWall too, so the boomerang stops and fades
			// on every peer.
			mBoomerangThrower.HitTarget(aCollider.gameObject);
			OnHitWall();
			RequestPlayHitFX(true);
		}
	}

	void RequestPlayHitFX(bool aHitWall)
	{
		// The owner does not receive this event, so the flag decides only what the other peers do
		// in OnEvent.
		SpecialProjectileHitNotification projectileHitNotification = SpecialProjectileHitNotification.Create(entity, Bolt.EntityTargets.EveryoneExceptOwner);
		projectileHitNotification.position = transform.position;
		projectileHitNotification.hitWall = aHitWall;
		projectileHitNotification.Send();
	}


	public override void OnEvent(SpecialProjectileHitNotification evnt)
	{
		if(evnt.hitWall)
		{
			OnHitWall();
		}
		else
		{
			// The effect is placed at this copy's own position; the event's position field is not
			// read here.
			PlayHitFx(transform.position);
		}
		
	}

	void PlayHitFx(Vector3 aPosition)
	{
		// The height is pinned to -2, whatever the boomerang's y.
		aPosition.y = -2f;
		GameObject fxObject = FXSpawner.Instance.RequestFX(RAIL_HIT_FX, aPosition);
		ParticleSystem fx = fxObject.GetComponent<ParticleSystem>();
		fx.startColor = ColorUtil.GetColor(mBoomerangThrower.Character);
		fx.Play();
	}

	protected void OnHitWall()//called when the projectile hits a wall
	{
		// Repeated calls are ignored; the first one stops the motion, spin sound, collider and
		// trails.
		if (!mHasHitWall)
		{
			if(mSpinSound != null)
				mSpinSound.Stop();
			AudioController.Play(ESound.BoomerangHitWall.ToString(), transform);
			mVelocity = Vector3.zero;
			GetComponent<Collider>().enabled = false;
			mHasHitWall = true;
			mIsActive = false;
			if (mTrailFx1 != null)
			{
				mTrailFx1.Stop();
			}
			if (mTrailFx2)
			{
				mTrailFx2.Stop();
			}
			// Deactivate runs 4 s later, so the stopped trails can fade before destruction.
			Invoke(DEACTIVATE_FUNC, 4f);
		}
	}

	void Deactivate()
	{
		if(mSpinSound != null)
			mSpinSound.Stop();
		mIsActive = false;
		// Cancels any pending ComeBack, ReadyToBeCaught or delayed Deactivate, so none of them
		// fires afterwards.
		CancelInvoke();
		if (mTrailFx1 != null)
		{
			mTrailFx1.Stop();
		}
		if (mTrailFx2 != null)
		{
			mTrailFx2.Stop();
		}

		// The manager destroys the entity only on the owner; on other peers Detached removes the
		// trails when the entity goes away.
		BoomerangManager.Instance.DeactivateBoomerang(this);
	}
	#endregion
	public bool IsActive
	{
		get { return mIsActive; }
	}
}
