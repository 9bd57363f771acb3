/*
 * A networked lightning projectile that flies straight, chains to the next enemy or creature after
 * each hit, and stops on any other contact. Only the entity owner runs its physics and deals
 * damage; other peers keep the rigidbody kinematic and follow the synced transform. Hit effects
 * travel as a SpecialProjectileHitNotification to every peer, whose OnEvent plays the sound and
 * particles. The trail effect is created once the position is known: at once on the owner, and on
 * other peers when the synced firstUpdate flag turns true. After a wall hit, the side that spawned
 * the bolt deactivates it two seconds later, and LightningBoltManager destroys the entity.
 */
using UnityEngine;
using Bolt;
using Smooth.Slinq;

public class LightningBolt : Bolt.EntityEventListener<ISyncedProjectileState> {

    public GameObject boltTrailFx;

    private const string FIRST_UPDATE = "firstUpdate";
    /// <summary>
    /// This is the travel speed in units per second, used for the first shot and for every
    /// redirect.
    /// </summary>
    private int mSpeed = 22;

    private LightningStaff mStaff;
    private Character mTempCharacter;
    private bool mIsActive;
    private bool mHasHitWall;
    private ParticleSystem mTrailFx;
    private Rigidbody mRigidBody;
    private Collider mCollider;
    private Character mShooter;
    private Creature mTempCreature;
    private bool mGoodPlacementDone;

    void Awake() {
        mRigidBody = GetComponent<Rigidbody>();
        mCollider = GetComponent<Collider>();
    }

    public override void Attached() {
        base.Attached();

        // This binds the synced transform state to this object's transform.
        state.transform.SetTransforms(transform, transform);

        // The token carries the shooter's entity. mShooter's colour tints both the trail and the
        // hit effects.
        var aToken = entity.attachToken as ProjectileToken;
        mShooter = (aToken.weaponPlayer.GetComponent<Character>());
        // Proxies are moved by the synced transform, so their rigidbody stays kinematic.
        mRigidBody.isKinematic = !entity.isOwner;
        mHasHitWall = false;
        mIsActive = true;

        if(entity.isOwner) {
            GoodPositioningDone();
            mGoodPlacementDone = true;
        }
        else {
            // If the first synced update has already arrived, the trail is created now. Otherwise
            // it waits for the firstUpdate callback.
            if(state.firstUpdate) {
                GoodPositioningDone();
                mGoodPlacementDone = true;
            }
            else {
                state.AddCallback(FIRST_UPDATE, OnFirstUpdateDone);
            }
        }
    }

    public override void Detached() {
        base.Detached();

        // Every particle system under the bolt is stopped, then the trail is destroyed so nothing
        // remains after the entity detaches.
        var aParticleSystems = GetComponentsInChildren<ParticleSystem>().Slinq();
        aParticleSystems.ForEach(delegate(ParticleSystem system) {
            system.Stop(true);
        });

        if(mTrailFx != null) {
            mTrailFx.Clear(true);
            Destroy(mTrailFx.gameObject);
            mTrailFx = null;
        }

        mGoodPlacementDone = false;
    }

    private void OnFirstUpdateDone() {

        // The callback fires on any change of firstUpdate. It acts only once the flag is true and
        // then unregisters, so the trail is created once.
        if(!state.firstUpdate) {
            return;
        }

        state.RemoveCallback(FIRST_UPDATE, OnFirstUpdateDone);
        GoodPositioningDone();
        mGoodPlacementDone = true;
    }

    private void GoodPositioningDone() {
        // The trail is parented to the bolt so it follows the bolt in flight, and it is tinted
        // with the shooter's colour.
        GameObject aLightningTrailFx = Instantiate(boltTrailFx, transform.position, boltTrailFx.transform.rotation) as GameObject;
        aLightningTrailFx.transform.parent = transform;
        mTrailFx = aLightningTrailFx.GetComponent<ParticleSystem>();
        mTrailFx.startColor = ColorUtil.GetColor(mShooter);
        mTrailFx.Play();
    }

    public void Activate(LightningStaff aStaff) {
        // mStaff is assigned only here. LightningBoltManager calls this right after instantiating
        // the bolt on the creating side.
        mStaff = aStaff;
        mRigidBody.isKinematic = false;
        mCollider.enabled = true;
        mHasHitWall = false;
        mIsActive = true;
        // The bolt fires along the wielder's facing; for example, right (1,0,0) gives velocity
        // (22,0,0).
        mRigidBody.velocity = mStaff.Character.transform.right * mSpeed;
    }

    private void OnTriggerEnter(Collider aCollider) {
        if(!mIsActive) {
            return;
        }

        mTempCharacter = aCollider.gameObject.GetComponent<Character>();
        if(mTempCharacter != null) {
            // Only the owner applies damage, and the shooter's own character is ignored.
            if(entity.isOwner && mTempCharacter != mStaff.Character) {

                bool aSameTeam = mStaff.Character != null && mTempCharacter.TeamId == mStaff.Character.TeamId;

                if(!aSameTeam) {
                    //HIT PLAYER!!!
                    mStaff.HitTarget(aCollider.gameObject);

                    // To chain, the bolt turns toward the nearest living enemy other than the one
                    // just hit, flattened to the ground plane, at full speed. With no such enemy
                    // it keeps its course.
                    mTempCharacter = CharacterManager.Instance.GetClosestEnemyAliveExceptSpecificCharacter(mStaff.Character.TeamId, transform.position, mTempCharacter);
                    if(mTempCharacter != null) {
                        Vector3 aVelocity = mTempCharacter.transform.position - transform.position;
                        aVelocity.y = 0;
                        aVelocity.Normalize();
                        transform.right = aVelocity;
                        mRigidBody.velocity = aVelocity * mSpeed;
                    }
                }

                // This is sent even when the character is a teammate, so passing through allies
                // still shows the hit effect on every peer.
                RequestPlayHitFX(false);
            }
        }
        else if(aCollider.gameObject.layer.Equals(21)){
            //Hitting Eye
            if(!entity.isOwner) {
                return;
            }
            // Objects on layer 21 are damaged through the staff, then the bolt turns toward the
            // closest creature from CreatureManager.
            mStaff.HitTarget(aCollider.gameObject);

            mTempCreature = CreatureManager.Instance.GetClosestCreature(transform.position); //FIND eye
            if(mTempCreature != null) {
                Vector3 aVelocity = mTempCreature.transform.position - transform.position;
                aVelocity.y = 0;
                aVelocity.Normalize();
                transform.right = aVelocity;
                mRigidBody.velocity = aVelocity * mSpeed;
            }

            RequestPlayHitFX(false);
        }
        else if(!mHasHitWall) {
            // Any other collider stops the bolt locally on the peer that sees the contact, and
            // mHasHitWall keeps this to a single time.
            OnHitWall();
            PlayHitFx(transform.position);
        }
    }

    private void RequestPlayHitFX(bool aHitWall) {
		// EntityTargets.Everyone includes the sender, so OnEvent plays the sound and effect on
		// this peer too.
		SpecialProjectileHitNotification aHitEvent = SpecialProjectileHitNotification.Create(entity, EntityTargets.Everyone);
        aHitEvent.position = transform.position;
        aHitEvent.hitWall = aHitWall;
        aHitEvent.Send();
    }

    private void PlayHitFx(Vector3 aPosition) {
        // The effect height is fixed at y = 2 whatever position the event carries.
        aPosition.y = 2.0f;
        var aFx = FXSpawner.Instance.RequestFX(EFX.LIGHTNING_HIT_FX.Name, aPosition);
        var aSystems = aFx.GetComponentsInChildren<ParticleSystem>();

        Color aColor = ColorUtil.GetColor(mShooter);

        for (int i = 0; i < aSystems.Length; i++) {
            aSystems[i].startColor = aColor;
        }

        // Every system gets the colour, but only the first one found is started explicitly.
        aSystems[0].Play();
    }

    protected void OnHitWall() {
        // This runs once per flight, whether it comes from a local contact or from a hitWall
        // event.
        if (!mHasHitWall) {
            AudioController.Play(ESound.StaffHit.ToString(), transform);
            if(entity.isOwner) {
                // Only the owner zeroes the velocity; proxies simply become kinematic.
                mRigidBody.velocity = Vector3.zero;
            }
            mRigidBody.isKinematic = true;
            mCollider.enabled = false;
            mHasHitWall = true;
            mIsActive = false;

            var aParticleSystems = GetComponentsInChildren<ParticleSystem>().Slinq();
            aParticleSystems.ForEach(delegate(ParticleSystem system) {
                system.Stop(true);
            });

            //INVOKE THIS ONE ! COZ USE PARTICLE ONLY PROBLEM ACTIVATE DEACTIVATE BEFORE PARTICLE END etc..
            if(mStaff != null && mStaff.Character.IsCharacterIsHandledByMe) {
                // This is scheduled only where the wielder is handled locally, which is the side
                // that instantiated the bolt.
                Invoke("Deactivate", 2.0f);
            }
        }
    }

    public override void OnEvent(SpecialProjectileHitNotification evnt) {
        // A wall event runs the same stop logic as a local wall contact, while any other hit only
        // plays the impact sound.
        if(evnt.hitWall) {
            OnHitWall();
        }
        else {
            AudioController.Play(ESound.StaffHit.ToString(), transform.position, null);
        }

        PlayHitFx(evnt.position);
    }

    private void Deactivate() {
        if (mTrailFx != null) {
            mTrailFx.Clear(true);
            Destroy(mTrailFx.gameObject);
        }
        mTrailFx = null;

        mIsActive = false;

        // Pending Invoke calls are cancelled before the manager destroys the networked entity.
        CancelInvoke();
        LightningBoltManager.Instance.DeactivateLightningBolt(this);
    }

    /// <summary>
    /// This is false after a wall hit or Deactivate, and OnTriggerEnter ignores contacts while it
    /// is false.
    /// </summary>
    public bool IsActive { get { return mIsActive; } }
}
