/*
 * Chooses a secondary goal each frame for a team-deathmatch AI, and does nothing while kamikaze is
 * active. It first tries a defence reaction. If it is not defending and is free, it measures
 * squared distances to the best weapon and power-up and adds a FindPowerUp, FindWeapon or
 * KillEnemy goal. SetOccupied then blocks new choices until its timer ends, and SetReadyForDefense
 * ends defence mode one second after it begins.
 */
using UnityEngine;

public class SGC_TDM : SecondaryGoalController {

	private bool mIsInDefenseMode;
	/// <summary>
	/// Set true when a defence goal was added in this frame.
	/// </summary>
	private bool mTempBool_1;

	public SGC_TDM() : base() { }

	protected override void Awake() {
		base.Awake();
	}

	protected override void Start() {
		base.Start();

	}

	protected override void UpdateController() {
		if (mGoalManager.PowerUpControllerAI.IsKamikazeActive)
			return;

		mTempBool_1 = false;

		// UpdateDefense acts only on Easy, so on the other difficulties below Hard this call
		// always returns false.
		if (!mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard) {
			mTempBool_1 = UpdateDefense();
		}

		if (!mTempBool_1 && !mIsInDefenseMode && !mIsOccupied) {
			// 2000 marks "nothing found" and is above the 300 limit in ChooseBestSecondaryGoal, so
			// a missing item is never picked there.
			mWeaponDistanceSqr = 2000;
			mPowerUpDistanceSqr = 2000;

			mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(mGoalManager.PowerUpControllerAI);
			if (mClosestWeapon != null)
				mWeaponDistanceSqr = (mGoalManager.transform.position - mClosestWeapon.transform.position).sqrMagnitude;

			mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(mGoalManager.PowerUpControllerAI, true);
			if (mClosestPowerUp != null)
				mPowerUpDistanceSqr = (mGoalManager.transform.position - mClosestPowerUp.transform.position).sqrMagnitude;

			// The quick-pick threshold grows with destroyed walls: 0.5 gives 8, while 0.2 gives
			// 3.2, which is raised to the floor of 5.
			float destroyedWallPercentFactor = (WallManager.Instance.DestroyedWallPercent * 16) ;
			destroyedWallPercentFactor = Mathf.Max(destroyedWallPercentFactor, 5);
			// A close power-up wins only when it is also nearer than the weapon. Otherwise a close
			// weapon is taken, and failing both the general chooser runs.
			if (mPowerUpDistanceSqr < destroyedWallPercentFactor && mPowerUpDistanceSqr < mWeaponDistanceSqr) {
				mChosenClosestPowerUp = mClosestPowerUp;
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
				SetOccupied();
			}
			else if (mWeaponDistanceSqr < destroyedWallPercentFactor) {
				mChosenClosestWeapon = mClosestWeapon;
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
				SetOccupied();
			}
			else {
				ChooseBestSecondaryGoal();
			}
		}
	}

	/// <summary>
	/// On Easy, an enemy closer than about 2.65 units (squared 7) starts defence mode. Defence mode
	/// frees the controller and re-arms after 1 s.
	/// </summary>
	private bool UpdateDefense() {
		if (DataManager.Instance.AIDifficulty == EAiDifficulty.Easy && mGoalManager.ClosestEnemy != null) {
			mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;
			if (mDistanceFromClosestEnemySqr < 7f) {
				mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);
				mIsInDefenseMode = true;
				SetNotOccupied();
				Invoke("SetReadyForDefense", 1f);
				return true;
			}
		}
		return false;
	}

	private void SetReadyForDefense() {
		mIsInDefenseMode = false;
	}

	private void ChooseBestSecondaryGoal() {
		bool checkWeapon = true;
		bool checkPowerUp = true;

		// Items farther than about 17.3 units (squared 300) are ignored.
		if (mWeaponDistanceSqr > 300f)
			checkWeapon = false;
		if (mPowerUpDistanceSqr > 300f)
			checkPowerUp = false;
		
		if (checkWeapon && checkPowerUp) {
			// When the squared distances differ by less than 4, a random roll decides.
			// Range(0,100) > 50 holds for 51 to 99, so the weapon is chosen 49 times in 100.
			if (Mathf.Abs(mWeaponDistanceSqr - mPowerUpDistanceSqr) < 4) {
				if (Random.Range(0, 100) > 50) {
					mChosenClosestWeapon = mClosestWeapon;
					mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
					SetOccupied();
				}
				else {
					mChosenClosestPowerUp = mClosestPowerUp;
					mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
					SetOccupied();
				}
				return;
			}
			else if (mWeaponDistanceSqr < mPowerUpDistanceSqr) {
				checkPowerUp = false;
			}
			else {
				checkWeapon = false;
			}
		}

		if (checkWeapon) {
			mChosenClosestWeapon = mClosestWeapon;
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
			SetOccupied();
		}
		else if (checkPowerUp) {
			mChosenClosestPowerUp = mClosestPowerUp;
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
			SetOccupied();
		}
		else if (mGoalManager.ClosestEnemy != null && mDistanceFromClosestEnemySqr < 25 && Random.Range(0, 100) > 30) {
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			SetOccupied();
		}
	}
}
