/*
 * Chooses a secondary goal for an AI character on each UpdateController call. If an enemy is very
 * close and difficulty is below Hard, the character defends and is locked out for one second.
 * Otherwise it attacks the enemy when the enemy is no farther than the best weapon and power-up,
 * and if not, it goes for whichever item is nearer.
 */
using UnityEngine;

public class SGC_JailBreak : SecondaryGoalController
{ 
    /// <summary>
    /// Set by UpdateDefense and cleared one second later by SetReadyForDefense through Invoke.
    /// While it is true, UpdateController neither defends again nor picks another goal.
    /// </summary>
    bool mIsInDefenseMode;
    bool mIsDefenseActivated;

    public SGC_JailBreak()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    } 

    protected override void UpdateController()
    {
        if (mGoalManager.PowerUpControllerAI.IsKamikazeActive)
            return;

        // Computed before UpdateDefense because UpdateDefense reads this field without recomputing
        // it. With no enemy the old value remains, but every read of it is behind a ClosestEnemy
        // null check.
        if (mGoalManager.ClosestEnemy != null)
            mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;

        mIsDefenseActivated = false;
        if(!mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
            mIsDefenseActivated = UpdateDefense();

        mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
        mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, true);

        if (!mIsDefenseActivated && !mIsInDefenseMode && !mIsOccupied)
        {
            // Reset to 2000 on each pass. A distance stays at 2000 when its search returns null,
            // so a missing item loses every comparison below.
            mWeaponDistanceSqr = 2000;
            mPowerUpDistanceSqr = 2000;

            if (mClosestWeapon != null)
            {
                mChosenClosestWeapon = mClosestWeapon;
                mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;
            }

            if(mClosestPowerUp != null)
            {
                mChosenClosestPowerUp = mClosestPowerUp;
                mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;
            }

            if (mGoalManager.ClosestEnemy != null)
            {
                // The enemy wins ties. For example, enemy 50, weapon 80 and no power-up (2000): 50
                // <= 80 and 50 <= 2000, so KillEnemy is chosen.
                if (mDistanceFromClosestEnemySqr <= mWeaponDistanceSqr && mDistanceFromClosestEnemySqr <= mPowerUpDistanceSqr)
                {
                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
                    SetOccupied();
                }
                else
                    FindBestPowerUp();

            }
            else
                FindBestPowerUp();
        }

    }

    void FindBestPowerUp()
    {
        // Ties go to the weapon, including when neither item was found and both distances are
        // still 2000.
        if (mPowerUpDistanceSqr < mWeaponDistanceSqr)
            mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
        else
            mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);

        SetOccupied();
    }

	bool UpdateDefense()
	{             
		// The limit of 7 is a squared distance, about 2.6 units.
		if(mGoalManager.ClosestEnemy != null && mDistanceFromClosestEnemySqr < 7)
		{
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);

			mIsInDefenseMode = true;
            SetNotOccupied();
			
			Invoke("SetReadyForDefense", 1);

			return true;
		}

		return false;
	}

	void SetReadyForDefense()
	{
		mIsInDefenseMode = false;
	}
}
