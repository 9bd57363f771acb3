/*
 * Selects secondary goals for a gladiator mode, where the AI is pulled toward an arena.
 * UpdateController measures squared distances to the best weapon and power-up and grabs either if
 * it is within a fixed 4 units; otherwise ChooseBestSecondaryGoal runs only when the AI is away
 * from the arena or on a rare roll. That method acts only outside the arena, with a tighter item
 * cap than other modes and no attack fallback. The overridden SetOccupied also ends the occupied
 * state after six seconds.
 */
using UnityEngine;

public class SGC_Gladiator : SecondaryGoalController
{
	private bool mIsInDefenseMode;
	/// <summary>
	/// Records whether UpdateDefense fired this update; reset each non-kamikaze update.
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
						// 2000 exceeds the 81 cap in ChooseBestSecondaryGoal, so a missing item is
						// never chosen there.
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
						// Uses a fixed grab radius of squared 16, that is 4 units, instead of one
						// scaled by wall destruction.
						if (this.mPowerUpDistanceSqr < 16f && this.mPowerUpDistanceSqr < this.mWeaponDistanceSqr)
						{
							this.mChosenClosestPowerUp = this.mClosestPowerUp;
							this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
							this.SetOccupied();
						}
						else if (this.mWeaponDistanceSqr < 16f)
						{
							this.mChosenClosestWeapon = this.mClosestWeapon;
							this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
							this.SetOccupied();
						}
						else if ((this.mGoalManager.transform.position - this.mGoalManager.GladiatorArena.transform.position).sqrMagnitude > 30f || UnityEngine.Random.Range(0, 100) > 98)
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
		// Close-enemy defense happens only on Easy. Other difficulties below Hard never enter
		// defense mode here.
		if (DataManager.Instance.AIDifficulty == EAiDifficulty.Easy && this.mGoalManager.ClosestEnemy != null)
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
		return false;
	}
	/// <summary>
	/// Besides marking the controller occupied, schedules SetNotOccupied six seconds later, so each
	/// chosen goal stops blocking new choices after that time.
	/// </summary>
	protected override void SetOccupied()
	{
		this.mIsOccupied = true;
		this.Invoke("SetNotOccupied", 6f);
	}
	private void SetReadyForDefense()
	{
		this.mIsInDefenseMode = false;
	}
	private void ChooseBestSecondaryGoal()
	{
		bool pickWeapon = true;
		bool pickPowerUp = true;
		// Skips everything while inside the arena or within 4 units of its center. Items beyond
		// squared 81 (9 units) are ignored, and near-equal distances (under 4 apart) go to a roll
		// where the weapon wins 49%.
		if (!this.mGoalManager.CharacterAI.IsInGladiatorArena && (this.mGoalManager.transform.position - this.mGoalManager.GladiatorArena.transform.position).sqrMagnitude > 16f)
		{
			if (this.mWeaponDistanceSqr > 81f)
			{
				pickWeapon = false;
			}
			if (this.mPowerUpDistanceSqr > 81f)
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
		}
	}
}
