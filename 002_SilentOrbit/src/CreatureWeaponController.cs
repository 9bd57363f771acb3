using UnityEngine;

/// <summary>
/// Base class for a creature's weapon logic. It sits on a child of the creature and finds the goal
/// manager and weapon through its parent. While the goal manager is active, UpdateController runs
/// every 0.1 seconds for subclasses to override. Subclasses fire through UseWeapon, which fires at
/// once or after a difficulty-based delay.
/// </summary>
public class CreatureWeaponController : ChainsawBehaviour
{
    #region Protected Members
    protected float mUpdateDelay = 0.1f;

    protected CreatureWeapon mWeapon;
    protected float mRange;
    protected float mReactionTime;
    protected float mHalfReactionTime;
    protected float mAccuracy;

    protected float mUpdateDelayTimer;
    protected bool mIsGonnaUseWeapon;

    protected CreatureGoalManager mGoalManager;
    #endregion

    #region Main Methods
    protected virtual void Awake()
    {
        mGoalManager = transform.parent.GetComponent<CreatureGoalManager>();
		mWeapon = transform.parent.GetComponentInChildren<CreatureWeapon>();
    }

    protected virtual void Start()
    {
        Reset();
        SetDifficulty();
        // Computed after SetDifficulty, because it depends on the reaction time set there.
        mHalfReactionTime = mReactionTime / 2;
    }

    protected virtual void Update()
    {
        if (mGoalManager.IsActive)
        {
            mUpdateDelayTimer += Time.deltaTime;

            if (mUpdateDelayTimer >= mUpdateDelay)
            {
                mUpdateDelayTimer = 0.0f;
                UpdateController();
            }
        }
    }
    #endregion

    #region Protected Methods
    protected virtual void UpdateController()
    {
    }

    protected virtual void SetDifficulty()
    {
        // For a difficulty value n, div = n*n/10. For example, n = 2 gives 0.4, so the reaction
        // time is a random value between 0.2 and 0.4, times 1.5, which is between 0.3 and 0.6
        // seconds. A value of 0 gives 0, so the weapon fires immediately.
        float div = (((int)CharacterManager.Instance.AiDifficulty) * ((int)CharacterManager.Instance.AiDifficulty)) / 10f;
        mReactionTime = Random.Range(div / 2.0f, div) * 1.5f;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Resets the tick timer and the weapon, but not a pending delayed use.
    /// </summary>
    public virtual void Reset()
    {
        mUpdateDelayTimer = 0.0f;

        mWeapon.Reset();
    }

    protected virtual void UseWeapon()
    {
        if (mReactionTime > 0)
        {
            if (mIsGonnaUseWeapon)
                return;
            mIsGonnaUseWeapon = true;
            // Jitter of ±half the reaction time, so the real delay runs from 0.5 to 1.5 times it.
            // While one is pending, later calls are ignored.
            Invoke("UseWeaponAfterReactionTime", mReactionTime + Random.Range(-mHalfReactionTime, mHalfReactionTime));
        }
        else
        {
            mWeapon.Use();
        }
    }

    private void UseWeaponAfterReactionTime()
    {
        // A creature that died during the wait does not fire. The pending flag is cleared either
        // way so a later call can schedule again.
        if ( mGoalManager.Creature.IsAlive )
        {
			mWeapon.Use();
		}

        mIsGonnaUseWeapon = false;
    }

    #endregion


    #region Properties
    public CreatureWeapon Weapon
    {
        get { return mWeapon; }
    }
    #endregion
}
