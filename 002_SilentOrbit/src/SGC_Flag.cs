/*
 * Picks secondary goals for a flag mode, splitting behavior by whether this AI carries a
 * capturable. UpdateController measures squared distances from the AI and from its team's capture
 * point, cached in Start, to the best weapon and power-up; the ChooseBest methods read those
 * fields in the same update. Carriers detour only when items are much nearer than the capture
 * point, while non-carriers compare item distance with the enemy flag or their own flag.
 * FindWeapon and FindPowerUp add the goal only when this AI is the living teammate closest to the
 * item. A defense reaction blocks choices for one second.
 */
using UnityEngine;

public class SGC_Flag : SecondaryGoalController
{
	/// <summary>
	/// These squared distances are written in UpdateController and read by the ChooseBest methods
	/// during the same update.
	/// </summary>
	private float mDistanceFromEnemyFlagSqr;
	private float mDistanceFromOurFlagSqr;
	private float mDistanceFromCapturePointSqr;
	private float mWeaponDistanceFromCapturePointSqr;
	private float mPowerUpDistanceFromCapturePointSqr;
	/// <summary>
	/// Cached once in Start for this AI's team; later position changes of the capture point are not
	/// picked up.
	/// </summary>
	private Vector3 mCapturePointPosition;
	private bool mIsInDefenseMode;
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
		// A non-carrier under kamikaze gets KillEnemy and still runs the normal logic below; a
		// carrier under kamikaze returns without choosing.
		if (this.mGoalManager.PowerUpControllerAI.IsKamikazeActive && !this.mGoalManager.CharacterAI.HasCapturable)
		{
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.KillEnemy);
		}
		else if (this.mGoalManager.PowerUpControllerAI.IsKamikazeActive)
		{
			return;
		}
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
					// 2000 exceeds the 300 cap, so a missing item is never chosen by the
					// ChooseBest methods even if its capture-point distance is left from an
					// earlier update.
					this.mWeaponDistanceSqr = 2000f;
					this.mPowerUpDistanceSqr = 2000f;
					this.mClosestWeapon = PowerUpManager.Instance.FindBestClosestWeapon(this.mGoalManager.PowerUpControllerAI);
					if (this.mClosestWeapon != null)
					{
						this.mWeaponDistanceSqr = (this.mGoalManager.transform.position - this.mClosestWeapon.transform.position).sqrMagnitude;
						this.mWeaponDistanceFromCapturePointSqr = (this.mClosestWeapon.transform.position - this.mCapturePointPosition).sqrMagnitude;
					}
					this.mClosestPowerUp = PowerUpManager.Instance.FindBestClosestPowerUp(this.mGoalManager.PowerUpControllerAI, true);
					if (this.mClosestPowerUp != null)
					{
						this.mPowerUpDistanceSqr = (this.mGoalManager.transform.position - this.mClosestPowerUp.transform.position).sqrMagnitude;
						this.mPowerUpDistanceFromCapturePointSqr = (this.mClosestPowerUp.transform.position - this.mCapturePointPosition).sqrMagnitude;
					}
					// DestroyedWallPercent 0.5 gives 8; small values are raised to the floor of 5.
					float grabDistanceSqr = WallManager.Instance.DestroyedWallPercent * 16f;
					grabDistanceSqr = Mathf.Max(grabDistanceSqr, 5f);
					if (this.mPowerUpDistanceSqr < grabDistanceSqr && this.mPowerUpDistanceSqr < this.mWeaponDistanceSqr)
					{
						this.FindPowerUp();
					}
					else if (this.mWeaponDistanceSqr < grabDistanceSqr)
					{
						this.FindWeapon();
					}
					else if (this.mGoalManager.CharacterAI.HasCapturable)
					{
						this.mDistanceFromCapturePointSqr = (this.mGoalManager.transform.position - this.mCapturePointPosition).sqrMagnitude;
						// Example: at squared distance 500 from the capture point, both items must
						// be nearer than 200 squared, and then only a roll above 90 (9%) proceeds.
						if (this.mDistanceFromCapturePointSqr > 140f && this.mDistanceFromCapturePointSqr - 300f > this.mPowerUpDistanceSqr && this.mDistanceFromCapturePointSqr - 300f > this.mWeaponDistanceSqr && UnityEngine.Random.Range(0, 100) > 90)
						{
							this.ChooseBestSecondaryGoalCapture();
						}
					}
					else
					{
						// Non-carriers require both EnemyCapturable and TeamCapturable to be set.
						// When the own flag is home, items must be nearer than the enemy flag and
						// a 49% roll must pass; otherwise items must be nearer than the own flag,
						// with a 79% roll.
						this.mDistanceFromEnemyFlagSqr = (this.mGoalManager.transform.position - this.mGoalManager.EnemyCapturable.transform.position).sqrMagnitude;
						this.mDistanceFromOurFlagSqr = (this.mGoalManager.transform.position - this.mGoalManager.TeamCapturable.transform.position).sqrMagnitude;
						if (this.mGoalManager.TeamCapturable.IsAtBase)
						{
							if (this.mDistanceFromEnemyFlagSqr > this.mPowerUpDistanceSqr && this.mDistanceFromEnemyFlagSqr > this.mWeaponDistanceSqr && UnityEngine.Random.Range(0, 100) > 50)
							{
								this.ChooseBestSecondaryGoalTake();
							}
						}
						else if (this.mDistanceFromOurFlagSqr > this.mPowerUpDistanceSqr && this.mDistanceFromOurFlagSqr > this.mWeaponDistanceSqr && UnityEngine.Random.Range(0, 100) > 20)
						{
							this.ChooseBestSecondaryGoalTake();
						}
					}
				}
			}
		}
	}
	private bool UpdateDefense()
	{
		// Carriers react to close enemies only on Easy. Non-carriers react at any difficulty
		// below Hard.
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
	/// Applies only the 300 cap and the nearer-item rule; with no item in range it attacks 69% of
	/// the time using the enemy distance last stored by UpdateDefense.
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
					this.FindWeapon();
				}
				else
				{
					this.FindPowerUp();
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
			this.FindWeapon();
		}
		else if (pickPowerUp)
		{
			this.FindPowerUp();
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
		// An item counts only within 300 of the AI and when it lies more than 4 squared units
		// nearer the capture point than the AI does. Example: AI at 200 from the capture point,
		// weapon at 150 gives 50, kept; weapon at 198 gives 2, dropped.
		if (this.mWeaponDistanceSqr > 300f || this.mDistanceFromCapturePointSqr - this.mWeaponDistanceFromCapturePointSqr <= 4f)
		{
			pickWeapon = false;
		}
		if (this.mPowerUpDistanceSqr > 300f || this.mDistanceFromCapturePointSqr - this.mPowerUpDistanceFromCapturePointSqr <= 4f)
		{
			pickPowerUp = false;
		}
		if (pickWeapon && (this.mWeaponDistanceFromCapturePointSqr - 4f * 4f) > this.mDistanceFromCapturePointSqr)
		{
			pickWeapon = false;
		}
		if (pickPowerUp && (this.mPowerUpDistanceFromCapturePointSqr - 4f * 4f) > this.mDistanceFromCapturePointSqr)
		{
			pickPowerUp = false;
		}
		// Unlike the Take variant, this has no attack fallback when neither item qualifies.
		if (pickWeapon && pickPowerUp)
		{
			if (Mathf.Abs(this.mWeaponDistanceSqr - this.mPowerUpDistanceSqr) < 4f)
			{
				if (UnityEngine.Random.Range(0, 100) > 50)
				{
					this.FindWeapon();
				}
				else
				{
					this.FindPowerUp();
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
			this.FindWeapon();
		}
		else if (pickPowerUp)
		{
			this.FindPowerUp();
		}
	}
	/// <summary>
	/// If a living teammate is closer to the weapon, no goal is added and the controller stays
	/// unoccupied, so the choice is retried on a later update.
	/// </summary>
	private void FindWeapon()
	{
		if (CharacterManager.Instance.GetClosestFriendlyAIAlive(this.mGoalManager.CharacterAI.TeamId, this.mClosestWeapon.transform.position) == this.mGoalManager.CharacterAI)
		{
			this.mChosenClosestWeapon = this.mClosestWeapon;
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindWeapon);
			this.SetOccupied();
		}
	}
	/// <summary>
	/// Same closest-teammate rule as FindWeapon, applied to the power-up.
	/// </summary>
	private void FindPowerUp()
	{
		if (CharacterManager.Instance.GetClosestFriendlyAIAlive(this.mGoalManager.CharacterAI.TeamId, this.mClosestPowerUp.transform.position) == this.mGoalManager.CharacterAI)
		{
			this.mChosenClosestPowerUp = this.mClosestPowerUp;
			this.mGoalManager.AddSecondaryGoal(ESecondaryGoal.FindPowerUp);
			this.SetOccupied();
		}
	}
}
