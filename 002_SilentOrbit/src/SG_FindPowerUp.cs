/*
 * Sends the AI to the power-up its controller chose, for at most 4 s. The AI gives way when
 * another living friendly AI, also on FindPowerUp with the identical target position, is nearer to
 * that target.
 */
using System.Collections.Generic;
using UnityEngine;

public class SG_FindPowerUp : SG_GoToTarget {

	private List<CharacterAI> mTempCharacterAis;

	public SG_FindPowerUp() : base() {
	}

	protected override void Awake() {
		base.Awake();
		mGoalType = ESecondaryGoal.FindPowerUp;
		// SecondaryGoal.Enter schedules removal after these 4 seconds.
		mRemoveAfterTime = 4;
	}

	public override void Enter() {
		base.Enter();
	}

	public override void Execute() {
		// After removal here, mTargetPosition keeps its previous value for the rest of this frame.
		if (mSecondaryGoalController.ClosestPowerUp == null || !mSecondaryGoalController.ClosestPowerUp.IsAvailable)
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.FindPowerUp);
		else
			mTargetPosition = mSecondaryGoalController.ClosestPowerUp.transform.position;

		mTempCharacterAis = CharacterManager.Instance.GetFriendliesAiAliveExceptSelf(mGoalManager.CharacterAI);

		for (int i = 0; i < mTempCharacterAis.Count; i++) {
			if (mTempCharacterAis[i].GoalManager.CurrentSecondaryGoal is SG_FindPowerUp) {
				Vector3 positionOther = mTempCharacterAis[i].GoalManager.transform.position;
				Vector3 targetPositionOther = (mTempCharacterAis[i].GoalManager.CurrentSecondaryGoal as SG_FindPowerUp).TargetPosition;
				if (targetPositionOther == mTargetPosition) {
					// The AI yields only to a friend who is strictly closer, so at equal distances
					// neither gives way.
					if ((targetPositionOther - positionOther).sqrMagnitude < (mTargetPosition - transform.position).sqrMagnitude) {
						mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.FindPowerUp);
						// Half the time the controller is also freed to choose again at once,
						// instead of waiting for its occupied timer.
						if (Random.Range(0, 100) < 50)
							mGoalManager.SecondaryGoalController.SetNotOccupied();
					}
				}
			}
		}

		base.Execute();
	}

	public override void Exit() {
		base.Exit();
	}
}
