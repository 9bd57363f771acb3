/*
 * Runs a summoned AI fighter bound to an owning Character. A network spawn event sets its id,
 * team, skin and owner, then activates and resets it and registers it with the character manager,
 * and with the owner too when the owner is an AI. A hit kills it at once unless it is invincible
 * or the attacker is handled on another machine. RemoteDeath undoes those registrations, credits
 * the killer and stops pathfinding. Kills it makes are counted in the owner's stats and, in
 * SoulHunter, can release a soul for the owner.
 */
using Bolt;
using UnityEngine;

public class Ninja : CharacterAI {

	private bool mFirstSpawn;
	private Character mOwner;
	private CharacterAI mOwnerAI;

	public Ninja() : base() { }

	/// <summary>
	/// base.Awake is not called, so the components are fetched here, and each weapon is initialised
	/// with this ninja as its user.
	/// </summary>
	protected override void Awake() {
		// COMPONENTS
		mPowerUpController = GetComponent<PowerUpController>();
		mAnimHandler = GetComponentInChildren<AnimationHandler>();
		mFreezeEffect = GetComponentInChildren<FreezeEffect>();
		mGoalManager = GetComponent<GoalManager>();
		mPathfinding = GetComponent<CharacterPathfinding>();
		mWeapons = GetComponentsInChildren<Weapon>();
		for (int i = 0; i < mWeapons.Length; i++) {
			mWeapons[i].Initialize(this);
		}
		mCanRespawn = false;
	}

	protected void OnOwnerChanged() {

	}

	public void OnNinjaSpawned(NinjaSpawnResponse aEvent) {
		mId = aEvent.id;
		mTeamId = aEvent.teamId;
		SkinId = aEvent.skinId;
		Owner = aEvent.owner.GetComponent<Character>();
		if (mFirstSpawn) {
			Initialization();
			HandleSkinColor();
			mFirstSpawn = false;
		}
		// Reset returns early once the game is finished, so a ninja spawned then is not registered
		// as hittable or given active pathfinding.
		Activate();
		Reset();
		CharacterManager.Instance.AddNinja(this);

		// The AI owner is kept in mOwnerAI so RemoteDeath can remove the ninja from that owner's
		// list.
		if (mOwner is CharacterAI) {
			mOwnerAI = mOwner as CharacterAI;
			mOwnerAI.AddNinja(this);
		}

		// The spawn effect is placed one unit above the ninja's position.
		var pos = transform.position;
		pos.y += 1;

		FXSpawner.Instance.RequestFX(EFX.NINJA_SPAWN.Name, pos);
	}

	protected override void Start() {
		base.Start();
		// The ninja starts dead with pathfinding off and only comes alive when OnNinjaSpawned
		// runs.
		IsAlive = false;
		mPathfinding.Deactivate();
	}

	protected override void Initialization() {
		// Weapons are attached half a second later through a by-name Invoke.
		Invoke("DelayedAttachWeapons", 0.5f);
	}

	public override void Reset() {
		if (LevelManager.Instance.GameFinished)
			return;
		
		mAliveTime = 0;
		IsAlive = true;
		mAnimHandler.isPlayingWeapon = false;
		mAnimHandler.isWalking = false;
		mAnimHandler.forceAnimReset = true;
		if (mSkinHandler != null)
		{
			// Team maps show the owner's team visual, and other maps use texture index mSkinId +
			// 1, so skin 0 uses texture 1.
			if (DataManager.Instance.CurrentMap.teamGame)
			{
				mSkinHandler.ChangeTeamVisual(mOwner.TeamId);
			}
			else
				mSkinHandler.SwapSkinTextures(mSkinId + 1);
		}
		// This registration is undone in RemoteDeath.
		HittableManager.Instance.RegisterHittable(this);
		mGoalManager.Reset();
		mPathfinding.Reset();
		mPathfinding.Activate();

		StopInvincibility();
	}

	/// <summary>
	/// This only stops the ninja, shows the death effect while it is active and turns pathfinding
	/// off. The manager and hittable registrations stay in place.
	/// </summary>
	public override void MegaKill() {
		StopWeapon();
		if (gameObject.activeSelf)
			FXSpawner.Instance.RequestFX(EFX.PLAYER_DEATH.Name, transform.position);
		IsAlive = false;
		mPathfinding.Deactivate();
	}

	public override void OnHit(Character aCharacter, EPowerUp aType, int aDamage) {
		// Damage and power-up type are ignored, so any accepted hit is fatal, and a null attacker
		// still kills.
		if (mIsInvincible || (aCharacter != null && !aCharacter.IsCharacterIsHandledByMe))
			return;

		Die(aCharacter);
	}

	public override void ResetPowerUps(Character aCharacter) {
	}

	public override void RemoteDeath(Character aCharacter, bool aSpawnSkeleton, float aTimeStamp) {
		mCurrentNbrKills = 0;
		mDeathCount++;
		AudioController.Play(ESound.SkeletonDie.ToString(), transform.position, null);
		StopWeapon();

		if (aCharacter != null && !LevelManager.Instance.GameFinished)
			aCharacter.OnKillEnemy(this, aTimeStamp);

		IsAlive = false;
		// Only the server broadcasts the deactivation.
		if (BoltNetwork.isServer) {
			ServerGlobalEvents.Instance.DeactivateNinja(this);
		}

		FXSpawner.Instance.RequestFX(EFX.PLAYER_DEATH.Name, transform.position);
		if (aSpawnSkeleton)
			SkeletonDispenser.Instance.SpawnSkeletonInPlace(transform);

		CharacterManager.Instance.RemoveNinja(this);
		if (mOwnerAI != null) {
			mOwnerAI.RemoveNinja(this);
			// Clearing the field keeps a later death from removing the ninja from its owner a
			// second time.
			mOwnerAI = null;
		}

		mPathfinding.Deactivate();

		HittableManager.Instance.UnregisterHittable(this);
	}

	protected override void DoShowIndicator() {
	}

	public override void OnKillEnemy(Character aCharacterKilled, float aTimeStamp) {
		HandleMultiKills(aTimeStamp, aCharacterKilled);
		// The kill is credited to the owner's id, not to the ninja's.
		StatsManager.Instance.UpdateStatForPlayer(Owner.Id, EStats.Kill, 1);

		// A soul is released only in SoulHunter, only while the owner is alive, and never for a
		// killed ninja.
		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.SoulHunter && mOwner.IsAlive && !(aCharacterKilled is Ninja))
			SoulManager.Instance.ActivateSoul(mOwner, aCharacterKilled);
	}

	protected override void StopWeapon() {
	}

	protected override void OnAttack() {
		// An attack always fires the first weapon with a zero direction.
		mWeapons[0].DoUse(Vector2.zero, 0);
	}

	public override void OnEvent(StopWeaponUseResponse evnt) {
		mWeapons[0].StopUse();
	}

	public override bool IsKamikazeActive { get { return false; } }

	public Character Owner {
		get { return mOwner; }
		// Setting the owner also takes the owner's Scoring object, so this ninja scores for its
		// owner, and a null value throws here.
		set {
			mOwner = value;
			mScoring = mOwner.Scoring;
		}
	}
}
