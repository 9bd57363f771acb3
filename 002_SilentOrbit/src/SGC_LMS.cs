/*
 * Chooses a secondary goal for an AI character on each UpdateController call, unless kamikaze is
 * active. Below Hard difficulty, a close enemy triggers a one-second defense lockout, and goal
 * picking waits until SetReadyForDefense clears it. Otherwise the nearest item within a threshold
 * that grows with destroyed walls is taken. If there is none, ChooseBestSecondaryGoal weighs both
 * items up to a squared distance of 300 and may fall back to attacking a nearby enemy.
 */
using UnityEngine;

public class SGC_LMS : SecondaryGoalController
{
    bool mIsInDefenseMode;
    /// <summary>
    /// Records whether UpdateDefense added a defend goal during this call, which blocks any other
    /// goal in the same frame.
    /// </summary>
    bool mTempBool_1;

    public SGC_LMS()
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

        mTempBool_1 = false;
        if (!mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
			mTempBool_1 = UpdateDefense();

		if(!mTempBool_1 && !mIsInDefenseMode && !mIsOccupied)
		{
			// A distance stays at 2000 when its search returns null, so a missing item fails every
			// threshold test below.
			mWeaponDistanceSqr = 2000;
			mPowerUpDistanceSqr = 2000;

			mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
			if(mClosestWeapon != null)
				mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;

			mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, false);
			if(mClosestPowerUp != null)
				mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;
			
			// The threshold is floored at 5. For example, DestroyedWallPercent 0.25 gives 4, which
			// is raised to 5, and 0.75 gives 12.
			float distanceTreshold = WallManager.Instance.DestroyedWallPercent * 16;

			distanceTreshold = Mathf.Max(distanceTreshold, 5);

			if(mPowerUpDistanceSqr < distanceTreshold && mPowerUpDistanceSqr < mWeaponDistanceSqr)
			{
                mChosenClosestPowerUp = mClosestPowerUp;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                SetOccupied();
			}
			else if(mWeaponDistanceSqr < distanceTreshold)
			{
                mChosenClosestWeapon = mClosestWeapon;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
                SetOccupied();
			}
			else
			{
				ChooseBestSecondaryGoal();
			}
		}
	}

	bool UpdateDefense()
	{             
		if(mGoalManager.ClosestEnemy != null)
		{
			mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;

			// The limit of 7 is a squared distance. SetNotOccupied runs so the defend goal does
			// not leave the controller occupied once the lockout ends.
			if(mDistanceFromClosestEnemySqr < 7)
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);

				mIsInDefenseMode = true;
                SetNotOccupied();
				
				Invoke("SetReadyForDefense", 1);

				return true;
			}
		}

		return false;
	}

	void SetReadyForDefense()
	{
		mIsInDefenseMode = false;
	}

	void ChooseBestSecondaryGoal()
	{             
		bool weaponGoalPossible = true;
		bool powerUpGoalPossible = true;
		
		// The cutoff of 300 also removes any item left at the 2000 value.
		if(mWeaponDistanceSqr > 300)
			weaponGoalPossible = false;
		
		if(mPowerUpDistanceSqr > 300)
			powerUpGoalPossible = false;
		
		if(weaponGoalPossible && powerUpGoalPossible)
		{             
			// Distances within 4 of each other count as a tie. Values 51 to 99 from
			// Random.Range(0, 100) pick the weapon, which is 49 of 100.
			if(Mathf.Abs(mWeaponDistanceSqr - mPowerUpDistanceSqr) < 4)
			{
				if(Random.Range(0, 100) > 50)
				{
                    mChosenClosestWeapon = mClosestWeapon;

                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
                    SetOccupied();
				}
				else
				{
                    mChosenClosestPowerUp = mClosestPowerUp;

                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                    SetOccupied();
				}
				return;
			}
			else if(mWeaponDistanceSqr < mPowerUpDistanceSqr)
			{
				powerUpGoalPossible = false;
			}
			else
			{
				weaponGoalPossible = false;
			}
		}
		if(weaponGoalPossible)
		{
            mChosenClosestWeapon = mClosestWeapon;

            mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
            SetOccupied();
		}
		else if(powerUpGoalPossible)
		{
            mChosenClosestPowerUp = mClosestPowerUp;

            mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
            SetOccupied();
		}
		else if(mGoalManager.ClosestEnemy != null && mDistanceFromClosestEnemySqr < 25 && Random.Range(0, 100) > 30)
		{
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
            SetOccupied();
		}
	}
}
