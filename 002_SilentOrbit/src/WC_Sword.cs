/*
 * Sword AI: each tick while the weapon is idle, it finds the closest living enemy within a range
 * that grows with weapon level and shrinks with mAccuracy, and swings if that enemy lies within
 * ±mSwingAngle of the goal manager's right vector. SetDifficulty replaces the base version without
 * calling it.
 */
using UnityEngine;

public class WC_Sword : WeaponController
{
	#region Public Methods

	protected override void Awake()
	{
		base.Awake();
	}

    protected override void SetDifficulty()
    {
        float lReactionTime = (int)CharacterManager.Instance.AiDifficulty * (int)CharacterManager.Instance.AiDifficulty;

        lReactionTime /= 10.0f;

        // Same as the base but scaled by 1.3 instead of 1.5.
        mReactionTime = Random.Range(lReactionTime / 2.0f, lReactionTime) * 1.3f;

        float lAccuracdy = 0.2f + 0.5f * (int)CharacterManager.Instance.AiDifficulty;

        // Example: difficulty value 2 gives 1.2, so mAccuracy falls in 0.8..1.2.
        mAccuracy = Random.Range(lAccuracdy / 1.5f, lAccuracdy);

        // Angle To Swing

        mSwingAngle = 55 - (int)CharacterManager.Instance.AiDifficulty * 5;
    }

    protected override void UpdateController()
	{
		if (!mWeapon.IsBeingUsed)
		{
			// Example: level 1 with mAccuracy 1.0 gives 2.5 + 1 - 1 = 2.5 units.
			mRange = 2.5f + 1.0f * mWeapon.Level - mAccuracy;

			mClosestEnemy = CharacterManager.Instance.GetClosestEnemyInRangeAlive(mGoalManager.TeamId, mRange, mGoalManager.transform.position);

			if (mClosestEnemy != null)
			{
				float lAngle = Pathfinder2D.Instance.AngleSigned(mGoalManager.transform.right, mClosestEnemy.transform.position - mGoalManager.transform.position, mGoalManager.transform.forward);

				if (lAngle > -mSwingAngle && lAngle < mSwingAngle)
				{
					UseWeapon();
                }
			}
        }
    }

    #endregion

	#region Private Attributes

    private Character mClosestEnemy;    
    private float mSwingAngle;

	#endregion
}
