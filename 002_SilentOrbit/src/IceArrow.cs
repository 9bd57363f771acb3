/*
 * Handles the networked ice arrow that IceBallista spawns. Attached takes the team from the
 * spawning ballista through the attach token, and Activate launches the arrow and casts a ray
 * ahead to find the point where it should land. Impact comes either from a trigger or from Update
 * noticing that the distance to that point has stopped shrinking. OnCollision plays the explosion
 * on every peer, and only the owner asks the server to freeze nearby enemies. Deactivate, run five
 * seconds later, removes the trail, and on the owner it destroys the network entity.
 */
using System.Collections.Generic;
using UnityEngine;
using Bolt;

public class IceArrow : EntityBehaviour<ISimpleProjectileState>, ISimpleProjectile
{
    private const string ICE_EXPLOSION = "IceExplosion";
    private const string DEACTIVATE_FUNC = "Deactivate";
    private const string BALLISTA_ARROW_1 = "ballista_arrow_1";
    private const string BALLISTA_ARROW_2 = "ballista_arrow_2";

    public GameObject mTrailFxPrefab;

    private int mTeamId;
    private float mLastEndPositionDistance;

    private bool mIsHitDone;

    private List<Character> mCharactersHitByExplosion;
    private Vector3 mEndCollisionPosition;
    private RaycastHit mHitInfo;

    protected ParticleSystem mGlowFx;
    protected ParticleSystem mTrailFx;
    private tk2dSprite mVisual;
    private Rigidbody mRigidBody;
    private Collider mCollider;

    private void Awake()
    {
        mRigidBody = GetComponent<Rigidbody>();
        mCollider = GetComponent<Collider>();
        mGlowFx = GetComponentInChildren<ParticleSystem>();
    }

    public override void Attached()
    {
        // Requires the token's weaponPlayer to carry an IceBallista; a missing component makes
        // this throw.
        int lTeamId = (((entity.attachToken as ProjectileToken).weaponPlayer).GetComponent<IceBallista>()).mTeamId;
        Activate(lTeamId);
    }

    public void Activate(int aTeamId)
    {
        mTeamId = aTeamId;
        mRigidBody.isKinematic = false;
        mCollider.enabled = true;
        mRigidBody.velocity= transform.forward * 18;
        mGlowFx.Play();
        // Advancing the glow by one second makes it appear already running at launch.
        mGlowFx.Simulate(1);
        transform.parent = null;
        mIsHitDone = false;
        CreateTrailFX();
        SetEndCollisionPosition();
        // A huge starting distance ensures the first Update comparison never counts as having
        // passed the target.
        mLastEndPositionDistance = 1e10f;

        mVisual = GetComponentInChildren<tk2dSprite>();
        if (mTeamId == 1)
        {
            mVisual.SetSprite(BALLISTA_ARROW_1);
        }
        else if (mTeamId == 2)
        {
            mVisual.SetSprite(BALLISTA_ARROW_2);
        }

        // This gives a five-second lifetime if nothing is hit; OnCollision schedules a second
        // Deactivate of its own.
        Invoke(DEACTIVATE_FUNC, 5f);
    }
    private void CreateTrailFX()
    {
        mTrailFx = (Instantiate(mTrailFxPrefab, transform.position, Quaternion.identity) as GameObject).GetComponent<ParticleSystem>();
        mTrailFx.transform.parent = transform;
        mTrailFx.transform.localPosition = new Vector3(0f, 0f, 0.75f);
        mTrailFx.transform.localRotation = Quaternion.identity;
        mTrailFx.Play();
        mTrailFx.enableEmission = true;
    }

    private void SetEndCollisionPosition()
    {
        int lLayerMasks = 768;

        // The ray starts 2 units ahead along the velocity and reaches 60 units; if it hits
        // nothing, mEndCollisionPosition keeps its previous value.
        if (Physics.Raycast(transform.position + transform.forward * 2, mRigidBody.velocity, out mHitInfo, 60f, lLayerMasks))
        {
            mEndCollisionPosition = mHitInfo.point;
        }
    }

    private void Update()
    {
        if (mIsHitDone == true)
        {
            return;
        }

        // Squared distance suffices for comparison; once it stops decreasing, the arrow has
        // reached or passed the point and explodes.
        float lEndCollisionPosition = (transform.position - mEndCollisionPosition).sqrMagnitude;
        if (lEndCollisionPosition >= mLastEndPositionDistance)
        {
            OnCollision();
        }
        mLastEndPositionDistance = lEndCollisionPosition;
    }

    private void OnTriggerEnter(Collider aCollider)
    {
        if (mIsHitDone == true)
        {
            return;
        }

        // Any non-player collider ends the arrow on every peer; a player collider counts only on
        // the owner, which also reports the enemy hit.
        if (aCollider.tag != Enums.Stringify(ETag.Player) ||
            entity.isAttachedAndOwner())
        {
            if (aCollider.tag == Enums.Stringify(ETag.Player))
            {
                DispatchCollisionEventWithScenario(ESimpleProjectileHitScenario.HitEnemy);
            }

            OnCollision();
        }
    }

    private void DispatchCollisionEventWithScenario(ESimpleProjectileHitScenario aScenario)
    {
        // The event targets only the local peer and is sent unreliably.
        SimpleProjectileHitEvent ev = SimpleProjectileHitEvent.Create(GlobalTargets.OnlySelf, ReliabilityModes.Unreliable);
        ev.projectileId = this.entity.networkId;
        ev.scenario = (int)aScenario;
        ev.Send();
    }

    public void OnProjectileHit(ProjectileHitInfo aEvent)
    {
        OnCollision();
    }

    private void OnCollision()
    {
        mIsHitDone = true;
        // The explosion effect is placed at a fixed height of 3 under the arrow's x and z.
        FXSpawner.Instance.RequestFX(ICE_EXPLOSION, new Vector3(transform.position.x, 3, transform.position.z));
        AudioController.Play(ESound.IceExplosion.ToString(), transform.position);

        if (entity.isAttachedAndOwner())
        {
            // Only the owner queries and sends, so each enemy within 1.5 units gets one freeze
            // request.
            mCharactersHitByExplosion = CharacterManager.Instance.GetEnemiesInRangeAlive(mTeamId, 1.5f, transform.position);

            for (int lCharacter = 0; lCharacter < mCharactersHitByExplosion.Count; ++lCharacter)
            {
                FreezePlayerNotification lEvent = FreezePlayerNotification.Create(GlobalTargets.OnlyServer);
                lEvent.player = mCharactersHitByExplosion[lCharacter].entity;
                lEvent.Send();
            }
        }

        mRigidBody.velocity = Vector3.zero;
        mCollider.enabled = false;

        mTrailFx.Stop();
        // Detaching the stopped trail leaves its remaining particles where they are while the
        // arrow itself is hidden.
        mTrailFx.transform.parent = null;
        mGlowFx.Stop();
        mGlowFx.Clear();
        mVisual.gameObject.SetActive(false);

        Invoke(DEACTIVATE_FUNC, 5f);
    }
    
    private void Deactivate()
    {
        mVisual.gameObject.SetActive(true);
        mCollider.enabled = true;
        // Clears any other pending Deactivate, such as the launch one, so it does not run a second
        // time on a destroyed trail.
        CancelInvoke();
        Destroy(mTrailFx.gameObject);

        // Only the owner may destroy the network entity; other peers just tidy up locally.
        if (entity.isAttachedAndOwner())
        {
            BoltNetwork.Destroy(gameObject);
        }
    }
}
