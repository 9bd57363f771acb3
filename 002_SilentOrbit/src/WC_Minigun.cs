/*
 * Minigun AI that keeps firing while a living enemy lies within ±mShootAngle of the character's
 * right vector, or the goal manager's closest enemy is within 4 units. When neither holds, it
 * schedules StopMinigun half a second later; a target found in the meantime cancels that stop and
 * uses the weapon again.
 */
using UnityEngine;

public class WC_Minigun : WC_ShootingWeapon
{
	#region Public Methods

	protected override void UpdateController()
	{
		bool lCanUse = false;        

        mEnemies = CharacterManager.Instance.GetEnemiesAlive(mWeapon.Character.TeamId);

		// See if any enemy is inside our cone angle

		for (int i = 0; i < mEnemies.Count; i++)
		{
			float lAngle = Pathfinder2D.Instance.AngleSigned(mWeapon.Character.transform.right, mEnemies[i].transform.position - mWeapon.Character.transform.position, mWeapon.Character.transform.up);

			if (lAngle > -mShootAngle && lAngle < mShootAngle)
			{
				lCanUse = true;

				break;
			}

			// Checked inside the loop, so with no living enemies this test is skipped too.
			if (mGoalManager.ClosestEnemy != null)
			{
				// Compares squared distances: 4 * 4 = 16 means within 4 units.
				if ((transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude <= 4 * 4)
				{
					lCanUse = true;

					break;
				}
			}
        }

		// See if we can shoot

		if (lCanUse && (!mWeapon.IsBeingUsed || mIsStoppingWeapon))
		{
			mIsStoppingWeapon = false;

            // Cancels a pending stop so a returning target doesn't see the minigun shut off
            // mid-burst.
            CancelInvoke("StopMinigun");

            UseWeapon();
		}
		else if (mWeapon.IsBeingUsed && !mIsStoppingWeapon)
		{
			// Keeps later ticks from scheduling more stops while one is pending.
			mIsStoppingWeapon = true;

            Invoke("StopMinigun", 0.5f);
        }        
    }

    #endregion

    #region Private Methods

    private void StopMinigun()
    {
        mIsStoppingWeapon = false;
        mWeapon.StopUse();
    }

    #endregion

    #region Private Attributes

    private bool mIsStoppingWeapon;

    #endregion
}
