/*
 * AI variant of the power-up controller. It keeps one child WeaponController per weapon type,
 * shows only the active one, and applies speed changes to the GoalManager's pathfinding. Every
 * pickup also drops the bot's matching FindWeapon or FindPowerUp secondary goal.
 * CurrentWeaponLevel and CurrentWeapon read mCurrentWeaponController, which is first set in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpControllerAI : PowerUpController
{

	private GoalManager mGoalManager;
	private Dictionary<EPowerUp, WeaponController> mWeaponControllers;
	private WeaponController mCurrentWeaponController;

	public WeaponController CurrentWeaponController
	{
		get { return mCurrentWeaponController; }
	}

	public override int CurrentWeaponLevel
	{
		get { return mCurrentWeaponController.Weapon.Level; }
	}

	public override Weapon CurrentWeapon
	{
		get { return mCurrentWeaponController.Weapon; }
	}

	protected override void Awake()
	{
		base.Awake();
		mGoalManager = GetComponent<GoalManager>();
		mWeaponControllers = new Dictionary<EPowerUp, WeaponController>();
	}

	/// <summary>
	/// Keys each controller by its weapon's type, so two children with the same type make
	/// Dictionary.Add throw. All controllers start disabled and then the sword is enabled, so a
	/// sword controller must exist.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		WeaponController[] weaponControllers = GetComponentsInChildren<WeaponController>();
		for (int i = 0; i < weaponControllers.Length; i++)
		{
			mWeaponControllers.Add(weaponControllers[i].Weapon.WeaponType, weaponControllers[i]);
			weaponControllers[i].Weapon.gameObject.SetActive(false);
			weaponControllers[i].gameObject.SetActive(false);
		}

		mCurrentWeaponController = mWeaponControllers[EPowerUp.Sword];
		mCurrentWeaponController.gameObject.SetActive(true);
		mCurrentWeaponController.Weapon.gameObject.SetActive(true);
		mCurrentWeaponController.Reset();
	}

	/// <summary>
	/// Clamps to the weapon's maximum. For example, level 4 with MaxLevel 3 reports 3.
	/// </summary>
	protected override int GetCurrentWeaponLevel()
	{
		Weapon weapon = mCurrentWeaponController.Weapon;
		return weapon.Level > weapon.MaxLevel ? weapon.MaxLevel : weapon.Level;
	}

	/// <summary>
	/// Base Reset runs first and releases power-ups. Then the pathfinding speed is reset, the bot
	/// returns to the sword, and its weapon value goes back to 1.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		mGoalManager.Pathfinding.ResetSpeed();
		ChangeWeapon(EPowerUp.Sword);
		mCurrentWeaponValue = 1;
	}

	public override void ResetAllExceptKamikaze()
	{
		base.ResetAllExceptKamikaze();
		ChangeWeapon(EPowerUp.Sword);
		mCurrentWeaponValue = 1;
		mGoalManager.Pathfinding.ResetSpeed();
	}

	/// <summary>
	/// The secondary goal is dropped before the pickup is applied, whether or not base reports a
	/// change.
	/// </summary>
	public override bool ActivateInfiniteFixedPowerUp(InfiniteFixedPowerUp aPowerUp)
	{
		if (aPowerUp.IsWeapon)
		{
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.FindWeapon);
		}
		else
		{
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.FindPowerUp);
		}
		
		return base.ActivateInfiniteFixedPowerUp(aPowerUp);
	}

	public override void ActivatePowerUp(PowerUp aPowerUp)
	{
		base.ActivatePowerUp(aPowerUp);

		if (aPowerUp.IsWeapon)
		{
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.FindWeapon);
		}
		else
		{
			mGoalManager.RemoveSecondaryGoal(ESecondaryGoal.FindPowerUp);
		}
	}

	protected override void SetWeaponInfo(PowerUp aPowerUp)
	{
		// Runs after the Activate method, so the weapon level here is already upgraded.
		mCurrentWeaponValue = aPowerUp.GetValue(mCurrentWeaponController.Weapon.Level);
	}

	/// <summary>
	/// Base runs first and updates the weapon type. The old controller is reset and hidden, and the
	/// new one is shown and reset only if a controller exists for that type. Otherwise the previous
	/// controller stays current but hidden.
	/// </summary>
	protected override void ChangeWeapon(EPowerUp aWeaponType)
	{
		base.ChangeWeapon(aWeaponType);
			
		if (mCurrentWeaponController != null)
		{
			mCurrentWeaponController.Reset();
			mCurrentWeaponController.Weapon.gameObject.SetActive(false);
			mCurrentWeaponController.gameObject.SetActive(false);
		}

		if (mWeaponControllers != null && mWeaponControllers.ContainsKey(aWeaponType))
		{
			mCurrentWeaponController = mWeaponControllers[aWeaponType];
			mCurrentWeaponController.gameObject.SetActive(true);
			mCurrentWeaponController.Weapon.gameObject.SetActive(true);
			mCurrentWeaponController.Reset();
		}
	}

	/// <summary>
	/// If the sword is already showing, it is upgraded. Otherwise the bot switches to it and
	/// upgrades it as well. Bow and drill below do not upgrade when switched to.
	/// </summary>
	protected override void ActivateSword(PowerUp aPowerUp)
	{
		if (mWeaponControllers[EPowerUp.Sword].gameObject.activeSelf)
		{
			mWeaponControllers[EPowerUp.Sword].UpgradeWeapon();
		}
		else
		{
			ChangeWeapon(EPowerUp.Sword);
			mWeaponControllers[EPowerUp.Sword].UpgradeWeapon();
		}
		base.ActivateSword(aPowerUp);
	}

	protected override void ActivateBow(PowerUp aPowerUp)
	{
		if (mWeaponControllers[EPowerUp.Bow].gameObject.activeSelf)
		{
			mWeaponControllers[EPowerUp.Bow].UpgradeWeapon();
		}
		else
		{
			ChangeWeapon(EPowerUp.Bow);
		}
		base.ActivateBow(aPowerUp);

	}

	protected override void ActivateDrill(PowerUp aPowerUp)
	{
		if (mWeaponControllers[EPowerUp.Drill].gameObject.activeSelf)
		{
			mWeaponControllers[EPowerUp.Drill].UpgradeWeapon();
		}
		else
		{
			ChangeWeapon(EPowerUp.Drill);
		}
		base.ActivateDrill(aPowerUp);

	}

	/// <summary>
	/// A null argument comes from DeactivateMount and only re-adds speed. A real pickup counts up
	/// to the cap and adds speed only without a horse, since mounting replaces the speed.
	/// </summary>
	protected override void ActivateBoots(PowerUp aPowerUp)
	{
		if (aPowerUp == null)
		{
			mGoalManager.Pathfinding.AddSpeed(mBootSpeedBoost);
		}
		else if (mBootsCount < mMaxBootsCount)
		{
			mBootsCount++;
			if (!IsHorseActive)
			{
				mGoalManager.Pathfinding.AddSpeed(mBootSpeedBoost);
			}
			base.ActivateBoots(aPowerUp);
		}
	}

	/// <summary>
	/// Clears all secondary goals once kamikaze is activated.
	/// </summary>
	protected override void ActivateKamikaze(PowerUp aPowerUp)
	{
		base.ActivateKamikaze(aPowerUp);
		
		mGoalManager.ClearSecondaryGoals();
	}

	/// <summary>
	/// Speed is set before base writes the state, so IsHorseActive still reflects the previous
	/// mount. The first pickup sets speed to reset plus 2.5, the second to reset plus 4.5.
	/// </summary>
	protected override void ActivateHorse(PowerUp aPowerUp)
	{
		if (!IsHorseActive)
		{
			mGoalManager.Pathfinding.ResetSpeed();
			mGoalManager.Pathfinding.AddSpeed(mHorseSpeedBoost);
		}
		else if (!state.hasUnicorn)
		{
			mGoalManager.Pathfinding.ResetSpeed();
			mGoalManager.Pathfinding.AddSpeed(mUnicornSpeedBoost);
		}
		base.ActivateHorse(aPowerUp);
	}

	/// <summary>
	/// The medic-gun goal replaces other secondary goals only when the bot holds no capturable.
	/// </summary>
	protected override void ActivateMedicGun(PowerUp aPowerUp)
	{
		base.ActivateMedicGun(aPowerUp);
		
		if (!mGoalManager.CharacterAI.HasCapturable)
		{
			mGoalManager.ClearSecondaryGoals();
			mGoalManager.AddSecondaryGoal(ESecondaryGoal.MedicGun);	
		}
	}

	public override void RemoveHorse()
	{
		// Drops the mount speed. Boot bonuses come back through DeactivateMount once the hasHorse
		// callback fires.
		mGoalManager.Pathfinding.ResetSpeed();
		base.RemoveHorse();
	}
}
