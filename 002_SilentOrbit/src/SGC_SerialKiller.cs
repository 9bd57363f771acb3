/*
 * Chooses a secondary goal for an AI character whose primary goal is to kill a target. Kamikaze
 * skips the choice, and a close enemy below Hard difficulty triggers a one-second defense lockout.
 * A weapon or power-up within a squared distance of 9 is grabbed at once. Otherwise
 * ChooseBestSecondaryGoal runs, but only when the primary kill target is at least 8 units from
 * this object. The caller, not ChooseBestSecondaryGoal, calls SetOccupied.
 */
using UnityEngine;

public class SGC_SerialKiller : SecondaryGoalController
{
    bool mIsInDefenseMode;
    /// <summary>
    /// True when UpdateDefense added a defend goal during this call. Further goal picking is
    /// skipped for this frame.
    /// </summary>
    bool mTempBool_1;

    public SGC_SerialKiller()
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

        if (!mTempBool_1 && !mIsInDefenseMode && !mIsOccupied)
        {
            // A distance stays at 2000 when nothing is found, so it fails both the 9 check and the
            // 300 cutoff.
            mWeaponDistanceSqr = 2000;
            mPowerUpDistanceSqr = 2000;

            mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
            if (mClosestWeapon != null)
                mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;

            mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, false);
            if (mClosestPowerUp != null)
                mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;

            // 9 is a squared distance, so the item must be within 3 units. The power-up wins only
            // when it is strictly nearer than the weapon.
            if (mPowerUpDistanceSqr < 9 && mPowerUpDistanceSqr < mWeaponDistanceSqr)
            {
                mChosenClosestPowerUp = mClosestPowerUp;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                SetOccupied();
            }
            else if (mWeaponDistanceSqr < 9)
            {
                mChosenClosestWeapon = mClosestWeapon;

                mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
                SetOccupied();
            }
            else if (!mIsOccupied)
            {
                // The current primary goal must be a PG_KillEnemy, otherwise the as cast yields
                // null. A squared distance of 64 means the target is at least 8 units away, and
                // nearer targets get no item detour.
                if (((mGoalManager.CurrentPrimaryGoal as PG_KillEnemy).Target.transform.position - this.transform.position).sqrMagnitude >= 64)
                {
                    ChooseBestSecondaryGoal();
                    // Runs even when ChooseBestSecondaryGoal added nothing, for example when both
                    // items are beyond 300. The controller is then occupied with no new goal.
                    SetOccupied();
                }
            }
        }

    }

    bool UpdateDefense()
    {
        if (mGoalManager.ClosestEnemy != null)
        {
            mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;

            // A squared distance of 7 is about 2.6 units. SetNotOccupied clears any current
            // occupation so picking can resume after the lockout.
            if (mDistanceFromClosestEnemySqr < 7)
            {
                mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);

                mIsInDefenseMode = true;
                SetNotOccupied();

                // Unity calls SetReadyForDefense by name after one second, which ends the lockout.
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

        if (mWeaponDistanceSqr > 300)
            weaponGoalPossible = false;

        if (mPowerUpDistanceSqr > 300)
            powerUpGoalPossible = false;

        if (weaponGoalPossible && powerUpGoalPossible)
        {
            // A gap under 4 counts as a tie and is settled by Random.Range(0, 100). Values 51 to
            // 99 pick the weapon.
            if (Mathf.Abs(mWeaponDistanceSqr - mPowerUpDistanceSqr) < 4)
            {
                if (Random.Range(0, 100) > 50)
                {
                    mChosenClosestWeapon = mClosestWeapon;

                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
                }
                else
                {
                    mChosenClosestPowerUp = mClosestPowerUp;

                    mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
                }
                return;
            }
            else if (mWeaponDistanceSqr < mPowerUpDistanceSqr)
            {
                powerUpGoalPossible = false;
            }
            else
            {
                weaponGoalPossible = false;
            }
        }
        // Unlike the other modes, this has no enemy fallback. When both items are out of range, no
        // goal is added.
        if (weaponGoalPossible)
        {
            mChosenClosestWeapon = mClosestWeapon;
            mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
        }
        else if (powerUpGoalPossible)
        {
            mChosenClosestPowerUp = mClosestPowerUp;
            mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
        }
    }
}
