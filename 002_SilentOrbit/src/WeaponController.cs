/*
 * Base AI that drives one Weapon for the character whose GoalManager sits on this object's parent.
 * Start resets, sets difficulty and derives half the reaction time. Update calls UpdateController
 * every mUpdateDelay seconds while the goal manager is active and the level has started;
 * subclasses decide there when to call UseWeapon, which uses the weapon at once or after a
 * jittered reaction delay.
 */
using UnityEngine;

public class WeaponController : ChainsawBehaviour
{
    #region Public Methods

    protected virtual void Awake()
    {
        mGoalManager = transform.parent.GetComponent<GoalManager>();

        mWeapon = GetComponentInChildren<Weapon>();

        mStringType = GetType().ToString();
    }

    protected virtual void Start()
    {
        Reset();

        // Has to run before the next line, which halves the reaction time it sets.
        SetDifficulty();

        mHalfReactionTime = mReactionTime / 2.0f;
    }

    void Update()
    {
        if (mGoalManager.IsActive && LevelManager.Instance != null && LevelManager.Instance.GameStarted)
        {
            mUpdateDelayTimer += Time.deltaTime;

            if (mUpdateDelayTimer >= mUpdateDelay)
            {
                // Resetting to zero drops any leftover time, so ticks are at least mUpdateDelay
                // apart.
                mUpdateDelayTimer = 0.0f;

                UpdateController();
            }
        }
    }

    protected virtual void UpdateController()
    {
        
    }

    protected virtual void SetDifficulty()
    {
        // Reaction Time

        float lReactionTime = (int)CharacterManager.Instance.AiDifficulty * (int)CharacterManager.Instance.AiDifficulty;

        lReactionTime /= 10.0f;

        // Example: difficulty value 3 gives 0.9, so 0.45..0.9 scaled by 1.5 is 0.675..1.35 s; a
        // value of 0 gives 0 and immediate use.
        mReactionTime = Random.Range(lReactionTime / 2.0f, lReactionTime) * 1.5f;
    }

    public virtual void Reset()
    {
        // Cancels every pending Invoke on this component, including a scheduled use and subclass
        // timers.
        CancelInvoke();
        mIsGonnaUseWeapon = false;

        mUpdateDelayTimer = 0.0f;    

        mWeapon.Reset();
    }

    public virtual void UpgradeWeapon()
    {
        mWeapon.Upgrade();
    }

    protected virtual void UseWeapon()
    {
        // Only one delayed use can be pending; calls made while it is pending are ignored.
        if (mReactionTime > 0.0f && !mIsGonnaUseWeapon)
        {
            mIsGonnaUseWeapon = true;

            // Example: a reaction of 0.8 s waits a random 0.4..1.2 s.
            Invoke("UseWeaponAfterReactionTime", (mReactionTime + Random.Range(-mHalfReactionTime, mHalfReactionTime)));
        }
        else if (mReactionTime <= 0.0f)
        {
            // A zero or negative reaction time uses the weapon at once, with no pending flag.
            mWeapon.Use();
        }
    }
    
    private void UseWeaponAfterReactionTime()
    {
        // A character that died during the delay doesn't use the weapon, but the flag still
        // clears.
        if (mGoalManager.CharacterAI.IsAlive)
        {
            mWeapon.Use();
        }

        mIsGonnaUseWeapon = false;
    }
    #endregion

    #region Public Attributes

    public Weapon Weapon
    {
        get
        {
            return mWeapon;
        }
    }

    public bool IsShootingWeapon
    {
        get
        {
            return mIsShootingWeapon;
        }
    }

    public bool CanSnipe
    {
        get
        {
            return mCanSnipe;
        }
    }

    #endregion

    #region Protected Attributes

    protected Weapon mWeapon;

    protected float mRange;
    protected float mReactionTime;
    protected float mHalfReactionTime;
    protected float mAccuracy;
    protected float mUpdateDelayTimer;

    /// <summary>
    /// Default tick of 0.1 s; subclasses change it in Awake.
    /// </summary>
    protected float mUpdateDelay = 0.1f;

    protected bool mIsGonnaUseWeapon;
    protected bool mIsShootingWeapon;
    protected bool mCanSnipe;

    protected bool mUsingWeapon;
    protected bool mStopUsingWeapon;

    protected string mStringType;

    protected GoalManager mGoalManager;

    #endregion
}
