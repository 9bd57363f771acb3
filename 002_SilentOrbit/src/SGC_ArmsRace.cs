/*
 * Decides, on each controller update, whether the AI leaves its main task to grab a weapon or
 * power-up, defend against a very close enemy, or attack one. UpdateController stores squared
 * distances to the best weapon and power-up in inherited fields, and ChooseBestSecondaryGoal reads
 * those fields, so it must run right after they are set. A chosen goal is passed to the goal
 * manager and SetOccupied blocks further choices until the controller is unoccupied again. A
 * defense reaction sets a one-second lockout during which nothing is chosen.
 */
using UnityEngine;

public class SGC_ArmsRace : SecondaryGoalController
{
	/// <summary>
	/// Set by UpdateDefense and cleared one second later by SetReadyForDefense; while set,
	/// UpdateController skips both the defense check and item selection.
	/// </summary>
	private bool mIsInDefenseMode;
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void Start()
	{
		base.Start();
	}
	/// <summary>
	/// Does nothing while kamikaze is active. The defense check runs only below Hard difficulty,
	/// and a triggered defense skips item selection for this tick.
	/// </summary>
	protected override void UpdateController()
	{
		if (!this.mGoalManager.PowerUpControllerAI.IsKamikazeActive)
		{
			bool defending = false;
			if (!this.mIsInDefenseMode && DataManager.Instance.AIDifficulty < EAiDifficulty.Hard)
			{
				defending = this.UpdateDefense();
			}
			if (!defending)
			{
				if (!this.mIsInDefenseMode)
				{
					if (!this.mIsOccupied)
					{
						// 2000 marks a missing item: it exceeds the 300 cap in
						// ChooseBestSecondaryGoal, so an absent weapon or power-up is never picked
						// there.
						this.mWeaponDistanceSqr = 2000f;
						this.mPowerUpDistanceSqr = 2000f;
						this.mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(this.mGoalManager.PowerUpControllerAI);
						if (this.mClosestWeapon != null)
						{
							this.mWeaponDistanceSqr = (this.mGoalManager.transform.position - this.mClosestWeapon.transform.position).sqrMagnitude;
						}
						this.mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(this.mGoalManager.PowerUpControllerAI, false);
						if (this.mClosestPowerUp != null)
						{
							this.mPowerUpDistanceSqr = (this.mGoalManager.transform.position - this.mClosestPowerUp.transform.position).sqrMagnitude;
						}
						// The instant-grab radius grows with wall destruction: a
						// DestroyedWallPercent of 0.5 gives 8, while 0.2 gives 3.2 and is raised
						// to the floor of 5.
						float grabDistanceSqr = WallManager.Instance.DestroyedWallPercent * 16f;
						grabDistanceSqr = Mathf.Max(grabDistanceSqr, 5f);
						// A power-up wins only when it is strictly nearer than the weapon; on
						// equal distances the weapon branch below handles it.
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
						else
						{
							this.ChooseBestSecondaryGoal();
						}
					}
				}
			}
		}
	}
	private bool UpdateDefense()
	{
		if (this.mGoalManager.ClosestEnemy != null)
		{
			this.mDistanceFromClosestEnemySqr = (this.mGoalManager.transform.position - this.mGoalManager.ClosestEnemy.transform.position).sqrMagnitude;
			if (this.mDistanceFromClosestEnemySqr < 7f)
			{
				this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.DefendFromAttacker);
				this.mIsInDefenseMode = true;
				this.SetNotOccupied();
				// Schedules the end of the lockout, after which UpdateDefense can fire again.
				this.Invoke("SetReadyForDefense", 1f);
				return true;
			}
		}
		return false;
	}
	private void SetReadyForDefense()
	{
		this.mIsInDefenseMode = false;
	}
	/// <summary>
	/// Ignores items beyond squared distance 300. When both qualify and differ by under 4,
	/// Random.Range(0,100) &gt; 50 holds for 49 of 100 values, so the weapon wins 49% of the time;
	/// otherwise the nearer one wins. With no item in range it takes KillEnemy 69% of the time,
	/// using the enemy distance last stored by UpdateDefense.
	/// </summary>
	private void ChooseBestSecondaryGoal()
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
}
