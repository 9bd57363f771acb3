/*
 * Drives a Bolt-networked character's movement and weapon input. Input comes from an
 * AbstractControls: by default the NetworkControls added in Awake, or the controls named by the
 * control-gained token. On the machine handling the character, FixedUpdate turns input into
 * Rigidbody velocity and facing. It then uses or stops the weapon, or shakes the ice block while
 * frozen, and clears the controls. Update resets dead or not-yet-started characters. Copies
 * neither handled here nor owned mirror the replicated walking flag into their animations, a flag
 * the owner writes in SimulateMovement.
 */
using UnityEngine;
using Bolt;

public class PlayerControls : EntityBehaviour<ICharacterState>
{
    private const string PROCESS_INPUT = "ProcessInput";

    public struct PlayerState
    {
        public Vector3 position;
        public float rotation;
    }

    public bool mIsEnabled;
    public bool mIsFrozen;

    public float interpolationBackTime = 0.1f;

    /// <summary>
    /// The speed actually used is min(mSpeed + mExtraSpeed, mMaxSpeed) * mSpeedFactor. For example,
    /// 6 + 10 extra is capped at 14, and a factor of 0.5 then gives 7.
    /// </summary>
    private float mBaseSpeed = 6;
    private float mMaxSpeed = 14;
    private float mSpeed;
    private float mExtraSpeed;
    private float mSpeedFactor = 1;

    private Vector3 mDirection;

    private Weapon mWeapon;
    protected Character mCharacter;

    /// <summary>
    /// Scratch values, overwritten on each movement step.
    /// </summary>
    private float mTempFloat_1;
    private Vector3 mTempVector3_1;
    private Vector3 mTempVector3_2;

    private AbstractControls mControls;
    private AnimationHandler mAnimations;
    protected Rigidbody mCharacterControl;
    protected Vector3 mVelocity;

    private void Awake()
    {
        mCharacter = GetComponent<Character>();
        mCharacterControl = GetComponent<Rigidbody>();

        // This is the fallback the Controls getter finds when no other controls are assigned.
        gameObject.AddComponent<NetworkControls>();

        mSpeed = mBaseSpeed;
        mWeapon = GetComponentInChildren<Weapon>();
        mAnimations = GetComponentInChildren<AnimationHandler>();
    }

    public override void ControlGained()
    {
        if (entity.hasControl)
        {
            // Without an InputControlsToken the fallback controls stay in use.
            var controlInformation = entity.controlGainedToken as InputControlsToken;

            if (controlInformation != null)
            {
                Controls = ControlsManager.Instance.GetControlsByInstanceId(controlInformation.inputInstanceId);
                // Auto-clear is off while this entity holds control, because FixedUpdate clears
                // the controls itself after reading them. Detached turns it back on.
                Controls.AutoClear = false;
            }
        }
    }

    public override void Detached()
    {
        if (Controls != null)
        {
            Controls.AutoClear = true;
        }

        base.Detached();
    }

    private void HandleWalkingAnimation()
    {
        mAnimations.isWalking = state.isWalking;
    }

    private void Update()
    {
        // The position is reset only where this machine handles the character and the character
        // allows it.
        if (!mCharacter.IsAlive || !LevelManager.Instance.GameStarted)
        {
            if (mCharacter.IsCharacterIsHandledByMe == true && mCharacter.PositionResetable == true)
            {
                mCharacter.ResetPosition();
            }
        }

        // Dead characters are fully stopped and locked, and skip all later input handling.
        if (!mCharacter.IsAlive)
        {
            mVelocity.Set(0, 0, 0);
            mCharacterControl.velocity = Vector3.zero;
            mCharacterControl.angularVelocity = Vector3.zero;
            mCharacterControl.constraints = RigidbodyConstraints.FreezeAll;
            return;
        }

        // don't update if we are not enabled
        if (!mIsEnabled || PauseManager.Instance.IsGamePaused == true)
            return;

        // Remote copies only mirror the walking flag from the replicated state.
        if (!mCharacter.IsCharacterIsHandledByMe && !mCharacter.entity.isOwner)
        {
            HandleWalkingAnimation();
            return;
        }
    }

    private void FixedUpdate()
    {
        // Only the machine handling this character simulates it.
        if (!mCharacter.IsCharacterIsHandledByMe)
        {
            return;
        }

        if (!mIsEnabled || !mWeapon.Character.IsAlive)
        {
            mVelocity.Set(0, 0, 0);
            mCharacterControl.velocity = Vector3.zero;
            mCharacterControl.angularVelocity = Vector3.zero;
            mCharacterControl.constraints = RigidbodyConstraints.FreezeAll;
            return;
        }

        // don't force update if we are not enabled
        if (!mIsEnabled || PauseManager.Instance.IsGamePaused == true)
            return;

        if (mIsFrozen)
            UpdateFrozenWeaponInput();
        else
        {
            SimulateMovement(false);
            UpdateWeaponInput();
        }

        // make sure to clear controls AFTER Update
        mControls.ClearControls();
    }

    private void UpdateFrozenWeaponInput()
    {
        if (Controls.HitAttack == true)
        {
            mCharacter.ShakeIceBlock();
        }
    }

    private void UpdateWeaponInput()
    {
        if (Controls.HitAttack == true)
        {
            mWeapon.Use();
        }
        else if (Controls.HitAttackUp == true)
        {
            mWeapon.StopUse();
        }
    }

    private void SimulateMovement(bool aResimulate)
    {
        Vector2 inputDir = Controls.Direction;

        // A squared magnitude of 0.05 (about 0.22 stick length) is a dead zone. Below it no new
        // velocity is set and the old one keeps decaying.
        if (inputDir.sqrMagnitude > 0.05f)
        {            
            mTempFloat_1 = mSpeed + mExtraSpeed;
            mTempFloat_1 = Mathf.Min(mTempFloat_1, mMaxSpeed) * mSpeedFactor;

            mDirection.Set(inputDir.x, 0, inputDir.y);
            // Normalising makes speed independent of how far the stick is pushed.
            mDirection.Normalize();

            mVelocity = mDirection * mTempFloat_1;

            mTempVector3_1.Set(1, 0, 0);
            mTempVector3_2.Set(0, 1, 0);

            // The yaw is the signed angle from +X to the move direction around +Y.
            transform.rotation = Quaternion.Euler(0, Pathfinder2D.Instance.AngleSigned(mTempVector3_1, mDirection, mTempVector3_2), 0);
            mCharacterControl.constraints = RigidbodyConstraints.None;
        }

        // A velocity that has decayed to almost nothing snaps to zero and locks the body.
        if (mVelocity != Vector3.zero && mVelocity.sqrMagnitude < 0.001f)
        {
            mVelocity = Vector3.zero;
            mCharacterControl.constraints = RigidbodyConstraints.FreezeAll;
        }

        mVelocity.Set(mVelocity.x.TruncateToDecimal(3), mVelocity.y.TruncateToDecimal(3), mVelocity.z.TruncateToDecimal(3));
        mCharacterControl.velocity = mVelocity;
        // The velocity is applied first and then decayed for the next step. With no input, 6
        // becomes 3.6, 2.16, 1.296 and so on, reaching the 0.05 walking cut-off after eight decays
        // (about 0.168).
        mVelocity *= 0.6f;    

        mCharacterControl.angularVelocity = Vector3.zero;

        // Walking is judged on the already decayed velocity.
        mAnimations.isWalking = mVelocity.sqrMagnitude >= 0.05f;
        if (entity.isOwner)
        {
            state.isWalking = mAnimations.isWalking;
        }
    }

    public void Freeze()
    {
        mIsFrozen = true;
    }

    public void Unfreeze()
    {
        mIsFrozen = false;
    }

    public void ClearControls()
    {
        if (Controls != null)
        {
            Controls.ClearControls();
        }
    }

    public void Reset()
    {
        mAnimations.isWalking = false;
        mExtraSpeed = 0;
    }

    public void StopMove()
    {
        mAnimations.isWalking = false;
        mVelocity = Vector3.zero;
        mCharacterControl.constraints = RigidbodyConstraints.FreezeAll;
        mCharacterControl.velocity = mVelocity;
        mCharacterControl.angularVelocity = Vector3.zero;
    }

    public bool IsMoving()
    {
        // The 0.1 threshold (about 0.32 speed) is stricter than the walking cut-off, so the gallop
        // sound can stop while the walk animation still runs.
        if (mVelocity.sqrMagnitude > 0.1f)
        {
            return true;
        }

        return false;
    }

    public void AddSpeed(float aSpeed)
    {
        // Bonuses add up without limit here, but mMaxSpeed caps them when velocity is computed.
        // Reset and ResetSpeed zero them.
        mExtraSpeed += aSpeed;
    }

    public void ResetSpeed()
    {
        mExtraSpeed = 0;
    }

    public void ChangeSpeedFactor(float aSpeedFactor)
    {
        mSpeedFactor = aSpeedFactor;
    }

    public void ChangeWeapon(Weapon aWeapon)
    {
        mWeapon = aWeapon;
    }

    public AbstractControls Controls
    {
        get
        {
            // Falls back lazily to the NetworkControls added in Awake.
            if (mControls == null)
            {
                mControls = GetComponent<NetworkControls>();
            }

            return mControls;
        }
        set
        {
            mControls = value;
        }
    }

    public Vector3 Velocity
    {
        get
        {
            return mVelocity;
        }
    }

    public float CurrentSpeed
    {
        get
        {
            // Neither capped by mMaxSpeed nor scaled by mSpeedFactor.
            return mSpeed + mExtraSpeed;
        }
    }
}
