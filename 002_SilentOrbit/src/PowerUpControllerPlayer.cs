/*
 * Player variant of the power-up controller. Child Weapon components are keyed by type and
 * registered on the first Reset, speed changes go to PlayerControls, and every weapon switch is
 * passed on to the controls. Until that first Reset, mWeapons is empty and mCurrentWeapon is null,
 * so weapon-level reads and ChangeWeapon need Reset to have run.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpControllerPlayer : PowerUpController 
{

	private PlayerControls mControls;
	private Dictionary<EPowerUp, Weapon> mWeapons;
	private Weapon mCurrentWeapon;
	/// <summary>
	/// Makes SetupWeapons run once. A second run would add duplicate keys to mWeapons.
	/// </summary>
	private bool mIsFirstReset = true;

	public override Weapon CurrentWeapon
	{
		get { return mCurrentWeapon; }
	}

	public override int CurrentWeaponLevel
	{
		get { return mCurrentWeapon.Level; }
	}

	protected override void Awake()
	{
		base.Awake();
		mControls = GetComponent<PlayerControls>();
		mWeapons = new Dictionary<EPowerUp, Weapon>();
	}

	private void SetupWeapons()
	{
		Weapon[] weapons = GetComponentsInChildren<Weapon>();
		for (int i = 0; i < weapons.Length; i++)
		{
			mWeapons.Add(weapons[i].WeaponType, weapons[i]);
			weapons[i].gameObject.SetActive(false);
		}

		ChangeWeapon(EPowerUp.Sword);
	}

	/// <summary>
	/// Base Reset runs first and releases power-ups. Then weapons are registered on the first call
	/// only, the controls are reset, and the sword is selected.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		if (mIsFirstReset)
		{
			mIsFirstReset = false;
			SetupWeapons();	
		}
		mControls.Reset();
		ChangeWeapon(EPowerUp.Sword);
	}
	
	public override void ResetAllExceptKamikaze()
	{
		base.ResetAllExceptKamikaze();
		mControls.Reset();
		ChangeWeapon(EPowerUp.Sword);
	}
	
	protected override int GetCurrentWeaponLevel()
	{
		return mCurrentWeapon.Level > mCurrentWeapon.MaxLevel ? mCurrentWeapon.MaxLevel : mCurrentWeapon.Level;
	}

	/// <summary>
	/// Looks the weapon up with the indexer, so a type with no child Weapon throws
	/// KeyNotFoundException. The old weapon is reset and hidden before the new one is shown, reset
	/// and given to the controls.
	/// </summary>
	protected override void ChangeWeapon(EPowerUp aWeaponType)
	{
		base.ChangeWeapon(aWeaponType);

		if (mCurrentWeapon != null)
		{
			mCurrentWeapon.Reset();
			mCurrentWeapon.gameObject.SetActive(false);
		}
		mCurrentWeapon = mWeapons[aWeaponType];
		mCurrentWeapon.gameObject.SetActive(true);
		mCurrentWeapon.Reset();
		mControls.ChangeWeapon(mCurrentWeapon);
	}

	protected override void ActivateSword(PowerUp aPowerUp)
	{
		if (mWeapons[EPowerUp.Sword].gameObject.activeSelf)
		{
			mWeapons[EPowerUp.Sword].Upgrade();
		}
		else
		{
			ChangeWeapon(EPowerUp.Sword);
			mWeapons[EPowerUp.Sword].Upgrade();
		}
		
		base.ActivateSword(aPowerUp);
	}

	protected override void ActivateBow(PowerUp aPowerUp)
	{
		if (mWeapons[EPowerUp.Bow].gameObject.activeSelf)
		{
			mWeapons[EPowerUp.Bow].Upgrade();
		}
		else
		{
			ChangeWeapon(EPowerUp.Bow);
		}
		base.ActivateBow(aPowerUp);
	}

	protected override void ActivateDrill(PowerUp aPowerUp)
	{
		if (mWeapons[EPowerUp.Drill].gameObject.activeSelf)
		{
			mWeapons[EPowerUp.Drill].Upgrade();
		}
		else
		{
			ChangeWeapon(EPowerUp.Drill);
		}
		base.ActivateDrill(aPowerUp);

	}

	/// <summary>
	/// With the default cap of 3, the third boot unlocks the max-speed achievement. A null argument
	/// only re-adds speed, as in DeactivateMount.
	/// </summary>
	protected override void ActivateBoots(PowerUp aPowerUp)
	{
		if (aPowerUp == null)
		{
			mControls.AddSpeed(mBootSpeedBoost);
		}
		else if (mBootsCount < mMaxBootsCount)
		{
			mBootsCount++;
			if (mBootsCount == mMaxBootsCount)
			{
				PlatformManager.Achievements.UnlockAchievement(mCharacter.Controls, EPlatformAchievement.MAX_SPEED_BOOTS);
			}
			if (!IsHorseActive)
			{
				mControls.AddSpeed(mBootSpeedBoost);
			}
			base.ActivateBoots(aPowerUp);
		}
	}

	/// <summary>
	/// Reads the mount state before base writes it. The first horse pickup sets speed to reset plus
	/// 2.5, a second (unicorn) to reset plus 4.5.
	/// </summary>
	protected override void ActivateHorse(PowerUp aPowerUp)
	{
		if (!IsHorseActive)
		{
			mControls.ResetSpeed();
			mControls.AddSpeed(mHorseSpeedBoost);
		}
		else if (!state.hasUnicorn)
		{
			mControls.ResetSpeed();
			mControls.AddSpeed(mUnicornSpeedBoost);
		}
		base.ActivateHorse(aPowerUp);
	}

	public override void RemoveHorse()
	{
		mControls.ResetSpeed();
		base.RemoveHorse();
	}
}
