/*
 * Chooses a secondary goal for an AI character in the soul-collecting mode, skipping the choice
 * while kamikaze is active. Below Hard difficulty, a close enemy triggers a one-second defense
 * lockout. Otherwise an item within a squared distance of 10 is taken. With fewer than 2 souls,
 * ChooseBestSecondaryGoal may run, based on how the item distances compare with the distance back
 * to the spawn point. Every pass that reaches item picking ends with SetOccupied.
 */
using UnityEngine;

public class SGC_SoulHunter : SecondaryGoalController
{
    bool mIsInDefenseMode;

    /// <summary>
    /// Filled once in Start from SpawnPointManager using the character's Id, so it must be set
    /// before UpdateController reads it.
    /// </summary>
    Vector3 mSpawnPosition;

    public SGC_SoulHunter()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();

        mSpawnPosition = SpawnPointManager.Instance.GetSpawnPosition(mGoalManager.CharacterAI.Id);
    }

	protected override void UpdateController()
	{
        if (mGoalManager.PowerUpControllerAI.IsKamikazeActive)
            return;

		bool tempBool_1 = false;
        if (!mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
			tempBool_1 = UpdateDefense();

		if(!tempBool_1 && !mIsInDefenseMode && !mIsOccupied)
		{
			mWeaponDistanceSqr = 2000;
			mPowerUpDistanceSqr = 2000;
			
			mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
			if(mClosestWeapon != null)
				mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;
			
			mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, false);
			if(mClosestPowerUp != null)
				mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;
			
			// The limit of 10 is inclusive here. A missing item keeps 2000 and cannot pass.
			if(mPowerUpDistanceSqr <= 10 && mPowerUpDistanceSqr < mWeaponDistanceSqr)
			{
                mChosenClosestPowerUp = mClosestPowerUp;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                SetOccupied();
			}
			else if(mWeaponDistanceSqr <= 10)
			{
                mChosenClosestWeapon = mClosestWeapon;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
                SetOccupied();
			}
			else if(mGoalManager.CharacterAI.SoulHunter.SoulCount < 2)
			{
				// Measured from this object's transform to the spawn point stored in Start.
				float spawnPointDistanceSqr = (mSpawnPosition - this.transform.position).sqrMagnitude;
				
				// Chooses when either item is nearer than the spawn point, or else on a roll of 0
				// to 49, which is 50 of 100 values.
				if(mWeaponDistanceSqr < spawnPointDistanceSqr || mPowerUpDistanceSqr < spawnPointDistanceSqr || Random.Range(0, 100) < 50)
				{
					ChooseBestSecondaryGoal();
				}
			}
            // Runs whenever this block is entered, even when no goal was added. For example, with
            // 2 souls and no item within 10, the controller becomes occupied with no new goal.
            SetOccupied();
		}
	}

    bool UpdateDefense()
    {
        if (mGoalManager.ClosestEnemy != null)
        {
            mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;

            // The limit of 7 is a squared distance. SetNotOccupied lets picking resume after
            // SetReadyForDefense ends the lockout.
            if (mDistanceFromClosestEnemySqr < 7)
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
		
		// The cutoff of 300 removes far items, and any item left at 2000 because it was not found.
		if(mWeaponDistanceSqr > 300)
			weaponGoalPossible = false;
		
		if(mPowerUpDistanceSqr > 300)
			powerUpGoalPossible = false;
		
		if(weaponGoalPossible && powerUpGoalPossible)
		{
			// A gap under 4 counts as a tie. Values 51 to 99 from Random.Range(0, 100) pick the
			// weapon, and the rest pick the power-up.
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
	}
}
