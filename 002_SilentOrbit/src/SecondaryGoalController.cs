/*
 * Base per-frame goal chooser. Init stores the goal manager and activates it. Each frame, while
 * both this controller and the manager are active, it refreshes the squared distance to the
 * closest enemy and calls UpdateController. SetOccupied blocks new choices for a time, and the
 * chosen power-up and weapon are exposed to the goals.
 */
using UnityEngine;

public class SecondaryGoalController : ChainsawBehaviour {

	protected GoalManager mGoalManager;

	protected PowerUp mClosestPowerUp;
	protected PowerUp mClosestWeapon;

	protected PowerUp mChosenClosestPowerUp;
	protected PowerUp mChosenClosestWeapon;

	protected float mDistanceFromClosestEnemySqr;

	protected float mPowerUpDistanceSqr;
	protected float mWeaponDistanceSqr;
	protected float mOccupiedExtraTime;

	protected bool mIsOccupied;
	protected bool mIsActive;

	public SecondaryGoalController() : base() { }

	protected virtual void Awake() { }

	protected virtual void Start() { }

	public virtual void Init(GoalManager aGoalManager) {
		mGoalManager = aGoalManager;
		mIsActive = true;
	}

	public virtual void Activate() {
		mIsActive = true;
	}

	public virtual void Deactivate() {
		mIsActive = false;
	}

	protected virtual void Update() {
		if (mIsActive && mGoalManager.IsActive) {
			// Refreshed here for every difficulty, since the pickers read it even where their
			// defence check does not run.
			if (mGoalManager.ClosestEnemy != null)
				mDistanceFromClosestEnemySqr = (mGoalManager.transform.position - mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;
			UpdateController();
		}
	}

	protected virtual void UpdateController() {
	}

	protected virtual void SetOccupied() {
		if (!mIsOccupied) {
			mIsOccupied = true;
			// The occupied time is the extra time plus the difficulty as an integer plus 0.5, so
			// an extra of 0 and a difficulty value of 1 give 1.5 s. The pending Invoke is not
			// cancelled if SetNotOccupied is called earlier.
			Invoke("SetNotOccupied", mOccupiedExtraTime + (int)DataManager.Instance.AIDifficulty + 0.5f);
		}
	}

	public void SetNotOccupied() {
		mIsOccupied = false;
	}

	/// <summary>
	/// These return the chosen items rather than the latest ones found, and the Find goals move
	/// toward them.
	/// </summary>
	public PowerUp ClosestPowerUp { get { return mChosenClosestPowerUp; } }
	public PowerUp ClosestWeapon { get { return mChosenClosestWeapon; } }
}
