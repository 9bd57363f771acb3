/*
 * Chooses a secondary goal for an AI character in the soccer mode, skipping the choice while
 * kamikaze is active. On Easy difficulty only, a close enemy triggers a one-second defend lockout.
 * Otherwise a weapon or power-up within a squared distance of 6 is taken. If the primary goal is
 * not SoccerScore, the search widens to a squared distance of 64. No item goal is added while the
 * character is scoring unless an item is that close.
 */
using UnityEngine;

public class SGC_Soccer : SecondaryGoalController
{
    bool mIsInDefenseMode;
    /// <summary>
    /// True when UpdateDefense added a defend goal during this call, so no item goal is added in
    /// the same frame.
    /// </summary>
    bool mTempBool_1;

    public SGC_Soccer()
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
        // UpdateDefense further limits defending to Easy difficulty.
        if (!mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
			mTempBool_1 = UpdateDefense();

		if(!mTempBool_1 && !mIsInDefenseMode && !mIsOccupied)
		{
			// Missing items keep 2000, which fails both the 6 and the 64 tests.
			mWeaponDistanceSqr = 2000;
			mPowerUpDistanceSqr = 2000;

			mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
			if(mClosestWeapon != null)
				mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;

			// This mode passes true as the second argument to FindBestClosestPowerUp.
			mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, true);
			if(mClosestPowerUp != null)
				mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;

			// 6 is a squared distance, about 2.4 units. The power-up wins only when it is strictly
			// nearer than the weapon, so a tie goes to the weapon branch.
			if(mPowerUpDistanceSqr < 6 && mPowerUpDistanceSqr < mWeaponDistanceSqr)
			{
                mChosenClosestPowerUp = mClosestPowerUp;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                SetOccupied();
			}
			else if(mWeaponDistanceSqr < 6)
			{
                mChosenClosestWeapon = mClosestWeapon;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
                SetOccupied();
			}
			else if(mGoalManager.PrimaryGoalType != EPrimaryGoal.SoccerScore)
			{
				// The wider radius of 64 is 8 units. For example, a power-up at 40 and a weapon at
				// 50 gives FindPowerUp. If neither is under 64, no goal is added and SetOccupied
				// is not called.
				if(mPowerUpDistanceSqr < 64 && mPowerUpDistanceSqr < mWeaponDistanceSqr)
				{
                    mChosenClosestPowerUp = mClosestPowerUp;

                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                    SetOccupied();
				}
				else if(mWeaponDistanceSqr < 64)
				{
                    mChosenClosestWeapon = mClosestWeapon;

                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
                    SetOccupied();
				}
			}
		}
	}

	bool UpdateDefense()
	{
        // AIDifficulty must be Easy. The caller already requires it to be below Hard.
        if (DataManager.Instance.AIDifficulty == EAiDifficulty.Easy && mGoalManager.ClosestEnemy != null)
		{
			mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;

			// The limit of 7 is a squared distance. On success, the caller skips item picking for
			// this frame.
			if(mDistanceFromClosestEnemySqr < 7)
			{
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);

				mIsInDefenseMode = true;
                SetNotOccupied();

				// One second later, SetReadyForDefense clears mIsInDefenseMode so UpdateController
				// can pick goals again.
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

		if(mWeaponDistanceSqr > 300)
			weaponGoalPossible = false;

		if(mPowerUpDistanceSqr > 300)
			powerUpGoalPossible = false;

		if(weaponGoalPossible && powerUpGoalPossible)
		{ 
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
