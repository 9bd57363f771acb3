/*
 * Keeps the AI near an ally, and picks a new target every 0.8 s. In CaptureTheFlag it follows the
 * friendly flag carrier when the enemy flag is taken and this AI is not carrying it. Otherwise it
 * follows the closest living friend not in jail, offset at random by up to 6 units on the ground
 * plane. With no one to follow, all secondary goals are cleared.
 */
using UnityEngine;

public class SG_MedicGun : SG_GoToTarget {

	private Character mClosestFriend;
	private Character mClosestEnemy;
	private Character mTempCharacter;
	private float mRange = 6;

	public SG_MedicGun() : base() { }

	protected override void Awake() {
		base.Awake();
		mGoalType = ESecondaryGoal.MedicGun;
	}

	public override void Enter() {
		base.Enter();
		mUpdateTargetDelay = 0.8f;
	}

	protected override void UpdateAfterDelay() {
		mClosestFriend = CharacterManager.Instance.GetClosestFriendlyAliveNotInJail(mGoalManager.CharacterAI);

		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.CaptureTheFlag)
			ProtectFlagCarrier();
		else
			ProtectClosestFriend();

		base.UpdateAfterDelay();
	}

	private void ProtectClosestFriend() {
		// The random offset is drawn only on this path, and the vertical part is zeroed.
		mTempVector3_1 = Random.insideUnitSphere*mRange;
		mTempVector3_1.y = 0;

		if (mClosestFriend != null)
			mTargetPosition = mClosestFriend.transform.position + mTempVector3_1;
		else
			Flee();
	}

	private void ProtectFlagCarrier() {
		mTempCharacter = null;
		// The flag carrier is looked up only when the enemy flag is taken and this AI does not
		// hold it. Otherwise, or if no carrier is found, the closest friend is used.
		if (mGoalManager.EnemyCapturable.IsTaken && !mGoalManager.CharacterAI.HasCapturable) {
			mTempCharacter = CharacterManager.Instance.GetFriendlyWithCapturable(mGoalManager.TeamId);
		}

		if (mTempCharacter == null)
			mTempCharacter = mClosestFriend;

		if (mTempCharacter != null)
			mTargetPosition = mTempCharacter.transform.position + mTempVector3_1;
		else
			Flee();
	}

	private void Flee() {
		mGoalManager.ClearSecondaryGoals();
	}
}
