/*
 * Tracks the power-ups a networked character holds and applies their effects. Pickups arrive
 * through ActivateInfiniteFixedPowerUp or ActivatePowerUp, and both end up calling a non-public
 * method named "Activate" plus the EPowerUp name, found by reflection on the runtime type. Weapon
 * switches all pass through ChangeWeapon, which releases the old weapon's power-ups, while weapon
 * levels and speed come from virtual members that the AI and player subclasses override. Horse and
 * unicorn live in the Bolt entity state: only the owner writes them, and every peer reacts through
 * the callbacks registered in Attached. Reset and ResetAllExceptKamikaze return the character to
 * one level-1 weapon with no pickups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bolt;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;

public class PowerUpController : EntityBehaviour<ICharacterState> {

	/// <summary>
	/// Prefix for the localization term keys built in ShowPowerUpGrabFeedback, for example
	/// "powerUp_Boots" or, for weapons, "powerUp_Sword_2".
	/// </summary>
	private const string POWER_UP_TEXT_PREFIX = "powerUp_";

	/// <summary>
	/// Start reads the Animator from this object, so it must be assigned in the scene before Start
	/// runs.
	/// </summary>
	public GameObject shield;

	protected bool mHasShield;
	protected int mBootsCount;

	/// <summary>
	/// Speed boosts that the subclasses pass to AddSpeed. Each boot adds 0.75, while horse (2.5)
	/// and unicorn (4.5) are applied after a speed reset, so they replace the boot bonus.
	/// </summary>
	protected float mBootSpeedBoost = 0.75f;
	protected float mHorseSpeedBoost = 2.5f;
	protected float mUnicornSpeedBoost = 4.5f;

	/// <summary>
	/// Cap on mBootsCount, checked when boots are picked up and used again to clamp the count in
	/// DeactivateMount.
	/// </summary>
	protected int mMaxBootsCount = 3;
	/// <summary>
	/// Base SetWeaponInfo sets this to 0 on every weapon pickup, and ForceAiWeaponValue overwrites
	/// it directly.
	/// </summary>
	protected int mCurrentWeaponValue = 1;

	protected Kamikaze mKamikaze;
	protected Unicorn mUnicorn;
	protected Character mCharacter;
	protected AnimationHandler mAnimations;

	private Animator mShieldAnimator;
	private List<PowerUp> mPowerUps;
	private EPowerUp mCurrentWeaponType;

	public List<PowerUp> PowerUps
	{
		get { return mPowerUps; }
	}

	public bool HasShield
	{
		get { return mHasShield; }
	}

	public bool IsHorseActive
	{
		// Returns false until the Bolt entity is attached, because networked state can't be read
		// before then.
		get
		{
			if (entity.isAttached)
			{
				return state.hasHorse;
			}

			return false;
		}
	}

	public bool IsKamikazeActive
	{
		get { return mKamikaze.IsActive; }
	}
	
	public int BootsCount
	{
		get { return mBootsCount; }
	}

	public int MaxBootsCount
	{
		get { return mMaxBootsCount; }
	}

	public int CurrentWeaponValue
	{
		get { return mCurrentWeaponValue; }
	}

	public virtual int CurrentWeaponLevel
	{
		// The base class has no weapon objects, so it always reports level 1. Subclasses read the
		// level from their active weapon.
		get { return 1; }
	}

	public EPowerUp CurrentWeaponType
	{
		get { return mCurrentWeaponType; }
	}

	public virtual Weapon CurrentWeapon
	{
		get { return null; }
	}

	/// <summary>
	/// Creates the power-up list here so that Reset, HasPowerUp and ChangeWeapon can run before
	/// Start.
	/// </summary>
	protected virtual void Awake()
	{
		mPowerUps = new List<PowerUp>();
		mAnimations = GetComponentInChildren<AnimationHandler>();
		mKamikaze = GetComponent<Kamikaze>();
		mUnicorn = GetComponent<Unicorn>();
		mCharacter = GetComponent<Character>();
	}

	/// <summary>
	/// Registering on the state properties makes horse and unicorn changes from any peer, including
	/// this owner, run the same handlers.
	/// </summary>
	public override void Attached()
	{
		state.AddCallback("hasUnicorn", OnHasUnicornChanged);
		state.AddCallback("hasHorse", OnHasHorseChanged);
	}

	protected virtual void Start()
	{
		mShieldAnimator = shield.GetComponent<Animator>();
	}

	/// <summary>
	/// Returns true only when the pickup changed something. Drill level 2 gives the auto drill and
	/// any other level gives the plain drill. Sword level 2 gives the medium sword and any other
	/// level gives the long sword. Bow level 1 gives the normal bow and any other level gives the
	/// explosive bow. Every other type is activated only if it isn't already held.
	/// </summary>
	public virtual bool ActivateInfiniteFixedPowerUp(InfiniteFixedPowerUp aPowerUp)
	{
		switch (aPowerUp.mType)
		{
			case EPowerUp.Drill:
				if (aPowerUp.mLevel == 2) return ActivateAutoDrill();
				return ActivateDrill();
			case EPowerUp.Sword:
				if (aPowerUp.mLevel == 2) return ActivateMediumSword();
				return ActivateLongSword();
			case EPowerUp.Bow:
				if (aPowerUp.mLevel == 1) return ActivateNormalBow();
				return ActivateExplosiveBow();
			default:
				if (!HasPowerUp(aPowerUp.mType))
				{
					ActivatePowerUp(aPowerUp);
					return true;
				}
				break;
		}

		return false;
	}

	private bool HasPowerUp(EPowerUp aPowerUpType)
	{
		for (int i = 0; i < mPowerUps.Count; i++)
		{
			if (mPowerUps[i].mType == aPowerUpType)
			{
				return true;
			}
		}

		return false;
	}

	private bool ActivateDrill()
	{
		if (mCurrentWeaponType != EPowerUp.Drill)
		{
			ChangeWeapon(EPowerUp.Drill);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Switches to the drill, then forces one drill activation. In the subclasses that forced
	/// activation upgrades the now-active drill once.
	/// </summary>
	private bool ActivateAutoDrill()
	{
		if (mCurrentWeaponType != EPowerUp.Drill || CurrentWeaponLevel != 2)
		{
			ChangeWeapon(EPowerUp.Drill);
			ForcePowerup(EPowerUp.Drill);
			return true;
		}

		return false;
	}

	private bool ActivateMediumSword()
	{
		if (mCurrentWeaponType != EPowerUp.Sword || CurrentWeaponLevel != 2)
		{
			ChangeWeapon(EPowerUp.Sword);
			ForcePowerup(EPowerUp.Sword);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Two forced activations mean the subclasses upgrade the freshly selected sword twice, one
	/// more than ActivateMediumSword.
	/// </summary>
	private bool ActivateLongSword()
	{
		if (mCurrentWeaponType != EPowerUp.Sword || CurrentWeaponLevel != 3)
		{
			ChangeWeapon(EPowerUp.Sword);
			ForcePowerup(EPowerUp.Sword);
			ForcePowerup(EPowerUp.Sword);
			return true;
		}

		return false;
	}

	/// <summary>
	/// ActivateBow(null) runs before the switch. In the subclasses it either upgrades a bow that is
	/// already active or switches to the bow itself, and it plays the pickup sound.
	/// </summary>
	private bool ActivateNormalBow()
	{
		if (mCurrentWeaponType != EPowerUp.Bow || CurrentWeaponLevel != 1)
		{
			ActivateBow(null);
			ChangeWeapon(EPowerUp.Bow);
			return true;
		}

		return false;
	}

	private bool ActivateExplosiveBow()
	{
		if (mCurrentWeaponType != EPowerUp.Bow || CurrentWeaponLevel != 2)
		{
			ChangeWeapon(EPowerUp.Bow);
			ForcePowerup(EPowerUp.Bow);
			return true;
		}

		return false;
	}

	/// <summary>
	/// The power-up is added to the list before dispatch. ChangeWeapon only releases entries of the
	/// previous weapon type, so the new entry survives. The method name comes from the enum name,
	/// so EPowerUp.Cannon invokes ActivateCannon(aPowerUp). If no such method exists, GetMethod
	/// returns null and Invoke throws. SetWeaponInfo runs after the Activate method, so it sees the
	/// upgraded level.
	/// </summary>
	public virtual void ActivatePowerUp(PowerUp aPowerUp)
	{
		mPowerUps.Add(aPowerUp);
		Type type = GetType();
		string methodName = "Activate" + aPowerUp.mType.ToString();
		MethodInfo methodInfo = type.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
		methodInfo.Invoke(this, new object[] {aPowerUp});

		if (aPowerUp.IsWeapon)
		{
			SetWeaponInfo(aPowerUp);
		}

		ShowPowerUpGrabFeedback(aPowerUp);
	}

	/// <summary>
	/// Runs the same reflected Activate method with a null argument. Nothing is added to mPowerUps
	/// and no feedback is shown, and the subclass boot handlers treat null as "reapply the speed
	/// without counting".
	/// </summary>
	public void ForcePowerup(EPowerUp aPowerUpType)
	{
		Type type = GetType();
		string methodName = "Activate" + aPowerUpType.ToString();
		MethodInfo methodInfo = type.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
		methodInfo.Invoke(this, new object[] {null});
	}

	/// <summary>
	/// The popup appears above the pickup at height 3 and the particle FX one unit higher, at 4.
	/// The popup text is tinted by team colour in team games and by skin colour otherwise.
	/// </summary>
	public void ShowPowerUpGrabFeedback(PowerUp aPowerUp)
	{
		Vector3 position = aPowerUp.transform.position;
		position.y = 3.0f;
		GameObject feedback = UIFeedbackSpawner.Instance.RequestFeedback(EFeedbacks.POWER_UP_GRABBED.Name, position, Quaternion.Euler(90f, 0f, 0f));
		string powerUptext = string.Empty;
		if (aPowerUp.IsWeapon)
		{
			powerUptext = POWER_UP_TEXT_PREFIX + aPowerUp.mType.ToString() + "_" + GetCurrentWeaponLevel();
		}
		else
		{
			powerUptext = POWER_UP_TEXT_PREFIX + aPowerUp.mType.ToString();
		}

		Character character = GetComponent<Character>();
		Color color;
		if (DataManager.Instance.CurrentMap.teamGame)
		{
			// The colour lookup is indexed with TeamId minus one.
			color = ColorUtil.GetColorFromTeamId(character.TeamId - 1);
		}
		else
		{
			color = ColorUtil.GetColorFromSkinId(character.SkinId);
		}

		position.y++;
		GameObject fx = FXSpawner.Instance.RequestFX(EFX.PICKUP_POWER_UP.Name, position);
		Array.ForEach(fx.GetComponentsInChildren<ParticleSystem>(), particle =>
			{
				particle.startColor = color;
			});
		feedback.GetComponent<PowerUpFeedback>().SetText(LocalizationManager.GetTermTranslation(powerUptext, false), GetLevelTextForPickedPowerUp(aPowerUp), character);
	}

	/// <summary>
	/// Builds the popup's level label. Boots show "Level Max" from 3 of 3, sword from level 3, and
	/// bow and drill from level 2. Below that the number is shown, for example "Level 2". Other
	/// types get an empty string.
	/// </summary>
	private string GetLevelTextForPickedPowerUp(PowerUp aPowerUp)
	{
		switch (aPowerUp.mType)
		{
			case EPowerUp.Boots:
				return "Level " + (BootsCount >= MaxBootsCount ? "Max" : BootsCount.ToString());
			case EPowerUp.Sword:
			{
				int currentLevel = GetCurrentWeaponLevel();
				return "Level " + (currentLevel >= 3 ? "Max" : currentLevel.ToString());
			}
			case EPowerUp.Bow:
			case EPowerUp.Drill:
			{
				int currentLevel = GetCurrentWeaponLevel();
				return "Level " + (currentLevel >= 2 ? "Max" : currentLevel.ToString());
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Subclasses clamp the active weapon's level to its MaxLevel. The base class has no weapon and
	/// returns 1.
	/// </summary>
	protected virtual int GetCurrentWeaponLevel()
	{
		return 1;
	}

	/// <summary>
	/// Releases every held power-up and clears shield, boots, kamikaze and mounts. Weapon visuals
	/// go back to level 1, but mCurrentWeaponType is left as it is, so subclasses switch back to
	/// the sword afterwards.
	/// </summary>
	public virtual void Reset()
	{
		for(int i = 0; i < mPowerUps.Count; i++)
		{
			mPowerUps[i].Release();
		}
		mPowerUps.Clear();
		mHasShield = false;
		mBootsCount = 0;
		mKamikaze.Reset();
		mUnicorn.Deactivate();
		RemoveShield();
		RemoveHorse();
		mCharacter.SkinHandler.SetSwordVisual(1);
		mCharacter.SkinHandler.SetBowVisual(1);
		mCharacter.SkinHandler.SetDrillVisual(1);
	}
	
	/// <summary>
	/// Same as Reset except that the Kamikaze component is neither reset nor stopped.
	/// </summary>
	public virtual void ResetAllExceptKamikaze()
	{
		for(int i = 0; i < mPowerUps.Count; i++)
		{
			mPowerUps[i].Release();
		}
		mPowerUps.Clear();
		mHasShield = false;
		mBootsCount = 0;
		mUnicorn.Deactivate();
		RemoveShield();
		RemoveHorse();
		mCharacter.SkinHandler.SetSwordVisual(1);
		mCharacter.SkinHandler.SetBowVisual(1);
		mCharacter.SkinHandler.SetDrillVisual(1);
	}
	
	/// <summary>
	/// The explosion FX, tinted with the skin colour, only plays if a shield was actually up. The
	/// networked shielded flag is written only by the owner.
	/// </summary>
	public void RemoveShield()
	{
		if (mHasShield)
		{
			GameObject fx = FXSpawner.Instance.RequestFX(EFX.SHIELD_EXPLOSION.Name, transform.position);
			var particles = fx.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem particle in particles)
			{
				particle.startColor = mCharacter.SkinColor;
			}

		}

		mHasShield = false;
		if (this.entity.isAttachedAndOwner())
		{
			state.shielded = false;
		}
		// Any exception from the animator, such as the animator not yet being cached by Start, is
		// swallowed so that the shield power-up entries are still removed below.
		try
		{
			mShieldAnimator.SetBool(Animator.StringToHash("shieldShown"), false);
		}
		catch (Exception)
		{
		}
		RemovePowerUp(EPowerUp.Shield);
	}

	public virtual void RemoveHorse()
	{
		// Only the owner writes state. Clearing hasHorse then fires OnHasHorseChanged, which runs
		// DeactivateMount.
		if (this.entity != null && this.entity.isAttachedAndOwner())
		{
			
			state.hasHorse = false;
			state.hasUnicorn = false;
		}
	}

	/// <summary>
	/// The base class has no weapon data, so the value is 0. The AI override computes it from the
	/// picked power-up and the weapon level.
	/// </summary>
	protected virtual void SetWeaponInfo(PowerUp aPowerUp)
	{
		mCurrentWeaponValue = 0;
	}

	public void ForceAiWeaponValue(int aValue)
	{
		mCurrentWeaponValue = aValue;
	}

	/// <summary>
	/// Releases and removes every entry of the given type. The i-- re-examines the element that
	/// shifted into the freed slot.
	/// </summary>
	private void RemovePowerUp(EPowerUp aPowerUpType)
	{
		for (int i = 0; i < mPowerUps.Count; i++)
		{
			if (mPowerUps[i].mType == aPowerUpType)
			{
				mPowerUps[i].Release();
				mPowerUps.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Old-weapon power-ups are released only when the type actually changes, so picking the same
	/// weapon again keeps its entries. The animation handler receives the enum name as the weapon
	/// string.
	/// </summary>
	protected virtual void ChangeWeapon(EPowerUp aWeaponType)
	{
		if (mCurrentWeaponType != aWeaponType)
		{
			for (int i = 0; i < mPowerUps.Count; i++)
			{
				if (mPowerUps[i].mType == mCurrentWeaponType)
				{
					mPowerUps[i].Release();
					mPowerUps.RemoveAt(i);
					i--;
				}
			}
		}

		mAnimations.currentWeapon = aWeaponType.ToString();
		mCurrentWeaponType = aWeaponType;
	}

	/// <summary>
	/// These Activate methods are found by name through reflection, so renaming one breaks dispatch
	/// for its EPowerUp value. The overrides upgrade the weapon before calling base, so the visual
	/// is set from the upgraded level.
	/// </summary>
	protected virtual void ActivateSword(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupSword.ToString(), transform);
		mCharacter.SkinHandler.SetSwordVisual(CurrentWeaponLevel);
	}

	protected virtual void ActivateBow(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupBow.ToString(), transform);
		mCharacter.SkinHandler.SetBowVisual(CurrentWeaponLevel);
	}

	protected virtual void ActivateCrossbow(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupCrossbow.ToString(), transform);
		ChangeWeapon(EPowerUp.Crossbow);
	}

	protected virtual void ActivateDrill(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupDrill.ToString(), transform);
		mCharacter.SkinHandler.SetDrillVisual(CurrentWeaponLevel);
	}

	protected virtual void ActivateBoots(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupBoots.ToString(), transform);
	}

	protected virtual void ActivateShield(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupShield.ToString(), transform);
		try
		{
			mShieldAnimator.SetBool(Animator.StringToHash("shieldShown"), true);
		}
		catch (Exception)
		{
		}
		mHasShield = true;
	}

	protected virtual void ActivateBombSpawner(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupBomb.ToString(), transform);
		ChangeWeapon(EPowerUp.BombSpawner);
	}

	protected virtual void ActivateRailGun(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupRailgun.ToString(), transform);
		ChangeWeapon(EPowerUp.RailGun);
	}

	protected virtual void ActivateBoomerang(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupBoomerang.ToString(), transform);
		ChangeWeapon(EPowerUp.Boomerang);
	}

	protected virtual void ActivateMedicGun(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupMedicGun.ToString(), transform);
		ChangeWeapon(EPowerUp.MedicGun);
	}

	protected virtual void ActivateLightningStaff(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupStaff.ToString(), transform);
		ChangeWeapon(EPowerUp.LightningStaff);
	}

	protected virtual void ActivateCannon(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupCannon.ToString(), transform);
		ChangeWeapon(EPowerUp.Cannon);
	}

	/// <summary>
	/// Unlike the other weapons, the minigun plays no pickup sound.
	/// </summary>
	protected virtual void ActivateMinigun(PowerUp aPowerUp)
	{
		ChangeWeapon(EPowerUp.Minigun);
	}

	protected virtual void ActivateKamikaze(PowerUp aPowerUp)
	{
		if (!IsKamikazeActive)
		{
			mKamikaze.Activate();
		}
	}

	/// <summary>
	/// Non-owners do nothing. The first horse pickup sets hasHorse, a second sets hasUnicorn, and
	/// any further pickup changes nothing.
	/// </summary>
	protected virtual void ActivateHorse(PowerUp aPowerUp)
	{
		if (!this.entity.isAttachedAndOwner())
		{
			return;
		}
		
		if (!state.hasHorse)
		{
			state.hasHorse = true;
		}
		else if (!state.hasUnicorn)
		{
			state.hasUnicorn = true;
		}
	}

	/// <summary>
	/// Runs on every peer when hasHorse changes. True adds the horse, records the stat and plays
	/// the sound, while false tears the mount down.
	/// </summary>
	private void OnHasHorseChanged()
	{
		if (state.hasHorse)
		{
			mCharacter.AddHorse();
			StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.HorsePicked, 1);
			AudioController.Play(ESound.HorsePickup.ToString(), transform);
		}
		else
		{
			DeactivateMount();
		}
	}
	
	/// <summary>
	/// Branches on hasHorse rather than on hasUnicorn. While a horse is held, the unicorn is added
	/// and activated, and otherwise the mount is torn down.
	/// </summary>
	private void OnHasUnicornChanged()
	{
		if (state.hasHorse)
		{
			mCharacter.AddUnicorn();
			StatsTracker.Instance.UpdateStateWithPlayer(mCharacter, ETrackedStat.UnicornPicked, 1);
			mUnicorn.Activate();
		}
		else
		{
			DeactivateMount();
		}
	}

	/// <summary>
	/// Removes the horse entries and re-applies one boot boost per boot held, because mounting had
	/// reset the speed. For example, 2 boots means two ActivateBoots(null) calls, which add 1.5
	/// speed. The count is clamped to the cap first.
	/// </summary>
	private void DeactivateMount()
	{
		mUnicorn.Deactivate();
		RemovePowerUp(EPowerUp.Horse);
		mBootsCount = Mathf.Min(mBootsCount, mMaxBootsCount);
		for (int i = 0; i < mBootsCount; i++)
		{
			ActivateBoots(null);
		}
	}

	/// <summary>
	/// On the server this reads aPowerUp's position, so a forced activation with null fails there.
	/// Clients only play the sound.
	/// </summary>
	protected virtual void ActivateNinja(PowerUp aPowerUp)
	{
		AudioController.Play(ESound.PickupNinja.ToString(), transform);
		if (BoltNetwork.isServer)
		{
			ServerGlobalEvents.Instance.SpawnNinjasServer(mCharacter, aPowerUp.transform.position);
		}
	}

	public void ForceExplodeKamikaze()
	{
		if (mKamikaze.IsActive)
		{
			mKamikaze.ForceExplode();
		}
	}
}
