/*
 * Keeps the AI engaged with a nearby enemy, and flees when it has circled the same small area for
 * a random 1 to 2 s. Entry removes the goal unless a raycast toward a non-kamikaze enemy hits
 * layer 10. Afterwards the goal also ends when the enemy is gone, dead or more than about 2.83
 * units away.
 */
using UnityEngine;

public class SG_DefendFromAttacker : SG_GoToTarget {

	private float mDistanceFromAttacker;
	private float mTimeOnSameTarget;
	private float mSpinFleeDelay;
	private bool mIsCheckingForSpin;
	private Vector3 mSpinPosition;

	public SG_DefendFromAttacker() : base() { }

	protected override void Awake() {
		base.Awake();
		mGoalType = ESecondaryGoal.DefendFromAttacker;
	}

	public override void Enter() {
		base.Enter();
		// This runs after base.Enter, which set the timer to 2, so a delay of 0 to 1 makes the
		// first Execute move at once.
		mUpdateTargetDelay = Random.Range(0, 1f);
		mSpinFleeDelay = Random.Range(1, 2f);
		if (mGoalManager.ClosestEnemy != null && !mGoalManager.ClosestEnemy.IsKamikazeActive) {
			// The ray reaches at most 60 units and is filtered by mLayerMask.
			UnityEngine.Physics.Raycast(mGoalManager.transform.position, mGoalManager.ClosestEnemy.transform.position - mGoalManager.transform.position, out mRaycastHit, 60f, mLayerMask);
			if (mRaycastHit.collider == null || mRaycastHit.collider.gameObject.layer != 10)
				mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.DefendFromAttacker);
		}
		else
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.DefendFromAttacker);
	}

	public override void Execute() {
		if (mGoalManager.ClosestEnemy == null || !mGoalManager.ClosestEnemy.IsAlive) {
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.DefendFromAttacker);
		}
		else {
			mTargetPosition = mGoalManager.ClosestEnemy.transform.position;

			mDistanceFromAttacker = (mGoalManager.transform.position - mTargetPosition).sqrMagnitude;
			// A squared distance of 8 is about 2.83 units.
			if (mDistanceFromAttacker > 8f)
				mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.DefendFromAttacker);

			CheckSpinAroundTarget();
		}

		// base.Execute still runs in the same frame even after the goal removed itself.
		base.Execute();
	}

	private void CheckSpinAroundTarget() {
		// Within about 3.46 units of the target, time is counted while the AI stays within that
		// radius of where counting began. Once the count reaches mSpinFleeDelay, the AI moves to a
		// flee position and the count restarts.
		if ((mTargetPosition - mGoalManager.transform.position).sqrMagnitude < 12f) {
			if (!mIsCheckingForSpin) {
				mIsCheckingForSpin = true;
				mSpinPosition = mGoalManager.transform.position;
			}

			if ((mSpinPosition - mGoalManager.transform.position).sqrMagnitude < 12f) {
				mTimeOnSameTarget += Time.deltaTime;
				if (mTimeOnSameTarget >= mSpinFleeDelay) {
					mTimeOnSameTarget = 0;
					mGoalManager.Pathfinding.MoveTo(FindFleePosition(mTargetPosition));
				}
			}
			else {
				mIsCheckingForSpin = false;
				mTimeOnSameTarget = 0;
			}
		}
		else {
			mIsCheckingForSpin = false;
			mTimeOnSameTarget = 0;
		}
	}

	public override void Exit() {
		base.Exit();
	}
}
