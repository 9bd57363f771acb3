/*
 * Fights the closest enemy. Every update delay it re-targets and chooses drill steering, a
 * shooting pattern or a chase to a lead position, and each frame it checks whether it has circled
 * one spot and should flee. Shooting alternates a snipe mode, made of half-unit forward impulses,
 * with fleeing when the target comes within a random distance. Invoke callbacks re-arm the flags
 * for both. The goal removes itself when there is no enemy or the enemy is in kamikaze.
 */
using UnityEngine;

public class SG_KillEnemy : SecondaryGoal {

	private bool mIsReadyToFlee;
	private float mFleeDistanceSqr;
	private float mFleeTime;
	private Character mTarget;
	private Character mLastTarget;

	private int mBowSnipeModeTimer;
	/// <summary>
	/// These are counted in update ticks, not seconds.
	/// </summary>
	private int mBowSnipeModeDelay = 4;
	private bool mIsSnipeModeActive;
	private float mTimeOnSameTarget;
	private float mSpinFleeDelay;
	private float mDiffRatio;
	private bool mIsCheckingForSpin;
	private bool mIsReadyForImpulse;

	private Rect mFleeLimits;
	private Vector3 mSpinPosition;

	public SG_KillEnemy() : base() { }

	protected override void Awake() {
		base.Awake();
		mGoalType = ESecondaryGoal.KillEnemy;
		// Fleeing is allowed only while x and z lie in 0.5 to 36.5 and 0.5 to 17.5.
		mFleeLimits = new Rect(new Vector2(0.5f, 0.5f), new Vector2(36, 17));
	}

	public override void Initialize(GoalManager aGoalManager, SecondaryGoalController aSecondaryGoalController) {
		base.Initialize(aGoalManager, aSecondaryGoalController);
		// The ratio is the difficulty as an integer plus 3, so a value of 0 gives 3. Higher values
		// shrink the lead offset in FindTargetPosition.
		mDiffRatio = (int)DataManager.Instance.AIDifficulty + 3f;
	}

	public override void Enter() {
		mUpdateTargetDelay = 0.5f;
		mIsReadyToFlee = true;
		// The squared flee distance is 16 to 40, which is 4 to about 6.3 units. The flee cooldown
		// follows from it: 20 gives 0.5 + 0.5 = 1 s.
		mFleeDistanceSqr = Random.Range(16f, 40f);
		mFleeTime = 0.5f + mFleeDistanceSqr / 40f;
		mSpinFleeDelay = Random.Range(1, 2f);
		mGoalManager.Pathfinding.StopForceDirectMove();

		mIsReadyForImpulse = true;
		// SecondaryGoal.Enter is called last. With the default removal time of -1, this goal never
		// times out.
		base.Enter();
	}

	public override void Execute() {
		mUpdateTargetTimer += Time.deltaTime;
		if (mUpdateTargetTimer >= mUpdateTargetDelay) {
			mUpdateTargetTimer = 0;
			UpdateMoveAndAttack();
			UpdateUpdateDelay();
		}

		CheckSpinAroundTarget();
	}

	private void CheckSpinAroundTarget() {
		if (mTarget != null && (mTarget.transform.position - mGoalManager.transform.position).sqrMagnitude < 12f) {
			if (!mIsCheckingForSpin) {
				mIsCheckingForSpin = true;
				mSpinPosition = mGoalManager.transform.position;
			}

			if ((mSpinPosition - mGoalManager.transform.position).sqrMagnitude < 12f) {
				mTimeOnSameTarget += Time.deltaTime;
				if (mTimeOnSameTarget >= mSpinFleeDelay) {
					mTimeOnSameTarget = 0;
					mGoalManager.Pathfinding.MoveTo(FindFleePosition(mTarget.transform.position));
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

	/// <summary>
	/// The base delay is 0.5 s, cut to 0.2 s for a bow within about 3.46 units. A drill or kamikaze
	/// makes it 0, which means every frame, and snipe mode raises it to 0.65 s. Snipe mode is not
	/// considered when a bow is held.
	/// </summary>
	private void UpdateUpdateDelay() {
		mUpdateTargetDelay = 0.5f;
		if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Bow) {
			if (mTarget != null && (mTarget.transform.position - mGoalManager.transform.position).sqrMagnitude < 12f)
				mUpdateTargetDelay = 0.2f;
		}
		else if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Drill ||
			mGoalManager.PowerUpControllerAI.IsKamikazeActive)
			mUpdateTargetDelay = 0;
		else if (mIsSnipeModeActive)
			mUpdateTargetDelay = 0.65f;
	}

	private void UpdateMoveAndAttack() {
		mTarget = mGoalManager.ClosestEnemy;
		// A target in kamikaze ends the goal just as no target does.
		if (mTarget != null && !mTarget.IsKamikazeActive) {
			if (mTarget != mLastTarget) {
				mTimeOnSameTarget = 0;
			}
			if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.Weapon.WeaponType == EPowerUp.Drill ||
				mGoalManager.PowerUpControllerAI.IsKamikazeActive)
				UpdateDrillMove(mTarget.transform.position);
			else if (mGoalManager.PowerUpControllerAI.CurrentWeaponController.IsShootingWeapon)
				UpdateShootMove();
			else
				mGoalManager.Pathfinding.MoveTo(FindTargetPosition());

			mLastTarget = mTarget;
		}
		else
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.KillEnemy);
	}

	private void UpdateShootMove() {
		bool canSnipe = mGoalManager.PowerUpControllerAI.CurrentWeaponController.CanSnipe;
		if (!mIsSnipeModeActive) {
			mBowSnipeModeTimer++;
			// Snipe mode starts after enough non-snipe ticks, and only when the weapon can snipe.
			// It lasts 2 to 4 s, and the next wait is 4 to 8 ticks because the integer Range
			// excludes 9.
			if (mBowSnipeModeTimer >= mBowSnipeModeDelay && canSnipe) {
				mBowSnipeModeTimer = 0;
				mBowSnipeModeDelay = Random.Range(4, 9);
				mIsSnipeModeActive = true;
				Invoke("StopSnipeMode", Random.Range(2f, 4f));
			}
		}
		else if (mIsReadyForImpulse) {
			if (!canSnipe) {
				CancelInvoke("StopSnipeMode");
				StopSnipeMode();
				mIsReadyToFlee = true;
			}
			mTempVector3_1 = mGoalManager.transform.position;
			mTempVector3_1 += (FindTargetPosition() - mGoalManager.transform.position).normalized/2;
			mGoalManager.Pathfinding.DirectMoveTo(mTempVector3_1, true);
			mIsReadyForImpulse = false;
			Invoke("SetReadyForImpulse", 0.4f);
		}

		// The AI flees only when the target is inside the random flee radius, a flee is allowed,
		// and its x and z lie inside mFleeLimits. Further flees are then blocked for mFleeTime.
		if ((mTarget.transform.position - mGoalManager.transform.position).sqrMagnitude < mFleeDistanceSqr && mIsReadyToFlee && mFleeLimits.Contains(new Vector2(mGoalManager.transform.position.x, mGoalManager.transform.position.z))) {
			mIsReadyToFlee = false;
			Invoke("ReadyToFlee", mFleeTime);
			mGoalManager.Pathfinding.MoveTo(FindFleePosition(mTarget.transform.position));
		}
		else if (mIsReadyToFlee && !mIsSnipeModeActive) {
			mGoalManager.Pathfinding.MoveTo(FindTargetPosition());
		}
	}

	private void SetReadyForImpulse() {
		mIsReadyForImpulse = true;
	}

	/// <summary>
	/// After a flee cooldown with a shooting weapon, the AI takes a half-unit step toward the
	/// target and forces the shot at the target's position. Snipe mode then stays on for 2 s.
	/// </summary>
	private void ReadyToFlee() {
		mIsReadyToFlee = true;
		if (mTarget != null && mGoalManager.PowerUpControllerAI.CurrentWeaponController.IsShootingWeapon) {
			mIsSnipeModeActive = true;
			mTempVector3_1 = mGoalManager.transform.position;
			mTempVector3_1 += (mTarget.transform.position - mGoalManager.transform.position).normalized/2;
			mGoalManager.Pathfinding.DirectMoveTo(mTempVector3_1, true);
			(mGoalManager.PowerUpControllerAI.CurrentWeaponController as WC_ShootingWeapon).ForceHitPosition(mTarget.transform.position);
			Invoke("StopSnipeMode", 2f);
		}
	}

	private void StopSnipeMode() {
		mIsSnipeModeActive = false;
	}

	/// <summary>
	/// The lead is along the target's right axis and scales with distance and squared speed. For
	/// example, a distance of 6, a ratio of 3 and a squared velocity of 20 give 6/3 × 20/40 = 1
	/// unit.
	/// </summary>
	private Vector3 FindTargetPosition() {
		mTempFloat_1 = (mTarget.transform.position - mGoalManager.transform.position).magnitude;
		return mTarget.transform.position + mTarget.transform.right * (mTempFloat_1/mDiffRatio) * mTarget.Velocity.sqrMagnitude/40f;

	}
}
