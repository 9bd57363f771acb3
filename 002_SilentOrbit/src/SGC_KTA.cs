/*
 * Chooses a secondary goal for an AI character, but only while the juggernaut power is taken, the
 * character is not the juggernaut and kamikaze is not active. A close enemy triggers a one-second
 * defense lockout, but only below Hard difficulty. Otherwise an item within a threshold is taken,
 * and the threshold grows with the share of destroyed walls. Failing that, ChooseBestSecondaryGoal
 * compares the two item distances and may fall back to attacking a nearby enemy.
 */
using UnityEngine;

public class SGC_KTA : SecondaryGoalController
{
    bool mIsInDefenseMode;
    /// <summary>
    /// True when UpdateDefense issued a defend goal on this same call, so no other goal is picked
    /// in that frame.
    /// </summary>
    bool mTempBool_1;

    public SGC_KTA()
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
        if (mGoalManager.PowerUpControllerAI.IsKamikazeActive || mGoalManager.CharacterAI.IsJuggernautActive || !mGoalManager.JuggernautPower.IsTaken)
            return;

        mTempBool_1 = false;
        if (!mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
			mTempBool_1 = UpdateDefense();

		if(!mTempBool_1 && !mIsInDefenseMode && !mIsOccupied)
		{
			mWeaponDistanceSqr = 2000;
			mPowerUpDistanceSqr = 2000;

			mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
			if(mClosestWeapon != null)
				mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;

			mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, false);
			if(mClosestPowerUp != null)
				mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;
			
			// Scales with DestroyedWallPercent but is never below 5. For example, 0.5 gives 8,
			// while 0.2 gives 3.2, which is raised to 5.
			float distanceTreshold = WallManager.Instance.DestroyedWallPercent * 16;

			distanceTreshold = Mathf.Max(distanceTreshold, 5);

			// The power-up is preferred only when it is strictly nearer than the weapon. Otherwise
			// the weapon is taken if it is inside the threshold.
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
		
		// Items beyond a squared distance of 300 are ruled out. An item that was not found keeps
		// 2000 and is always excluded here.
		if(mWeaponDistanceSqr > 300)
			weaponGoalPossible = false;
		
		if(mPowerUpDistanceSqr > 300)
			powerUpGoalPossible = false;
		
		if(weaponGoalPossible && powerUpGoalPossible)
		{             
			// When both items are within 4 of each other, the choice is random. Random.Range(0,
			// 100) returns 0 to 99, so values 51 to 99 pick the weapon (49 of 100) and the rest
			// pick the power-up.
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
