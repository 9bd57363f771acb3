/*
 * Runs a networked ballista turret as a cycle held in state.currentState. The owner decides every
 * transition, and each peer reacts through OnCurrentStateChanged. On the owner, Update turns the
 * turret toward the closest living enemy. When the turret is ready, FixedUpdate moves it to
 * PreShoot once an enemy is in the aiming cone and either visible or very close. PreShoot
 * animates, and 0.12 s later the owner spawns an IceArrow and notifies the server. Shoot then
 * starts the reload: PreReadyToShoot follows after 7.5 s and ReadyToShoot after another 0.5 s. The
 * team id comes from the inspector or from the additional data; it is written into the state, and
 * the team callback swaps in the team textures.
 */
using System.Collections.Generic;
using UnityEngine;
using Bolt;
using SmoothMoves;

public class IceBallista : EntityBehaviour<IIceBalistaState>, IContainsAdditionalData
{
    private const string SHOOT_ANIM = "Shoot";
    private const string SHOOT_FUNC = "DoShoot";
    private const string PRE_READY_TO_SHOOT = "DoPreReadyToShoot";
    private const string READY_ANIM = "Ready";
    private const string SET_READY_TO_SHOOT = "DoSetReadyToShoot";
    private const string OTHER_OBJECTS = "OtherObjects";
    private const string ARROW_0 = "ballista_arrow_0";
    private const string BASE_0 = "ballista_base_0";
    private const string CENTRE_0 = "ballista_centre_0";
    private const string DROIT_0 = "ballista_droit_0";
    private const string GAUCHE_0 = "ballista_gauche_0";
    private const string ARROW_PREFIX = "ballista_arrow_";
    private const string BALLISTA_PREFIX = "ballista_base_";
    private const string CENTER_PREFIX = "ballista_centre_";
    private const string DROIT_PREFIX = "ballista_droit_";
    private const string GAUCHE_PREFIX = "ballista_gauche_";
    private const string ARROW = "Arrow";
    private const string BASE = "Base";
    private const string CENTER = "Centre";
    private const string BRAS_2 = "Bras2";
    private const string BRAS_1 = "Bras1";
    private const string TEAM_ID = "teamId";
    private const string BALLISTA_TEAM_ID = "BallistaTeamId";
    private const string CURRENT_STATE = "currentState";

    /// <summary>
    /// Stays -1 until set; textures are swapped only for teams 1 and 2.
    /// </summary>
    public int mTeamId = -1;

    protected int mLayerMask;
    private float mShootAngle;
	private RaycastHit mHit;
	private Vector3 mHitPosition;
    private bool mIsReadyToShoot = true;
    private Character mClosestEnemy;
    private List<Character> mEnemies;
    private BoneAnimation mAnimation;
    private ParticleSystem mIceFx;
    private Transform mTransform;
    private Character mTempEnemy;

    public enum EBallistaStates
    {
        PreShoot,
        PreReadyToShoot,
        ReadyToShoot,
    }

    private void Awake()
    {
        mTransform = transform;
        mAnimation = GetComponentInChildren<BoneAnimation>();
        mIceFx = GetComponentInChildren<ParticleSystem>();

        int lGroundsMask = 1024;
        int lEnemiesMask = 256;
        int lWallMask = 512;
        // The raycast in FixedUpdate stops at the first collider on any of these three layers.
        mLayerMask = lGroundsMask | lEnemiesMask | lWallMask;

        // The cone's half-width in degrees: an enemy counts as aimed at when its signed angle lies
        // strictly between -10 and 10.
        mShootAngle = 10;
    }

    public override void Attached()
    {
        base.Attached();
        state.transform.SetTransforms(mTransform);
        state.AddCallback(TEAM_ID, OnTeamSet);

        // A state that is already PreReadyToShoot at attach time is applied directly, because the
        // change callback is registered only on the next line.
        if (state.currentState == (int)EBallistaStates.PreReadyToShoot)
        {
            PreReadyToShoot();
        }
        state.AddCallback(CURRENT_STATE, OnCurrentStateChanged);

        // The owner seeds the replicated team and starts the cycle at PreReadyToShoot.
        if (entity.isAttachedAndOwner())
        {
            state.teamId = mTeamId;
            state.currentState = (int)EBallistaStates.PreReadyToShoot;
        }
    }

    private void OnCurrentStateChanged()
    {
        EBallistaStates lCurrentState = (EBallistaStates)state.currentState;
        switch (lCurrentState)
        {
            case EBallistaStates.PreReadyToShoot:
                PreReadyToShoot();
                break;
            case EBallistaStates.PreShoot:
                PreShoot();
                break;
            case EBallistaStates.ReadyToShoot:
                SetReadyToShoot();
                break;
        }
    }

    private void OnTeamSet()
    {
        mTeamId = state.teamId;
        SetTeamColor();
        mIceFx.Play();
    }

    private void SetTeamColor()
    {
        // The condition reads state.teamId but the names use mTeamId; OnTeamSet copies one into
        // the other just before this. For example, team 2 gives "ballista_base_2".
        if (state.teamId == 1 || state.teamId == 2)
        {
            mAnimation.SwapBoneTexture(ARROW, OTHER_OBJECTS, ARROW_0, OTHER_OBJECTS, ARROW_PREFIX + mTeamId);
            mAnimation.SwapBoneTexture(BASE, OTHER_OBJECTS, BASE_0, OTHER_OBJECTS, BALLISTA_PREFIX + mTeamId);
            mAnimation.SwapBoneTexture(CENTER, OTHER_OBJECTS, CENTRE_0, OTHER_OBJECTS, CENTER_PREFIX + mTeamId);
            mAnimation.SwapBoneTexture(BRAS_2, OTHER_OBJECTS, DROIT_0, OTHER_OBJECTS, DROIT_PREFIX + mTeamId);
            mAnimation.SwapBoneTexture(BRAS_1, OTHER_OBJECTS, GAUCHE_0, OTHER_OBJECTS, GAUCHE_PREFIX + mTeamId);
        }
    }

    private void Update()
    {
        if (entity.isAttachedAndOwner() == false)
        {
            return;
        }

        if (LevelManager.Instance != null && LevelManager.Instance.GameStarted == true)
        {
            if (CharacterManager.Instance != null)
            {
                mClosestEnemy = CharacterManager.Instance.GetClosestEnemyAlive(mTeamId, mTransform.position);
            }

            if (mClosestEnemy != null)
            {
                // Turns at 50 degrees per second in the direction of the signed angle around world
                // up, and holds still within 2 degrees to avoid jitter.
                float leftAngle = Pathfinder2D.Instance.AngleSigned(mTransform.forward, mClosestEnemy.transform.position - mTransform.position, Vector3.up);
                if (Mathf.Abs(leftAngle) >= 2)
                {
                    mTransform.Rotate(leftAngle > 0 ? new Vector3(0f, Time.deltaTime * 50, 0f) : new Vector3(0f, -Time.deltaTime * 50, 0f));
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (entity.isAttachedAndOwner() == false)
        {
            return;
        }

        if (LevelManager.Instance != null && LevelManager.Instance.GameStarted == true && mIsReadyToShoot)
        {
        	mEnemies = CharacterManager.Instance.GetEnemiesAlive(mTeamId);

            for (int lChar = 0; lChar < mEnemies.Count; ++lChar)
            {
                // This angle uses the ballista's own up axis, unlike the world up used for
                // rotation in Update.
                float lAngle = Pathfinder2D.Instance.AngleSigned(mTransform.forward, mEnemies[lChar].transform.position - mTransform.position, mTransform.up);

                if (lAngle > -mShootAngle && lAngle < mShootAngle)
                {

                    // Any enemy within 3 units triggers a shot at once, without the wall check
                    // below.
                    mTempEnemy = CharacterManager.Instance.GetClosestEnemyInRangeAlive(mTeamId, 3, mTransform.position);
                    if (mTempEnemy != null)
                    {
                        // Returns after the first trigger; mIsReadyToShoot stays true until the
                        // state callback runs PreShoot.
                        state.currentState = (int)EBallistaStates.PreShoot;
                        return;
                    }
                    
                    // The raycast's result is not checked; if it hits nothing, mHitPosition keeps
                    // its last value, and when it hits, the position is the collider's transform
                    // rather than the hit point.
                    Physics.Raycast(mTransform.position, mEnemies[lChar].transform.position - mTransform.position, out mHit, 60f, mLayerMask);
                    if (mHit.collider != null) { mHitPosition = mHit.collider.transform.position; }

                    float lHitDistance = (mHitPosition - mTransform.position).sqrMagnitude;
                    float lEnemyDistance = (mEnemies[lChar].transform.position - mTransform.position).sqrMagnitude;

                    // TO SHOOT => no wall or enemy is more close than the wall + 5meters && not so close to the ballista
                    if (lHitDistance > lEnemyDistance - 50 || lEnemyDistance < 36)
                    {
                        state.currentState = (int)EBallistaStates.PreShoot;
                        return;
                    }
                }
            }
        }
    }

    private void PreShoot()
    {
        AudioController.Play(ESound.BallistaShot.ToString(), mTransform.position);
        // Blocks further targeting in FixedUpdate until SetReadyToShoot runs.
        mIsReadyToShoot = false;
        mAnimation.Play(SHOOT_ANIM);

        if (entity.isAttachedAndOwner())
        {
            Invoke(SHOOT_FUNC, 0.12f);
        }
    }

    private void DoShoot()
    {
        // The Euler round trip produces the same rotation as transform.rotation.
        Vector3 lRotationEuler = transform.rotation.eulerAngles;
        Quaternion lRotation = Quaternion.Euler(lRotationEuler);

        ProjectileToken lToken = new ProjectileToken();
        // The arrow reads this entity from the token in its Attached to get its team.
        lToken.weaponPlayer = entity;

        BoltNetwork.Instantiate(BoltPrefabs.IceArrow, lToken, transform.position, lRotation);

        ShootIceBalista lNotif = ShootIceBalista.Create(GlobalTargets.OnlyServer);
        lNotif.balista = entity;
        lNotif.Send();
    }

    public void Shoot()
    {
        if (LevelManager.Instance.GameFinished == false)
        {
            mIceFx.Stop();

            if (entity.isAttachedAndOwner())
            {
                // The owner schedules the 7.5 s reload; once the game has finished, the cycle
                // stops here.
                Invoke(PRE_READY_TO_SHOOT, 7.5f);
            }
        }
    }

    private void DoPreReadyToShoot()
    {
        state.currentState = (int)EBallistaStates.PreReadyToShoot;
    }

    private void PreReadyToShoot()
    {
        if (LevelManager.Instance.GameFinished == false)
        {
            AudioController.Play(ESound.BallistaReload.ToString(), mTransform.position);
            mAnimation.Play(READY_ANIM);

            if (entity.isAttachedAndOwner())
            {
                // The reload animation gets 0.5 s before the state moves to ReadyToShoot.
                Invoke(SET_READY_TO_SHOOT, 0.5f);
            }
        }
    }

    private void DoSetReadyToShoot()
    {
        state.currentState = (int)EBallistaStates.ReadyToShoot;
    }

    private void SetReadyToShoot()
    {
        mIceFx.Play();
        mIsReadyToShoot = true;
    }

    public void AddAdditionalData(Dictionary<string, object> aData)
    {
        // Dictionary.Add throws if the key is already present.
        aData.Add(BALLISTA_TEAM_ID, mTeamId);
    }

    public void FillWithAdditionalData (Dictionary<string, object> aData)
    {
        // Throws if the key is missing or the value is not a boxed int; only the owner pushes the
        // value into the replicated state.
        mTeamId = (int)aData[BALLISTA_TEAM_ID];

        if (entity.isAttachedAndOwner())
        {
            state.teamId = mTeamId;
        }
    }

}
