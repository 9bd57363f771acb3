/*
 * Base movement for goals that head to mTargetPosition. With a drill or an active kamikaze it
 * steers every frame through UpdateDrillMove. Otherwise it issues a pathfinding MoveTo once every
 * mUpdateTargetDelay seconds.
 */
using UnityEngine;

public class SG_GoToTarget : SecondaryGoal {
	protected Vector3 mTargetPosition;

	public SG_GoToTarget() : base() { }

	protected override void Awake() {
		base.Awake();
	}

	public override void Enter() {
		base.Enter();
		mUpdateTargetDelay = 2f;
		// Starting the timer at the delay makes the first Execute issue a move at once. Subclasses
		// that change the delay after this keep that effect as long as the new delay is not above
		// 2.
		mUpdateTargetTimer = mUpdateTargetDelay;
	}

	public override void Execute() {
		base.Execute();
		if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Drill ||
			mGoalManager.PowerUpControllerAI.IsKamikazeActive)
			UpdateDrillMove(mTargetPosition);
		else {
			mUpdateTargetTimer += Time.deltaTime;
			if (mUpdateTargetTimer >= mUpdateTargetDelay) {
				mUpdateTargetTimer = 0;
				UpdateAfterDelay();
			}
		}
	}

	/// <summary>
	/// Overrides set mTargetPosition first and then call this to move.
	/// </summary>
	protected virtual void UpdateAfterDelay() {
		mGoalManager.Pathfinding.MoveTo(mTargetPosition);
	}

	public override void Exit() {
		base.Exit();
	}

	public Vector3 TargetPosition { get { return mTargetPosition; } }
}
