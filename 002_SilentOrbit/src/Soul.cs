/*
 * A soul that flies around its owning character and can be carried back to the owner's spawn point
 * for a point. The server writes the ownerId, dead and captured state, and callbacks apply each
 * change on every peer: a new owner takes the soul over, captured awards the score and kills it,
 * and dead plays the death effect. Once the trail effect has finished, FinishKill hands the soul
 * to SoulManager, which destroys it on the server. Movement steers toward a wander point near the
 * owner, or toward the spawn after PlayerHasReachedSpawn.
 */
using UnityEngine;

public class Soul : Bolt.EntityBehaviour<ISoulState> {
	private const string OWNER_ID = "ownerId";
	private const string DEAD = "dead";
	private const string CAPTURED = "captured";

	/// <summary>
	/// Speed range that UpdateMove clamps to.
	/// </summary>
	private float mMinSpeed = 4;
	private float mMaxSpeed = 10;
	private float mSpeed = 0;
    private float mWanderNewTargetDelay = 0;

	public bool mIsGoingToSpawn = false;
	private bool mIsPreKilled = false;
	private bool mIsAlive = false;
	private bool mReadyForMaxLerp = false;
	private Vector3 mTargetPosition;
	private Vector3 mCharacterSpawnPosition;
	/// <summary>
	/// Steering blend: 0.05 while wandering, 0.1 when heading to spawn, 0.5 once SetMaxLerp has
	/// run.
	/// </summary>
	private float mDirectionLerp = 0.05f;
	private const float WANDER_RADIUS = 1.5f;
	private float mWanderTimer = 4;
	private Character mOwner;
	private ParticleSystem mTrailFx;
	private ParticleSystem[] mTempFXs;

	void Awake () {
		mTrailFx = GetComponentInChildren<ParticleSystem>();
	}

	public void Init() {
		mTrailFx.Stop();
		mTrailFx.Clear(); 
	}

	public void ChangeOwner(Character aNewOwner) {
		if (!mIsGoingToSpawn) {
			// Only the server writes ownerId and OnOwnerChanged applies it on each peer; the
			// request is ignored while the soul is heading to spawn.
			if (BoltNetwork.isServer && entity.isAttached) {
				state.ownerId = aNewOwner.Id;
			}
		}
	}

	public override void Attached () {
		state.AddCallback(OWNER_ID, OnOwnerChanged);
		state.AddCallback(DEAD, OnDeadStatusChanged);
		state.AddCallback(CAPTURED, DoCapture);
		SoulCreateProtocolToken lToken = entity.attachToken as SoulCreateProtocolToken;
		// The creation token carries the owner chosen by SoulManager.
		Activate(lToken.owner);
	}

	public override void Detached() {
		state.RemoveCallback(OWNER_ID, OnOwnerChanged);
		state.RemoveCallback(DEAD, OnDeadStatusChanged);
		state.RemoveCallback(CAPTURED, DoCapture);
	}

	private void OnDeadStatusChanged() {
		if (!state.dead) {
			return;
		}
		
		PlayDieFx();
		
		mTrailFx.Stop();
		
		mIsAlive = false;
		mIsGoingToSpawn = false;
		mIsPreKilled = true;
	}

	private void OnOwnerChanged() {
		Character lOwner = CharacterManager.Instance.GetCharacterById(state.ownerId);
		// Handing a soul to a dead character kills it instead.
		if (lOwner.IsAlive) {
			lOwner.SoulHunter.AddSoul(this);
			mOwner = lOwner;
			mCharacterSpawnPosition = SpawnPointManager.Instance.GetSpawnPosition(mOwner.Id);
			mTrailFx.startColor = mOwner.SkinColor;
			mIsGoingToSpawn = false;
		} else {
			Kill();
		}
	}

	public bool Activate(Character aOwner) {
        // Refuses, returning false, while heading to spawn or when the owner is dead.
        if ( mIsGoingToSpawn || !aOwner.IsAlive ) {
            return false;
        }

        mIsAlive = true;
        aOwner.SoulHunter.AddSoul(this);
        
        mDirectionLerp = 0.05f;
        
        mOwner = aOwner;
        mWanderNewTargetDelay = Random.Range( 0.4f, 0.6f );

        mCharacterSpawnPosition = SpawnPointManager.Instance.GetSpawnPosition(mOwner.Id);
        
        mTrailFx.Clear();
        // Pre-simulating two seconds fills the trail before it starts playing.
        mTrailFx.Simulate(2.0f);
        mTrailFx.startColor = mOwner.SkinColor;
        mTrailFx.Play();
        
        return true;
    }

	public void PlayerHasReachedSpawn() {
		mIsGoingToSpawn = true;
		// After two seconds steering switches to the 0.5 blend so the soul turns sharply toward
		// spawn.
		this.Invoke("SetMaxLerp", 2.0f);
	}

	public void Kill() {
		if (!mIsGoingToSpawn) {
			if (BoltNetwork.isServer && entity.isAttached) {
				state.dead = true;
			}
		}
	}

	private void SetMaxLerp() {
		mReadyForMaxLerp = true;
	}

	private void FinishKill() {
		mOwner = null;
		mTrailFx.Stop();
		mTrailFx.Clear();
		mReadyForMaxLerp = false;
		mIsPreKilled = false;
		mIsGoingToSpawn = false;
		mIsAlive = false;
		
		ChainsawSingleton<SoulManager>.Instance.SoulKilled(this);
	}

	void Update () {
		if (mOwner != null && mIsAlive) {
			UpdateMove();
		}

		// The dead soul is only released once its trail has stopped playing, so it is not removed
		// in the middle of the effect.
		if (mIsPreKilled && !mTrailFx.isPlaying) {
			FinishKill();
		}
	}

	private void Capture() {
		if (BoltNetwork.isServer) {
			state.captured = true;
		}
	}

    private void DoCapture() {
        if (!state.captured) {
            return;
        }

        // Cancels a pending SetMaxLerp.
        CancelInvoke();

        if (mOwner != null) {
            (mOwner.Scoring as SoulHunterScoring).CaptureSoul();
            AudioController.Play(ESound.SoulPoint.ToString(), transform.position, null);
        }

        // UpdateMove clears mIsGoingToSpawn before calling Capture, so this Kill is not blocked by
        // it.
        Kill();
    }

	private void PlayDieFx() {
        if (mOwner != null) {
            mTempFXs = FXSpawner.Instance.RequestFX(EFX.CAPTURE_SINGLE_SOUL_FX.Name, transform.position + new Vector3(0, 2f, 0)).GetComponentsInChildren<ParticleSystem>();
            for (int i = 1; i < mTempFXs.Length; i++) {
                mTempFXs[i].startColor = mOwner.SkinColor;
            }
        }
    }

	private void UpdateMove() {
		Vector3 lPos;
		
		lPos = transform.position;
		lPos.y = 3.0f;
		transform.position = lPos;
		
		if (mIsGoingToSpawn) {
			if (mReadyForMaxLerp) {
				mDirectionLerp = 0.5f;
			} else {
					mDirectionLerp = 0.1f;
			}

			mTargetPosition = mCharacterSpawnPosition;
			mTargetPosition.y = 0;
			Vector3 lMyPos = transform.position;
			lPos.y = 0;
			// Arrival means a squared horizontal distance of 0.2 or less, about 0.45 units.
			if ((lPos - mTargetPosition).sqrMagnitude <= 0.2f) {
				mIsGoingToSpawn = false;
				Capture();
			}
		} else {
			UpdateWanderTarget();
		}
		
		// Blends the current facing with the raw offset to the target, so small blend values turn
		// the soul slowly.
		Vector3 lDirection = Vector3.Lerp (transform.right, mTargetPosition - transform.position, mDirectionLerp);
		lDirection.y = 0;
		transform.right = lDirection.normalized;
		
		// Speed is the owner's squared distance halved, clamped to 4 through 10: 2 units away
		// gives 2, raised to 4; 5 units gives 12.5, capped at 10.
		mSpeed = (mOwner.transform.position - transform.position).sqrMagnitude / 2.0f;
		mSpeed = Mathf.Max(Mathf.Min(mSpeed, mMaxSpeed), mMinSpeed);
		
		transform.position += transform.right * mSpeed * Time.deltaTime;
	}

	private void UpdateWanderTarget() {
		mWanderTimer += Time.fixedDeltaTime;
		// Every 0.4 to 0.6 seconds a new target is chosen at a random flat offset of up to 1.5
		// from the owner.
		if (mWanderTimer >= mWanderNewTargetDelay) {
			mWanderTimer = 0;
            Vector3 lWander = Random.insideUnitSphere;
            lWander.y = 0;
            lWander *= WANDER_RADIUS;
            mTargetPosition = mOwner.transform.position + lWander;
		}
	}
}
