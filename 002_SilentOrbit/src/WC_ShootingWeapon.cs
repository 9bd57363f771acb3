/*
 * Base AI for ranged weapons. It ticks every 0.05 s with a raycast mask over layers 8, 9 and 10, a
 * 60-unit range and a 50° cone. While the weapon is idle each tick scans living enemies; for one
 * inside the cone it fires at once if any enemy is within 3 units. Otherwise every second cone
 * detection raycasts toward that enemy to refresh mHitPosition, and it fires when the hit lies
 * about as far as the enemy or the enemy is close. A near match also arms a half-second snipe mode
 * in which cone targets are fired at without the distance test.
 */
using UnityEngine;
using System.Collections.Generic;

public class WC_ShootingWeapon : WeaponController
{
    #region Public Methods

    protected override void Awake()
    {
        base.Awake();

        // Exposed through IsShootingWeapon.
        mIsShootingWeapon = true;

        mUpdateDelay = 0.05f;

        int lLayerMaskCharacters = 1 << 10;
        int lLayerMaskPowerups = 1 << 8;
        int lLayerMaskWalls = 1 << 9;

        // Bits 8, 9 and 10 give a mask of 256 + 512 + 1024 = 1792.
        mLayerMask = lLayerMaskCharacters | lLayerMaskPowerups | lLayerMaskWalls;
    }

    protected override void SetDifficulty()
    {
        base.SetDifficulty();

        // Quarters the base reaction time. Example: if the difficulty value is 2, the base gives
        // 0.3..0.6 s and this gives 0.075..0.15 s.
        mReactionTime /= 4.0f;

        // Matches the 60-unit raycast length used in UpdateController.
        mRange = 20.0f * 3;

        mShootAngle = 50;
    }

    public override void Reset()
    {
		base.Reset();

        // The hit position starts at the goal manager itself until the first raycast replaces it.
        mHitPosition = mGoalManager.transform.position;

        mCanSnipe = false;
        mIsSnipeModeReady = false;
	}

    protected override void UpdateController()
    {
        if (!mWeapon.IsBeingUsed)
        {
            // Find all Enemies Alive

            mEnemies = CharacterManager.Instance.GetEnemiesAlive(mWeapon.Character.TeamId);

            // See If any enemy is inside our lenght angle cone

            for (int i = 0; i < mEnemies.Count; i++)
            {
                // The signed angle from the character's right vector to the enemy, about the
                // forward axis, is compared with ±mShootAngle.
                float lAngle = Pathfinder2D.Instance.AngleSigned(mWeapon.Character.transform.right, mEnemies[i].transform.position - mWeapon.Character.transform.position, mWeapon.Character.transform.forward);

                if (lAngle > -mShootAngle && lAngle < mShootAngle)
                {
                    // See if any enemy is close by

                    mTempEnemy = CharacterManager.Instance.GetClosestEnemyInRangeAlive(mGoalManager.CharacterAI.TeamId, 3, mGoalManager.transform.position);

                    // An enemy within 3 units fires without any wall test.
                    if (mTempEnemy != null)
                    {
                        UseWeapon();

                        // Ends the scan for this tick.
                        return;
                    }

                    mUpdateCount++;

                    // Raycasts only every second cone detection; mUpdateCount starts at 2 so the
                    // first one raycasts.
                    if (mUpdateCount >= 2)
                    {
                        Physics.Raycast(mWeapon.Character.transform.position, mEnemies[i].transform.position - mWeapon.Character.transform.position, out mHit, 20.0f * 3, mLayerMask);

                        // When the ray hits nothing, mHit has no collider and mHitPosition keeps
                        // its old value.
                        if (mHit.collider != null)
                        {
                            // Uses the hit collider's transform position, not the exact hit point.
                            mHitPosition = mHit.collider.transform.position;
                        }

                        mUpdateCount = 0;
                    }

                    // See If there is A WALL

                    if (mIsSnipeModeReady)
                    {
                        // Snipe mode fires at cone targets without the distance test until
                        // ResetSnipeMode runs.
                        UseWeapon();
                    }
                    else
                    {
                        mCanSnipe = false;

                        float lDistanceToTarget = (mHitPosition - mWeapon.Character.transform.position).sqrMagnitude;
                        float lDistanceToEnemy = (mEnemies[i].transform.position - mWeapon.Character.transform.position).sqrMagnitude;

                        // Squared distances. Example: an enemy at 10 (100) and a hit at 8 (64): 64
                        // > 50 passes but 64 > 96 fails, so it fires without snipe; a hit at 10
                        // gives 100 > 96 and arms snipe.
                        if (lDistanceToTarget > lDistanceToEnemy - 50 || lDistanceToEnemy < 6 * 6)
                        {
                            if (lDistanceToTarget > lDistanceToEnemy - (2 * 2))
                            {
                                mCanSnipe = true;
                                mIsSnipeModeReady = true;

                                // Reset's CancelInvoke also cancels this clear.
                                Invoke("ResetSnipeMode", 0.5f);
                            }

                            UseWeapon();
                        }
                    }
                }
            }
        }
    }

    private void ResetSnipeMode()
    {
        mIsSnipeModeReady = false;
    }

    /// <summary>
    /// Setting the count to 99 makes the next cone detection raycast, and a hit there replaces the
    /// forced position.
    /// </summary>
    public void ForceHitPosition(Vector3 aHitPosition)
    {
        mHitPosition = aHitPosition;
        mUpdateCount = 99;
    }

    #endregion

    #region Protected Attributes    

    // Weapon

    protected float mShootAngle;
    /// <summary>
    /// List of living enemies, refreshed each tick and reused by subclasses.
    /// </summary>
    protected List<Character> mEnemies;
    protected RaycastHit mHit;
    /// <summary>
    /// Passed to Physics.Raycast; subclasses narrow it in Awake.
    /// </summary>
    protected int mLayerMask;    
    
    protected Vector3 mHitPosition;

    private bool mIsSnipeModeReady;

    // Auxiliar

    protected Character mTempEnemy;
    /// <summary>
    /// Starts at 2 so the first cone detection raycasts at once.
    /// </summary>
    protected int mUpdateCount = 2;

    #endregion
}
