/*
 * Networked cannon ball that the owner rolls with a CharacterController. It bounces off walls,
 * hits targets it passes, and explodes 3 s after attaching. Rebound and HitPlayer are state
 * triggers fired by the owner, and every peer plays the matching sound through the handlers it
 * subscribes. Remote copies wait for firstUpdate before their trail and sprite are set up. Explode
 * runs on every peer for the effects, but only the owner deals area damage before
 * CannonBallManager takes the ball down.
 */
using UnityEngine;
using System.Collections.Generic;
using tk2dRuntime.TileMap;

public class CannonBall : Bolt.EntityBehaviour<ICannonBallState>
{
	private const string EXPLODE_FUNC = "Explode";
	private const string CANNONBALL_EXPLOSION = "CannonBallExplosion";
	private const string SPRITE_NAME = "Sprite";
	private const string FIRST_UPDATE = "firstUpdate";

	public	GameObject	trailPrefab;
	
	private Vector3 mVelocity;

	private Cannon mCannon;
	private Character mTempCharacter;
	/// <summary>
	/// Radius in units that Explode uses for both wall destruction and damage to hittables.
	/// </summary>
	private float mExplosionRadius = 2f;
	private int mSpeed = 12;
	private bool mIsActive;
	private ParticleSystem mTrailFx;
	private List<IHitable> mExplosionHits;
	private CharacterController mCharacterController;
	private Collider[] mColliders;
	/// <summary>
	/// Objects the ball has already hit while passing; an object leaves the list once it is more
	/// than one unit away and can then be hit again.
	/// </summary>
	private List<GameObject> mHits;
	private tk2dSprite mVisual;
    private ProjectileToken mToken;
	private bool mGoodPlacementDone;
    private Vector3 mLastPosition;
    private float mLastReboundSoundTriggered;

	#region Init
	void Start()
	{
		mVisual = GetComponentInChildren<tk2dSprite>();
	}

	override public void Attached()
    {
        base.Attached();
        state.transform.SetTransforms(transform, transform);
	    mToken = (entity.attachToken as ProjectileToken);
	    GetComponent<Collider>().enabled = true;
		GameObjectExtensions.GetChildByName(gameObject, SPRITE_NAME).SetActive(false);
        // Subscribed on every peer, so the owner's triggers play their sounds everywhere; Detached
        // removes the handlers.
        state.OnRebound += OnRebound;
		state.OnHitPlayer += OnHitPlayer;
		if (entity.isOwner || state.firstUpdate)
		{
			mGoodPlacementDone = true;
			GoodPlacementDone();
		}
		else
		{
			state.AddCallback(FIRST_UPDATE, OnFirstUpdateDone);
		}
		// Scheduled on every peer, so each one shows the explosion; only the owner deals damage.
		Invoke(EXPLODE_FUNC, 3f);
	}

	void OnFirstUpdateDone()
	{
		if (state.firstUpdate == false)
			return;
		state.RemoveCallback(FIRST_UPDATE, OnFirstUpdateDone);
		GoodPlacementDone();
		mGoodPlacementDone = true;
	}

	override public void Detached()
	{
		state.OnRebound -= OnRebound;
		state.OnHitPlayer -= OnHitPlayer;
		mGoodPlacementDone = false;
        Destroy(mTrailFx.gameObject);

        mLastPosition = transform.position;
    }

	void GoodPlacementDone()
	{
        GameObject trail = (((GameObject)Instantiate(trailPrefab, transform.position, trailPrefab.transform.rotation)));
        trail.transform.parent = transform;
        mTrailFx = trail.GetComponent<ParticleSystem>();
        mTrailFx.startColor = ColorUtil.GetColor(mToken.weaponPlayer.GetComponent<Character>());
        mTrailFx.Play();

        tk2dSprite sprite = GetComponentsInChildren<tk2dSprite>(true)[0];
        sprite.color = mTrailFx.startColor;
        sprite.gameObject.SetActive(true);
    }

	void OnRebound()
	{
		AudioController.Play(ESound.CannonBallRebound.ToString(), transform);
	}

	void OnHitPlayer()
	{
		AudioController.Play(ESound.CannonBallHit.ToString(),transform.position, null);
	}
	#endregion

	#region Methods
	public void Activate(Cannon aCannon)
	{
		mCannon = aCannon;
		
		mHits = new List<GameObject>();
		mIsActive = true;
		
		mCharacterController = GetComponent<CharacterController>();
		mCharacterController.enabled = true;
		// The shooter's own collider is ignored, so the ball does not bounce off the shooter at
		// launch.
		Physics.IgnoreCollision(mCannon.Character.GetComponent<Collider>(), mCharacterController);
		mVelocity = mCannon.Character.transform.right * mSpeed;
	}
	#endregion

	#region Collision
	void OnControllerColliderHit(ControllerColliderHit aHit)
	{
		if(!mIsActive || !entity.isOwner)
		{
			return;
		}
		// Fires the synced rebound trigger, then reflects one axis. A normal with |z| above 0.3,
		// e.g. (0,0,-1), flips z; a normal like (1,0,0.2) flips x.
		state.Rebound();
		if(Mathf.Abs(aHit.normal.z)>0.3f)
		{
			mVelocity.z*=-1f;
		}
		else
		{
			mVelocity.x*=-1f;
		}
	}

	void FixedUpdate()
	{
		if (!mIsActive || !entity.isOwner || !entity.isAttached || mVisual == null || mVisual.transform == null)
		{
			return;
		}
	
		// The search radius is 1.5 times the controller radius, so targets are caught a little
		// before the controller would touch them.
		mColliders = Physics.OverlapSphere(transform.position, mCharacterController.radius*1.5f);
		for (int v = 0; v < mColliders.Length; v++)
		{
			if (mColliders[v].gameObject != mCannon.Character.gameObject)
			{
				// Only objects on layers 10 or 21, other than the shooter, count as hits.
				if (mColliders[v].gameObject.layer == 10 || mColliders[v].gameObject.layer == 21) 
				{
					// mHits stops a target that stays in range for several frames from being hit
					// on every frame.
					if (!mHits.Contains(mColliders[v].gameObject)) 
					{
						DoCollision(mColliders[v]);
						mHits.Add(mColliders[v].gameObject);
					}
				}
			}
		}
		
		for (int v = 0; v < mHits.Count; v++) 
		{
			// A squared distance over 1 means more than one unit away; v-- keeps the next entry
			// from being skipped after RemoveAt.
			if ((mHits[v].transform.position - transform.position).sqrMagnitude>1f) 
			{
				mHits.RemoveAt(v);
				v--;
			}
		}
		mVisual.transform.rotation = (mVisual.transform.rotation.y + 1f).ToQuaternionWithTransValues(mVisual.transform);
	}
	
	void DoCollision(Collider aCollider)
	{
		// The trigger fires before the team check, so teammates still produce the hit sound.
		state.HitPlayer();
		mTempCharacter = aCollider.gameObject.GetComponent<Character>();
		if (mTempCharacter != null) 
		{
			bool isTeamMate = (mCannon.Character != null && mTempCharacter.TeamId == mCannon.Character.TeamId);
			if(isTeamMate==false)
			{
				mCannon.HitTarget(aCollider.gameObject);
			}
		}
		else
		{
			// Targets that are not characters are always hit.
			mCannon.HitTarget(aCollider.gameObject);
		}
	}
	#endregion

	void Update()
	{
		if (entity.isOwner && mIsActive)
		{
			// Moving through the CharacterController is what produces the OnControllerColliderHit
			// bounces.
			mCharacterController.Move(mVelocity * Time.deltaTime);
		}
	}

	void Explode()
	{
		if (mTrailFx != null)
		{
			mTrailFx.Stop();
		}
		FXSpawner.Instance.RequestFX(CANNONBALL_EXPLOSION, transform.position);
		AudioController.Play(ESound.CannonBallExplosion.ToString(), transform.position, null);
		if (entity.isAttachedAndOwner())
		{
			if (mCannon.Character.IsCharacterIsHandledByMe)
				WallManager.Instance.DestroyWalls(transform.position, mExplosionRadius, mCannon.Character);

			mExplosionHits = HittableManager.Instance.GetAllHittablesInRange(mExplosionRadius, transform.position);
			for (int v = 0; v < mExplosionHits.Count; v++) 
			{
				mTempCharacter = mExplosionHits[v] as Character;
				// Every character on the shooter's team, the shooter included, is spared;
				// hittables that are not characters are always hit.
				if (mTempCharacter == null || mTempCharacter.TeamId != mCannon.Character.TeamId) 
				{
					mCannon.HitTarget(((MonoBehaviour)mExplosionHits[v]).gameObject);
				}
			}
		}
		mIsActive = false;
		// Runs on every peer, so each one disables the collider and hides the sprite; only the
		// owner schedules destruction.
		CannonBallManager.Instance.DeactivateCannonBall(this);
	}
	#region Accessors
	public bool IsActive { get{return mIsActive;} }
	public GameObject TrailGO { get { return mTrailFx == null ? null : mTrailFx.gameObject; } }
	#endregion
}
