/*
 * A hittable creature with life that flashes red when hit and dies at zero life. Init wires the
 * child components once, so both Awake and Activate can call it. Activate restores life and
 * registers with HittableManager. OnHit subtracts damage, and Kill hides the object, reports to
 * the parent nest, spawns effects and unregisters. SetParentNest must be called before Kill.
 */
using UnityEngine;
using SmoothMoves;

public class Creature : ChainsawBehaviour, IHitable
{
    #region Public Members
    public ECreatureType mType;

    public float mLife = 1.0f;
    public float mSpeed = 8.0f;
    public float mTurnSpeed = 0.8f;
    #endregion

    #region Private Members
    private float mCurrentLife;
    private bool mIsAlive;
    /// <summary>
    /// Set for 0.05 seconds after a non-lethal hit; further hits in that window are ignored.
    /// </summary>
    private bool mIsHit;
    private bool mIsInit;

    // Protected Members
    protected CreatureGoalManager mGoalManager;
    protected CreatureWeapon mWeapon;
    private Nest mParentNest;
    protected CreatureAnimationHandler mAnimHandler;
    private CreatureHitable mExtraHitable;

    private BoneAnimation mAnimation;

    private string mHitSoundName;
    private string mDieSoundName;
    #endregion

    #region Main Methods
    protected virtual void Awake()
    {
        Init();
    }

    /// <summary>
    /// Guarded so the components are fetched once, whichever of Awake or Activate runs first.
    /// </summary>
    private void Init()
    {
        if (!mIsInit)
        {
            mIsInit = true;

            mGoalManager = GetComponent<CreatureGoalManager>();
            mWeapon = GetComponentInChildren<CreatureWeapon>();
            mAnimHandler = GetComponentInChildren<CreatureAnimationHandler>();
            mExtraHitable = GetComponentInChildren<CreatureHitable>();
            mAnimation = GetComponentInChildren<BoneAnimation>();
            mAnimation.updateColors = true;
            mWeapon.InitializeForCreature(this);
            mAnimHandler.Init();

            // Sound names come from the type name; for example, Wolf gives "WolfHit" and
            // "WolfDie".
            mHitSoundName = mType.ToString() + "Hit";
            mDieSoundName = mType.ToString() + "Die";
        }
    }

    protected virtual void Start()
    {
        mWeapon.AttachToVisual(mAnimHandler.BoneAnimation);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Goals, life, animation state and the extra hittable are all restored, so a deactivated
    /// creature can be reused.
    /// </summary>
    public void Activate()
    {
        Init();

        mGoalManager.Activate();
        mCurrentLife = mLife;
        mIsAlive = true;
        mAnimHandler.Reset();

        if (mExtraHitable != null)
        {
            mExtraHitable.Activate(this);
        }

        HittableManager.Instance.RegisterHittable(this);
    }

    public void SetParentNest(Nest aNest)
    {
        mParentNest = aNest;
    }

    /// <summary>
    /// The alive check makes repeated kills do nothing. The parent nest is dereferenced, so it must
    /// be set.
    /// </summary>
    public void Kill()
    {
        if (mIsAlive)
        {
            AudioController.Play(mDieSoundName, transform.position);

            mIsAlive = false;
            mParentNest.CreatureKilled(this);
            mParentNest = null;
            gameObject.SetActive(false);

            FXSpawner.Instance.RequestFX(EFX.PLAYER_DEATH.Name, transform.position);
            SkeletonDispenser.Instance.SpawnSkeletonInPlace(transform);

            HittableManager.Instance.UnregisterHittable(this);

            if (mExtraHitable != null)
            {
                mExtraHitable.Deactivate();
            }
        }
    }

    /// <summary>
    /// Hits are ignored without an attacking character. Example: life 1 and damage 1 reach 0 and
    /// kill; life 3 and damage 1 flash red.
    /// </summary>
    public virtual void OnHit(Character aCharacter, EPowerUp aType, int aDamage)
    {
        if (mIsAlive && aCharacter != null && !mIsHit)
        {
            mCurrentLife -= aDamage;

            if (mCurrentLife <= 0)
            {
                Kill();
            }
            else
            {
                mIsHit = true;
                mAnimation.SetMeshColor(Color.red);
                AudioController.Play(mHitSoundName, transform);
                Invoke("ResetHit", 0.05f);
            }
        }
    }

    private void ResetHit()
    {
        mAnimation.SetMeshColor(Color.white);
        mIsHit = false;
    }
    #endregion

    #region Properties
    public bool IsAlive
    {
        get { return mIsAlive; }
    }

    public CreatureGoalManager GoalManager
    {
        get { return mGoalManager; }
    }

    public CreatureAnimationHandler AnimHandler
    {
        get { return mAnimHandler; }
    }

    public CreatureWeapon Weapon
    {
        get { return mWeapon; }
    }
    #endregion
}
