using UnityEngine;

public class SGC_Domination : SecondaryGoalController
{
	/// <summary>
	/// Raised by UpdateDefense and cleared by the delayed SetReadyForDefense call one second later.
	/// </summary>
	private bool mIsInDefenseMode;
	/// <summary>
	/// Holds whether UpdateDefense fired this update; it is reset to false at the start of every
	/// non-kamikaze update.
	/// </summary>
	private bool mTempBool_1;
	protected override void Awake()
	{
		base.Awake();
	}
	protected override void Start()
	{
		base.Start();
	}
	/// <summary>
	/// Skipped during kamikaze. A defense reaction below Hard difficulty pre-empts item
	/// selection for this tick.
	/// </summary>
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
						// 2000 stands above the 300 cap used later, so a missing item is never
						// chosen by ChooseBestSecondaryGoal.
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
						// DestroyedWallPercent 0.5 gives a radius of 8; anything under 0.3125
						// falls below 5 and is raised to 5.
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
				// One second later SetReadyForDefense clears the mode so defense can trigger
				// again.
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
	/// Requires the current primary goal to be a PG_GoToTarget. Squared 36 means the target is more
	/// than 6 units away; closer than that, no secondary goal is added.
	/// </summary>
	private void ChooseBestSecondaryGoal()
	{
		if ((this.mGoalManager.CurrentPrimaryGoal as PG_GoToTarget).GetTargetDistanceSqr() > 6f * 6f)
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
				// Near-equal distances are settled by a roll: values 51 to 99 pick the weapon
				// (49%), 0 to 50 the power-up.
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
}
