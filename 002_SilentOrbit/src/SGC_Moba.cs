/*
 * Chooses a secondary goal for an AI character, skipping the choice while kamikaze is active. A
 * close enemy can trigger a one-second defense lockout. No item search is done while the character
 * holds a level 2 Drill. Otherwise an item within a wall-scaled threshold is taken. If there is
 * none, ChooseBestSecondaryGoal runs, but only when the primary target is more than 6 units away.
 * The weapon-versus-power-up comparison matches the other modes, with a 2000 value for anything
 * not found.
 */
using UnityEngine;

public class SGC_Moba : SecondaryGoalController
{
    bool mIsInDefenseMode;
    /// <summary>
    /// True when UpdateDefense added a defend goal during this call, which stops further goal
    /// picking in the same frame.
    /// </summary>
    bool mTempBool_1;

    public SGC_Moba()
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
        // UpdateDefense itself narrows this further to Easy difficulty.
        if (!mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
			mTempBool_1 = UpdateDefense();

		if(!mTempBool_1 && !mIsInDefenseMode && !mIsOccupied)
		{
            // With a level 2 Drill equipped, no weapon or power-up goal is chosen at all.
            if (!(mGoalManager.CharacterAI.PowerUpController.CurrentWeaponType == EPowerUp.Drill && mGoalManager.CharacterAI.PowerUpController.CurrentWeaponLevel == 2))
            {
                mWeaponDistanceSqr = 2000;
                mPowerUpDistanceSqr = 2000;

                mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
                if (mClosestWeapon != null)
                    mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;

                // Unlike some other modes, this passes true as the second argument to
                // FindBestClosestPowerUp.
                mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, true);
                if (mClosestPowerUp != null)
                    mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;

                // Floored at 5. For example, DestroyedWallPercent 0.5 gives 8.
                float distanceTreshold = WallManager.Instance.DestroyedWallPercent * 16;

                distanceTreshold = Mathf.Max(distanceTreshold, 5);

                if (mPowerUpDistanceSqr < distanceTreshold && mPowerUpDistanceSqr < mWeaponDistanceSqr)
                {
                    mChosenClosestPowerUp = mClosestPowerUp;

                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                    SetOccupied();
                }
                else if (mWeaponDistanceSqr < distanceTreshold)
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
	}

    bool UpdateDefense()
    {
        // Only Easy bots defend in this mode.
        if (DataManager.Instance.AIDifficulty == EAiDifficulty.Easy && mGoalManager.ClosestEnemy != null)
        {
            mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;

            if (mDistanceFromClosestEnemySqr < 7)
            {
                mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);

                mIsInDefenseMode = true;
                SetNotOccupied();

                // SetReadyForDefense runs one second later and clears mIsInDefenseMode. Until
                // then, UpdateController picks no goals.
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
		// The current primary goal must be a PG_GoToTarget, otherwise the as cast yields null. A
		// squared distance of 36 is 6 units, and no item detour is made once the target is that
		// close.
		if((mGoalManager.CurrentPrimaryGoal as PG_GoToTarget).GetTargetDistanceSqr() <= 36)
			return;

		bool weaponGoalPossible = true;
		bool powerUpGoalPossible = true;
		
		// Beyond a squared distance of 300 an item is not considered, and 2000 for a missing item
		// always exceeds it.
		if(mWeaponDistanceSqr > 300)
			weaponGoalPossible = false;
		
		if(mPowerUpDistanceSqr > 300)
			powerUpGoalPossible = false;
		
		if(weaponGoalPossible && powerUpGoalPossible)
		{             
			// Near-equal distances (a gap under 4) are settled by a roll. Values 51 to 99 pick the
			// weapon.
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
        else if (mGoalManager.ClosestEnemy != null && mDistanceFromClosestEnemySqr < 25 && Random.Range(0, 100) > 99)
        {
            mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
            SetOccupied();
        }
	}
}
