/*
 * Drill AI that uses the weapon whenever the goal manager's front trigger holds something, with a
 * range of 1.2. At level 1 it only starts the drill. At higher levels an emptied trigger schedules
 * StopAutoDrill one second later, and finding the drill idle with a full trigger cancels any
 * pending stop before use.
 */
using UnityEngine;

public class WC_Drill : WeaponController
{
	#region Public Methods

	protected override void Awake()
	{
		base.Awake();

		// With a zero delay the timer in Update always reaches it, so UpdateController runs every
		// frame.
		mUpdateDelay = 0.0f;
    }

    protected override void SetDifficulty()
    {
        base.SetDifficulty();

        mRange = 1.2f;
    }

    protected override void UpdateController()
	{
		if (mWeapon.Level == 1)
		{
            if (!mWeapon.IsBeingUsed && !mGoalManager.FrontTrigger.IsEmpty())
			{
				UseWeapon();
            }
		}
		else
		{
			if (!mGoalManager.FrontTrigger.IsEmpty())
			{
				if (!mWeapon.IsBeingUsed)
				{
					if (mIsStoppingAutoDrill)
					{
						CancelInvoke("StopAutoDrill");
					}

					UseWeapon();
				}
			}
			else if (mWeapon.IsBeingUsed && !mIsStoppingAutoDrill)
			{
				// The flag keeps later frames with an empty trigger from scheduling more stops.
				mIsStoppingAutoDrill = true;
				Invoke("StopAutoDrill", 1.0f);
			}
        }
    }

    #endregion

    #region Private Methods

    private void StopAutoDrill()
    {
        mIsStoppingAutoDrill = false;
        mWeapon.StopUse();
    }

    #endregion

    #region Private Attributes

    private bool mIsStoppingAutoDrill;

    #endregion
}
