/*
 * Chooses secondary goals for a mode built around a single capturable and team capture points.
 * UpdateController stores squared distances to the best weapon and power-up, then either grabs one
 * inside the wall-scaled radius or branches on whether this AI carries the capturable. Carriers
 * use ChooseBestSecondaryGoalCapture, which favors items not much farther from the capture point
 * cached in Start; others use ChooseBestSecondaryGoalTake, which compares items with the distance
 * to the capturable. Distances are kept in fields so the chooser methods can read them in the same
 * update, and a defense reaction blocks choices for one second.
 */
using UnityEngine;

public class SGC_Graal : SecondaryGoalController
{
	/// <summary>
	/// Squared distance to EnemyCapturable, refreshed only in the non-carrier branch.
	/// </summary>
	private float mDistanceFromGraalSqr;
	private float mDistanceFromCapturePointSqr;
	private float mWeaponDistanceFromCapturePointSqr;
	private float mPowerUpDistanceFromCapturePointSqr;
	/// <summary>
	/// Set once in Start from this AI's team.
	/// </summary>
	private Vector3 mCapturePointPosition;
	private bool mIsInDefenseMode;
	/// <summary>
	/// Holds whether UpdateDefense fired this update; reset at the start of each non-kamikaze
	/// update.
	/// </summary>
	private bool mTempBool_1;
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void Start()
	{
		base.Start();
		this.mCapturePointPosition = CapturePointManager.Instance.GetCapturePointPosition(this.mGoalManager.CharacterAI.TeamId);
	}
	protected override void UpdateController()
	{
		if (!this.mGoalManager.PowerUpControllerAI.IsKamikazeActive)
		{
			this.mTempBool_1 = false;
			if (!this.mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
			{
				this.mTempBool_1 = this.UpdateDefense();
			}
			if (!this.mTempBool_1)
			{
				if (!this.mIsInDefenseMode)
				{
					if (!this.mIsOccupied)
					{
						// 2000 exceeds the 300 cap, so the choosers never select a missing item,
						// and their calls to mClosestWeapon or mClosestPowerUp only run for an
						// item that was found.
						this.mWeaponDistanceSqr = 2000f;
						this.mPowerUpDistanceSqr = 2000f;
						this.mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(this.mGoalManager.PowerUpControllerAI);
					if (this.mClosestWeapon != null)
						{
							this.mWeaponDistanceSqr = (this.mGoalManager.transform.position - this.mClosestWeapon.transform.position).sqrMagnitude;
						}
						this.mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(this.mGoalManager.PowerUpControllerAI, true);
						if (this.mClosestPowerUp != null)
						{
							this.mPowerUpDistanceSqr = (this.mGoalManager.transform.position - this.mClosestPowerUp.transform.position).sqrMagnitude;
						}
						// DestroyedWallPercent 0.5 gives 8; values below 0.3125 end up at the
						// floor of 5.
						float grabDistanceSqr = WallManager.Instance.DestroyedWallPercent * 16f;
						grabDistanceSqr = Mathf.Max(grabDistanceSqr, 5f);
						if (this.mPowerUpDistanceSqr < grabDistanceSqr && this.mPowerUpDistanceSqr < this.mWeaponDistanceSqr)
						{
							this.mChosenClosestPowerUp = this.mClosestPowerUp;
							this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
							this.SetOccupied();
						}
						else if (this.mWeaponDistanceSqr < grabDistanceSqr)
						{
							this.mChosenClosestWeapon = this.mClosestWeapon;
							this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
							this.SetOccupied();
						}
						else if (this.mGoalManager.CharacterAI.HasCapturable)
						{
							this.mDistanceFromCapturePointSqr = (this.mGoalManager.transform.position - this.mCapturePointPosition).sqrMagnitude;
							// Carriers detour only if both items are nearer than the capture point
							// by more than 4 squared units, and then on a 9% roll (91 to 99).
							if ((this.mDistanceFromCapturePointSqr - 4f) > this.mPowerUpDistanceSqr && (this.mDistanceFromCapturePointSqr - 4f) > this.mWeaponDistanceSqr && UnityEngine.Random.Range(0, 100) > 90)
							{
								this.ChooseBestSecondaryGoalCapture();
							}
						}
						else
						{
							// Non-carriers need EnemyCapturable to be set.
							this.mDistanceFromGraalSqr = (this.mGoalManager.transform.position - this.mGoalManager.EnemyCapturable.transform.position).sqrMagnitude;
							// When the capturable has left its base and is more than 8 units away,
							// a 1% roll goes for items regardless of how they compare with it;
							// otherwise items must be nearer than the capturable and a 79% roll
							// must pass.
							if (!this.mGoalManager.EnemyCapturable.IsAtBase && this.mDistanceFromGraalSqr > 8f * 8f && UnityEngine.Random.Range(0, 100) > 98)
							{
								this.ChooseBestSecondaryGoalTake();
							}
							else if (this.mDistanceFromGraalSqr > this.mPowerUpDistanceSqr && this.mDistanceFromGraalSqr > this.mWeaponDistanceSqr && UnityEngine.Random.Range(0, 100) > 20)
							{
								this.ChooseBestSecondaryGoalTake();
							}
						}
					}
				}
			}
		}
	}
	private bool UpdateDefense()
	{
		// Carriers defend only on Easy. Non-carriers defend below Hard.
		if (DataManager.Instance.AIDifficulty == EAiDifficulty.Easy || !this.mGoalManager.CharacterAI.HasCapturable)
		{
			if (this.mGoalManager.ClosestEnemy != null)
			{
				this.mDistanceFromClosestEnemySqr = (this.mGoalManager.transform.position - this.mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;
				if (this.mDistanceFromClosestEnemySqr < 7f)
				{
					this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);
					this.mIsInDefenseMode = true;
					this.SetNotOccupied();
					this.Invoke("SetReadyForDefense", 1f);
					return true;
				}
			}
		}
		return false;
	}
	private void SetReadyForDefense()
	{
		this.mIsInDefenseMode = false;
	}
	/// <summary>
	/// Applies the 300 cap and nearer-item rule; with no item in range it attacks 69% of the time
	/// using the enemy distance last stored by UpdateDefense.
	/// </summary>
	private void ChooseBestSecondaryGoalTake()
	{
		bool pickWeapon = true;
		bool pickPowerUp = true;
		if (this.mWeaponDistanceSqr > 300f)
		{
			pickWeapon = false;
		}
		if (this.mPowerUpDistanceSqr > 300f)
		{
			pickPowerUp = false;
		}
		if (pickWeapon && pickPowerUp)
		{
			if (Mathf.Abs(this.mWeaponDistanceSqr - this.mPowerUpDistanceSqr) < 4f)
			{
				if (UnityEngine.Random.Range(0, 100) > 50)
				{
					this.mChosenClosestWeapon = this.mClosestWeapon;
					this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
					this.SetOccupied();
				}
				else
				{
					this.mChosenClosestPowerUp = this.mClosestPowerUp;
					this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
					this.SetOccupied();
				}
				return;
			}
			else if (this.mWeaponDistanceSqr < this.mPowerUpDistanceSqr)
			{
				pickPowerUp = false;
			}
			else
			{
				pickWeapon = false;
			}
		}
		if (pickWeapon)
		{
			this.mChosenClosestWeapon = this.mClosestWeapon;
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
			this.SetOccupied();
		}
		else if (pickPowerUp)
		{
			this.mChosenClosestPowerUp = this.mClosestPowerUp;
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
			this.SetOccupied();
		}
		else if (this.mGoalManager.ClosestEnemy != null && this.mDistanceFromClosestEnemySqr < 25f && UnityEngine.Random.Range(0, 100) > 30)
		{
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			this.SetOccupied();
		}
	}
	private void ChooseBestSecondaryGoalCapture()
	{
		bool pickWeapon = true;
		bool pickPowerUp = true;
		if (this.mWeaponDistanceSqr > 300f)
		{
			pickWeapon = false;
		}
		if (this.mPowerUpDistanceSqr > 300f)
		{
			pickPowerUp = false;
		}
		// Drops an item lying more than 16 squared units farther from the capture point than the
		// AI. Example: AI at 100, weapon at 120 gives 104 > 100, dropped; weapon at 110 gives 94,
		// kept.
		if (pickWeapon && (this.mClosestWeapon.transform.position - this.mCapturePointPosition).sqrMagnitude - 16f > this.mDistanceFromCapturePointSqr)
		{
			pickWeapon = false;
		}
		if (pickPowerUp && (this.mClosestPowerUp.transform.position - this.mCapturePointPosition).sqrMagnitude - 16f > this.mDistanceFromCapturePointSqr)
		{
			pickPowerUp = false;
		}
		// Near-equal distances, under 4 apart, go to a roll where the weapon wins 49% of the time.
		if (pickWeapon && pickPowerUp)
		{
			if (Mathf.Abs(this.mWeaponDistanceSqr - this.mPowerUpDistanceSqr) < 4f)
			{
				if (UnityEngine.Random.Range(0, 100) > 50)
				{
					this.mChosenClosestWeapon = this.mClosestWeapon;
					this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
					this.SetOccupied();
				}
				else
				{
					this.mChosenClosestPowerUp = this.mClosestPowerUp;
					this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
					this.SetOccupied();
				}
				return;
			}
			else if (this.mWeaponDistanceSqr < this.mPowerUpDistanceSqr)
			{
				pickPowerUp = false;
			}
			else
			{
				pickWeapon = false;
			}
		}
		if (pickWeapon)
		{
			this.mChosenClosestWeapon = this.mClosestWeapon;
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
			this.SetOccupied();
		}
		else if (pickPowerUp)
		{
			this.mChosenClosestPowerUp = this.mClosestPowerUp;
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
		}
		else if (this.mGoalManager.ClosestEnemy != null && this.mDistanceFromClosestEnemySqr < 25f && (this.mGoalManager.ClosestEnemy.transform.position - this.mCapturePointPosition).sqrMagnitude < this.mDistanceFromCapturePointSqr && UnityEngine.Random.Range(0, 100) > 50)
		{
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
			this.SetOccupied();
		}
	}
}
