/*
 * Drives one networked player character through its life cycle on top of a Bolt entity. Bolt's
 * Attached reads the spawn token, then OnDataReady applies skin and team visuals and calls
 * Initialization, which places the character and calls Reset to make it alive. Hits flow through
 * OnHit: a shield is removed first, then a horse, and only then a PlayerDeathResponse is
 * broadcast. RemoteDeath applies the death on each peer and schedules ResetPositionServer and, on
 * the server, DoReset by name with Invoke. IsAlive, the invincibility flags, the timed Invoke
 * calls and the game-mode branches all read the shared map settings and must stay in this order.
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;
using System.Collections.Generic;

public class Character : Bolt.EntityEventListener<ICharacterState>, IHitable
{
	#region Variables
	protected const float TIME_BETWEEN_KILLS = 1.0f;
	/// <summary>
	/// The names below are passed to Invoke or CancelInvoke, which find methods by their string
	/// name. Each value must match a method name exactly, or the timed call silently does nothing.
	/// </summary>
	protected const string PLAYER_RESPAWN = "RespawnFX";
	protected const string DO_REMOTE_DEATH = "DoRemoteDeath";
	protected const string DO_REMOVE_SHIELD = "DoRemoveShield";
	protected const string DO_REMOVE_HORSE = "DoRemoveHorse";
	private const string CAPTURABLE_FX = "CapturableFX";
	private const string INVINCIBLE_FX = "InvincibleFX";
	private const string SHOCKWAVE_FX = "ShockwaveFX";
	private const string SHADOW_STR = "Shadow";
	private const string VISUAL_STR = "Visual";
	private const string DELAYEDATTACHWEAPONS_FUNC = "DelayedAttachWeapons";
	private const string SHOW_INDICATOR_FUNC = "ShowIndicator";
	/// <summary>
	/// Holds the name of StopInvincibility. Reset uses it to cancel and reschedule the end of spawn
	/// invincibility.
	/// </summary>
	private const string SHOW_INVINCIBILITY_FUNC = "StopInvincibility";
	private const string PLAYER_DEATH = "PlayerDeath";
	private const string HORSE_DEATH = "HorseDeath";
	private const string UNFREEZE_FUNC = "UnFreeze";
	private const string DO_RESET_FUNC = "DoReset";
	private const string RESET_POSITION_FUNC = "ResetPositionServer";
	private const string MAKE_POSITION_RESETABLE = "MakePositionResetable";

	[HideInInspector]
	public bool mJustReset = false;

	/// <summary>
	/// Starts at -1 until OnDataReady copies the id from the spawn token. Reset returns early when
	/// this is 0.
	/// </summary>
	public int mId = -1;
	public int mTeamId = -1;
	protected int mSkinId = -1;
	protected bool mCanRespawn = true;
	protected bool mPositionResetable = true;
	protected PowerUpController mPowerUpController;
	protected Capturable mCapturable;
	protected PlayerFeedbacks mSmallFeedbacks;
	/// <summary>
	/// Time of the previous kill, in the same units as the timestamps passed to HandleMultiKills.
	/// It is compared against TIME_BETWEEN_KILLS to decide whether a kill chain goes on.
	/// </summary>
	protected System.Double mLastKillTime = 0f;
	protected int mCurrentNbrKills = 0;
	protected int mDeathCount = 0;
	/// <summary>
	/// True while the character ignores OnHit and Kill. Reset sets it, StopInvincibility clears it
	/// unless medic gun protection holds it on, and HitByMedicGun sets it again.
	/// </summary>
	protected bool mIsInvincible = false;
	/// <summary>
	/// False from Reset until StopInvincibility runs. While it is false and the character has died
	/// at least once, Update flashes the mesh.
	/// </summary>
	protected bool mIsInvincibleInitOver = false;
	protected bool mIsCustomResetPosition = false;
	protected bool mIsInGladiatorArena = false;
	protected bool mIsJuggernautActive = false;
	protected Vector3 mCustomResetPosition;
	protected string mUserName;

	private ParticleSystem mCapturableFX;
	private ParticleSystem mShockwaveFx;
	private ParticleSystem mInvincibleFX;
	private ParticleSystem mDieFx;
	private ParticleSystem[] mTempFXs;
	protected SoulHunter mSoulHunter;
	protected ArmsRace mArmsRace;
	protected SkinHandler mSkinHandler;
	protected AnimationHandler mAnimHandler;
	protected AbstractScoring mScoring;
	private Ninja mTempNinja;

	/// <summary>
	/// The two translucent whites that Update alternates between during respawn invincibility.
	/// </summary>
	protected Color mFlashColor1 = new Color(1f, 1f, 1f, 0.3f);
	protected Color mFlashColor2 = new Color(1, 1, 1, 0.4f);
	protected float mFlashTimer;
	protected bool mIsColorReset = false, mIsFlashColorClear = false;

    protected float mAliveTime = 0f;
    public float mInvincibleTime = 3.0f;

	protected Weapon[] mWeapons;
	protected PlayerIndicator mIndicator;

	protected AudioObject mHorseGallopSound;

	private JuggernautPower mJuggernautPower;

	protected bool mIsAlive = false;

	protected Renderer[] mRenderers;
	protected GameObject mVisualGO;
	protected bool mInitialized = false;
	protected PlayerControls mPlayerControls;
	protected bool mProtectedByGun = false;

	protected Vector3 mLastDeathPosition;
	protected FreezeEffect mFreezeEffect;
	protected ResetEffect mResetEffect;

	/// <summary>
	/// Counts ShakeIceBlock calls since the last unfreeze. UnFreeze and Reset set it back to 0.
	/// </summary>
	private int mShakeCount = 0;

	/// <summary>
	/// ProtectedByGun as it was on the previous CheckProtectedGun call. It is kept so that only
	/// changes trigger the medic gun effects.
	/// </summary>
	private bool mLastProtected = false;

	private PlayerServerDataHandler mPlayerServerData;
	private string mUID;
	/// <summary>
	/// Set by RevokeCharacterControl on the server. ResetPositionServer gives control back to this
	/// connection after respawning.
	/// </summary>
	private BoltConnection mOriginalController;
	#endregion

	#region Unity Functions
	/// <summary>
	/// Caches the components and the named child effects. GetChildByName must find CapturableFX,
	/// InvincibleFX and ShockwaveFX children, because GetComponent is called on each result
	/// directly. Every Weapon found under this object gets a back-reference to this character.
	/// </summary>
	protected virtual void Awake()
    {
		mPlayerControls = GetComponent<PlayerControls>();
		mPowerUpController = GetComponent<PowerUpController>();
		mAnimHandler = GetComponentInChildren<AnimationHandler>();
		mIndicator = GetComponentInChildren<PlayerIndicator>();
		mFreezeEffect = GetComponentInChildren<FreezeEffect>();
		mResetEffect = GetComponentInChildren<ResetEffect>();
		mCapturableFX = gameObject.GetChildByName(CAPTURABLE_FX).GetComponent<ParticleSystem>();
		mInvincibleFX = gameObject.GetChildByName(INVINCIBLE_FX).GetComponent<ParticleSystem>();
		mShockwaveFx = gameObject.GetChildByName(SHOCKWAVE_FX).GetComponent<ParticleSystem>();
		mWeapons = GetComponentsInChildren<Weapon>();
		for (int i = 0; i < mWeapons.Length; i++)
			mWeapons[i].Initialize(this);

		if (SpecialSettings.Instance != null)
			mInvincibleTime = SpecialSettings.Instance.customInvincibilityTime;
	}
	
	protected virtual void Start()
    {
	}

	void OnDestroy() 
	{
		GlobalEvents.UnregisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft, true);
	}
	#endregion

	#region Bolt Event Functions
	/// <summary>
	/// Bolt calls this once the entity exists on this peer. The spawn token has to be applied
	/// through OnDataReady before the state callbacks are hooked up. The Rigidbody is kinematic on
	/// peers that do not own the entity, so only the owner simulates physics for it.
	/// </summary>
	public override void Attached()
	{
		base.Attached();
        CharacterSpawnToken spawnToken = this.entity.attachToken as CharacterSpawnToken;
        base.state.transform.SetTransforms(transform);

        OnDataReady(spawnToken);

		base.state.AddCallback("holdingAttack", OnHoldingAttackChange);
		base.state.OnAttack += OnAttack;
		GetComponent<Rigidbody>().isKinematic = !entity.isOwner;

		// The server data can show up after the entity, so the lookup is retried in the
		// background. IsJailed reads false until it is found.
		StartCoroutine(GetPlayerServerData());

		// This is the first spawn effect. Reset only plays it again once mDeathCount > 0, so the
		// first spawn shows it only once.
		PlayRespawnFX();

		GlobalEvents.RegisterEvent("PlayerMenuDataPlayerLeft", OnPlayerLeft);
	}

	/// <summary>
	/// Polls PlayerServerDataHandler every 0.2 seconds until a record for mId exists. The loop has
	/// no limit and runs for as long as this component keeps running coroutines.
	/// </summary>
	private IEnumerator GetPlayerServerData()
	{
		while (mPlayerServerData == null)
		{
			mPlayerServerData = PlayerServerDataHandler.GetPlayerById(mId);
			yield return new WaitForSeconds(0.2f);
		}
	}

	public override void Detached()
	{
		base.state.RemoveCallback("holdingAttack", OnHoldingAttackChange);
		base.state.OnAttack -= OnAttack;
	}

	/// <summary>
	/// Only human characters whose uid was set from the spawn token react when a player leaves. The
	/// first event parameter is compared with that uid.
	/// </summary>
	private void OnPlayerLeft (GlobalEventObject obj) 
	{
		if (this is CharacterAI) return;
		if (string.IsNullOrEmpty(mUID)) return;

		string uid = obj.parameters[0] as string;
		if (uid == mUID) 
		{
			CharacterHasLeftGame();
		}
	}

	/// <summary>
	/// A living character is torn down through MegaKill, which also turns off respawning. A dead
	/// one just has mCanRespawn cleared, so DoReset and RemoteDeath will not bring it back. After
	/// that it is removed from the score display and the character manager, and free-for-all scores
	/// are sorted again.
	/// </summary>
	private void CharacterHasLeftGame()
	{
		if (IsAlive) 
		{
			MegaKill();
		}
		else
		{
			mCanRespawn = false;
		}

		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.SerialKiller) {
			((SerialKillerLevelObjective) LevelManager.Instance.Objective).RemoveCharacter(mId);
		}
		ScoreUI.Instance.ForceHidePlayer(mId, mTeamId);
		CharacterManager.Instance.RemoveCharacter(this);

		if (!DataManager.Instance.CurrentMap.teamGame) {
			ScoreUI.Instance.SortPlayers();
		}
	}

    /// <summary>
    /// Mirrors the networked holdingAttack flag onto the weapon on peers that do not own this
    /// entity. The owner has already applied the input locally, so it returns early.
    /// </summary>
    void OnHoldingAttackChange()
    {
        if (IsCharacterIsHandledByMe)
            return;

        if (state.holdingAttack)
            PowerUpController.CurrentWeapon.DoUse(Vector2.zero, 0);
        else
            PowerUpController.CurrentWeapon.DoStopUse();
    }

	public void OnCapturablePickedUp(Capturable aCapturable)
	{
		PickupCapturable(aCapturable);
	}

	public void OnCapturableDropped(Capturable aCapturable)
	{
		DropCapturable();
	}

	/// <summary>
	/// On remote peers this replays a standard weapon's attack from the state event. The owner and
	/// non-standard weapons are skipped here.
	/// </summary>
	protected virtual void OnAttack()
	{
		if (mPowerUpController.CurrentWeapon.IsStandardWeapon && !IsCharacterIsHandledByMe)
			mPowerUpController.CurrentWeapon.DoUse(Vector2.zero, 0);
	}

	/// <summary>
	/// Edge detection: HitByMedicGun runs only when ProtectedByGun turns true, and
	/// StopHitByMedicGun only when it turns false. Update calls this every frame, so comparing
	/// against mLastProtected keeps the effects from restarting each frame.
	/// </summary>
	protected void CheckProtectedGun()
    {
		if (ProtectedByGun && mLastProtected != ProtectedByGun)
			HitByMedicGun();
		else if (!ProtectedByGun && mLastProtected != ProtectedByGun)
			StopHitByMedicGun();
		mLastProtected = ProtectedByGun;
	}
	#endregion
	
	#region Functions
	/// <summary>
	/// Copies identity, team, skin and name out of the spawn token. The visuals depend on these
	/// values and Initialization depends on the ids, so the assignments must come first.
	/// </summary>
	public virtual void OnDataReady(CharacterSpawnToken aToken)
    {
		mId = aToken.id;
		mTeamId = aToken.teamId;
		mSkinId = aToken.skinId;
		mUID = aToken.uid;
		mUserName = aToken.playerName;

		HandleSkinColor();

		Initialization();
	}

	/// <summary>
	/// Team games use the team visual and show the indicator, and take their colour from TeamId -
	/// 1. Free-for-all swaps textures to mSkinId + 1 and takes its colour from mSkinId. The chosen
	/// colour tints the capturable and shockwave effects, which SetDieFxColor reads back later.
	/// Swords then rebuild their effects to pick up the new skin.
	/// </summary>
	protected virtual void HandleSkinColor ()
    {
		mSkinHandler = GetComponentsInChildren<SkinHandler>(true)[0];
		mSkinHandler.SetVisibleSkin(this);

		Color aColor = Color.white;
		if (DataManager.Instance.CurrentMap.teamGame)
		{
			mSkinHandler.ChangeTeamVisual(TeamId);
			DoShowIndicator();
			aColor = ColorUtil.GetColorFromTeamId(TeamId - 1);
		}
		else
		{
			mSkinHandler.SwapSkinTextures(mSkinId + 1);
			aColor = ColorUtil.GetColorFromSkinId(mSkinId);
		}

		if (mCapturableFX != null)
			mCapturableFX.startColor = aColor;
		if (mShockwaveFx != null)
			mShockwaveFx.startColor = aColor;

		for (int i = 0; i < mWeapons.Length; i++) {
			if (mWeapons[i] is Sword) {
				(mWeapons[i] as Sword).InitSwordFx();
			}
		}
	}

	/// <summary>
	/// Runs from the IsAlive setter. It toggles the collider, the Visual child and every child
	/// Renderer together, so a dead character can neither be hit nor seen.
	/// </summary>
	protected void OnLifeStatusChanged()
	{
		GetComponent<Collider>().enabled = IsAlive;

		if (mVisualGO == null)
			mVisualGO = gameObject.GetChildByName(VISUAL_STR);
		mVisualGO.SetActive(IsAlive);

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = IsAlive;
	}
	
	/// <summary>
	/// Registers stats and places the character at its spawn point before Reset. Reset relies on
	/// mId and on the spawn position for its effects. Scoring callbacks are attached after Reset.
	/// Weapons attach to the skin's BoneAnimation 0.5 seconds later through DelayedAttachWeapons,
	/// and the name is written to the score UI once it is available.
	/// </summary>
	protected virtual void Initialization()
	{
		StatsManager.Instance.RegisterPlayer(Id, TeamId);

		if (!DataManager.Instance.CurrentMap.teamGame)
			SpawnPointManager.Instance.HandleFreeForAllSpawning(gameObject, Id, SkinId);
		else
			SpawnPointManager.Instance.HandleTeamSpawning(gameObject, TeamId);

		transform.position = SpawnPointManager.Instance.GetSpawnPosition(Id);

		Reset();
		mSmallFeedbacks = GetComponentsInChildren<PlayerFeedbacks>(true)[0];
		mScoring = GetComponent<AbstractScoring>();
		mScoring.AttachCallbacks();
        mSmallFeedbacks.GetComponent<FollowParent>().Unparent();

		mInitialized = true;

		InitArmsRace();
		InitSoulHunter();

		Invoke(DELAYEDATTACHWEAPONS_FUNC, 0.5f);

		StartCoroutine(WaitForUsername());
	}

	/// <summary>
	/// Checks every 0.1 seconds until a username exists, then writes it to the score UI. Map
	/// challenges are skipped.
	/// </summary>
	protected IEnumerator WaitForUsername()
	{
		while (string.IsNullOrEmpty(UserName)) {
			yield return new WaitForSeconds(0.1f);
		}

		if (!DataManager.Instance.IsMapChallenge) {
			if (!DataManager.Instance.CurrentMap.teamGame) {
				ScoreUI.Instance.SetPlayerUser(Id, UserName);
			}
			else {
				ScoreUI.Instance.SetTeamPlayerName(TeamId, SkinId, Id, UserName);
			}
		}
	}

	protected virtual void DoShowIndicator()
    {
		Invoke(SHOW_INDICATOR_FUNC, 0.3f);
	}

	protected void ShowIndicator()
    {
		mIndicator.Show(8f);
	}

	/// <summary>
	/// Needs mSkinHandler.CurrentSkin to have a BoneAnimation by the time the 0.5 second delay set
	/// in Initialization has passed.
	/// </summary>
	protected void DelayedAttachWeapons()
	{
		BoneAnimation anim = mSkinHandler.CurrentSkin.GetComponent<BoneAnimation>();
		for (int i=0; i < mWeapons.Length; i++)
		{
			Weapon aWeapon = mWeapons[i];
			aWeapon.AttachToVisual(anim);
		}
	}

	/// <summary>
	/// The custom position is used by both ResetPosition and PlayRespawnFX until ResetSpawnPosition
	/// clears the flag.
	/// </summary>
	public void SetCustomResetPosition(Vector3 aPosition)
	{
		mIsCustomResetPosition = true;
		mCustomResetPosition = aPosition;
	}

	public void ResetSpawnPosition()
	{
		mIsCustomResetPosition = false;
	}

	/// <summary>
	/// Brings the character back to life: removes the horse, restores normal speed, sets IsAlive
	/// and registers it as hittable again. It then starts spawn invincibility. CancelInvoke comes
	/// before Invoke so that an end time left over from a previous Reset cannot end the new
	/// invincibility early. With the default mInvincibleTime of 3, StopInvincibility runs 3 seconds
	/// after this call.
	/// </summary>
	public virtual void Reset()
	{
		if (mId == 0)
		{
			return;
		}

		mAliveTime = 0f;

		RemoveHorse();
		ChangeSpeedFactor(1f);
		IsAlive = true;

		if (mIndicator.Visual != null && DataManager.Instance.CurrentMap.teamGame)
		{ 
			mIndicator.gameObject.SetActive(true);
			mIndicator.Show(4f);
		}

		mPowerUpController.Reset();
		HittableManager.Instance.RegisterHittable(this);

		mAnimHandler.isPlayingWeapon = false;
		mAnimHandler.isWalking = false;
		mAnimHandler.forceAnimReset = true;
		// Lets Update restore the white mesh colour again once the flashing ends.
		mIsColorReset = false;
		mShakeCount = 0;

		if (mDeathCount > 0)
		{
			PlayRespawnFX();
		}

		if (mArmsRace != null && mArmsRace.gameObject.activeSelf)
		{
			mArmsRace.OnCharacterReset();
		}

		AudioController.Play(ESound.SpawnPlayer.ToString(), transform.position, null, 0.85f);

		mIsInvincible = true;
		mIsInvincibleInitOver = false;
		CancelInvoke(SHOW_INVINCIBILITY_FUNC);
		Invoke(SHOW_INVINCIBILITY_FUNC, mInvincibleTime);
	}

	protected void PlayRespawnFX()
	{
		Vector3 position = mIsCustomResetPosition ? mCustomResetPosition : SpawnPointManager.Instance.GetSpawnPosition(mId);
		GameObject respawnFX = FXSpawner.Instance.RequestFX(PLAYER_RESPAWN, position);
		ParticleSystem[] fx = respawnFX.GetComponentsInChildren<ParticleSystem>(true);
		for (int i=0; i < fx.Length; i++)
		{
			fx[i].startColor = ColorUtil.GetColorFromSkinId(SkinId);
		}
	}

	/// <summary>
	/// Ends spawn invincibility. The character stays invincible only while medic gun protection is
	/// on.
	/// </summary>
	protected void StopInvincibility()
	{
		mIsInvincible = mProtectedByGun;
		mIsInvincibleInitOver = true;
	}

	public void HitByMedicGun()
	{
		// Team 1 gets a blue glow, and every other team id gets red.
		mInvincibleFX.startColor = mTeamId == 1 ? new Color(0, 0.4f, 1) : Color.red;
		mIsInvincible = true;
		mInvincibleFX.Play();
	}

	/// <summary>
	/// StopInvincibility puts mIsInvincible back to mProtectedByGun, so this also keeps the
	/// character invincible if the protection is somehow still set.
	/// </summary>
	public void StopHitByMedicGun()
	{
		StopInvincibility();
		mInvincibleFX.Stop();
	}

	public void AddUnicorn()
	{
		if (mSkinHandler != null)
		{
			mSkinHandler.ShowUnicorn();
		}
	}

	public void AddHorse()
	{
		if (mSkinHandler != null)
		{
			mSkinHandler.ShowHorse();
			mHorseGallopSound = AudioController.Play(ESound.HorseGallop.ToString(), transform);
		}				
	}

	/// <summary>
	/// Always tells the power-up controller to drop the horse. The gallop sound and the horse
	/// visual are only cleared when they exist, so this is harmless to call when no horse is
	/// active.
	/// </summary>
	protected virtual void RemoveHorse()
	{
		mPowerUpController.RemoveHorse();

		if (mHorseGallopSound != null) {
			mHorseGallopSound.Stop();
			mHorseGallopSound = null;
		}
			

		if (mSkinHandler != null)
		{
			mSkinHandler.HideHorse();
		}
	}

	/// <summary>
	/// The ArmsRace child must exist. Outside ArmsRace mode it is deactivated, and Reset and
	/// OnKillEnemy check for that before using it.
	/// </summary>
	protected virtual void InitArmsRace()
	{
		mArmsRace = GetComponentInChildren<ArmsRace>();
		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.ArmsRace)
		{
			mArmsRace.Init(this);
		}
		else
		{
			mArmsRace.gameObject.SetActive(false);
		}
	}

	protected virtual void InitSoulHunter()
	{
		mSoulHunter = GetComponentInChildren<SoulHunter>();
		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.SoulHunter)
		{
			mSoulHunter.Init(SpawnPointManager.Instance.GetSpawnPosition(mId), SkinColor);
		}
		else
		{
			mSoulHunter.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the horse and every power-up except kamikaze, forces the minigun and shield, and
	/// slows the character to 0.6 of normal speed.
	/// </summary>
	public virtual void ActivateJuggernaut(JuggernautPower aJuggernautPower)
	{
		mJuggernautPower = aJuggernautPower;
		RemoveHorse();
		mIsJuggernautActive = true;
		mPowerUpController.ResetAllExceptKamikaze();
		mPowerUpController.ForcePowerup(EPowerUp.Minigun);
		mPowerUpController.ForcePowerup(EPowerUp.Shield);
		ChangeSpeedFactor(0.6f);
		mShockwaveFx.Play();
		AudioController.Play(ESound.PickupMinigun.ToString(), transform);
	}

	/// <summary>
	/// Carrying a capturable slows the character to 0.6 of normal speed. DropCapturable puts it
	/// back to 1.
	/// </summary>
	public virtual void PickupCapturable(Capturable aCapturable)
	{
		mCapturable = aCapturable;
		mShockwaveFx.Play();
		mCapturableFX.Play();
		ChangeSpeedFactor(0.6f);
	}

	void DropCapturable()
	{
		ChangeSpeedFactor(1f);
		mCapturableFX.Stop();
		mCapturableFX.Clear();
		mCapturable = null;
	}

	/// <summary>
	/// Returns false when nothing is carried. Otherwise it hands this character to the capturable's
	/// Capture.
	/// </summary>
	public virtual bool Capture()
	{
		if (mCapturable != null)
		{
			mCapturable.Capture(this);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs on the killer from RemoteDeath. Ninja victims do not advance ArmsRace and do not
	/// release a soul. In SoulHunter mode a soul is released only while the killer is still alive.
	/// </summary>
	public virtual void OnKillEnemy(Character aCharacterKilled, float aTimeStamp)
	{
		LevelManager.Instance.PlayerKilledSomeone(this);
		HandleMultiKills(aTimeStamp, aCharacterKilled);
		StatsManager.Instance.UpdateStatForPlayer(Id, EStats.Kill, 1);

		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.ArmsRace)
		{
			if (!(aCharacterKilled is Ninja))
				mArmsRace.OnEnemyKilled();
		}
		else if (DataManager.Instance.CurrentMap.gameMode == EGameModes.SerialKiller)
		{
			((SerialKillerLevelObjective) LevelManager.Instance.Objective).Kill(this, aCharacterKilled);
		}
		else if (DataManager.Instance.CurrentMap.gameMode == EGameModes.SoulHunter) {
			if (!(aCharacterKilled is Ninja) && mIsAlive) {
				SoulManager.Instance.ActivateSoul(this, aCharacterKilled);
			}
		}
	}

	/// <summary>
	/// A timestamp of 0 falls back to Time.time. Example: kills at 10.0, 10.5 and 12.0 give counts
	/// of 1 (10 seconds since the initial 0), then 2 (0.5 seconds apart), then 1 again (1.5 seconds
	/// is more than 1). The seventh kill in a chain unlocks the achievement, and an eighth wraps
	/// the count back to 1.
	/// </summary>
	protected virtual void HandleMultiKills(float aTimeStamp, Character aCharacterKilled)
	{
		if (aTimeStamp == 0f)
			aTimeStamp = Time.time;
		if (aTimeStamp - mLastKillTime > TIME_BETWEEN_KILLS)
			mCurrentNbrKills = 0;
		mCurrentNbrKills++;
		if (mCurrentNbrKills == 7)
			PlatformManager.Achievements.UnlockAchievement(Controls, EPlatformAchievement.EXTERMINATION);
		else if (mCurrentNbrKills > 7)
			mCurrentNbrKills = 1;
		if (mScoring != null)
			mScoring.Kill(mCurrentNbrKills, aCharacterKilled);	

		mLastKillTime = aTimeStamp;
	}

	/// <summary>
	/// Takes the character out without a networked death event. Respawning is always turned off,
	/// but the teardown only runs while the character is alive. The capturable drop and the soul
	/// clearing happen only on the server.
	/// </summary>
	public virtual void MegaKill()
	{
		mCanRespawn = false;

		if (mIsAlive)
		{
			if (mPowerUpController.IsHorseActive)
			{
				RemoveHorse();
			}

			StopWeapon();

			if (mCapturable != null && BoltNetwork.isServer)
			{
				mCapturable.DoDrop();
			}

			if (BoltNetwork.isServer && DataManager.Instance.CurrentMap.gameMode == EGameModes.SoulHunter)
				mSoulHunter.KillSouls();

			FXSpawner.Instance.RequestFX("DieFx_" + mSkinId, transform.position + new Vector3(0, 3, 0));
			mPowerUpController.Reset();
			mIndicator.KeepShown = false;
			IsAlive = false;
		}
	}

	/// <summary>
	/// Hits are ignored while the character is invincible or kamikaze is active. They are also
	/// ignored when the attacker is not handled on this peer, which keeps one hit from being
	/// handled twice. A null attacker passes that check. Damage is absorbed in layers: a shield is
	/// removed first, then a horse, and only then does the character die. aDamage is not read.
	/// </summary>
	public virtual void OnHit(Character aCharacter, EPowerUp aType, int aDamage)
	{
		if (mIsInvincible || mPowerUpController.IsKamikazeActive || (aCharacter != null && !aCharacter.IsCharacterIsHandledByMe))
			return;

		if (mPowerUpController.HasShield)
		{
			RemoveShieldNetworked();
		}
		else if (mPowerUpController.IsHorseActive)
		{
			RemoveHorseNetworked();
		}
		else
		{
			Die(aCharacter);
		}
	}

	/// <summary>
	/// Broadcasts to all clients. The receiving side presumably calls DoRemoveShield through the
	/// DO_REMOVE_SHIELD path.
	/// </summary>
	void RemoveShieldNetworked()
	{
		DestroyShieldResponse evnt = DestroyShieldResponse.Create(Bolt.GlobalTargets.AllClients);
		evnt.character = entity;
		evnt.Send();
	}

	public virtual void DoRemoveShield()
	{
		mPowerUpController.RemoveShield();
		AudioController.Play(ESound.ShieldBlock.ToString(), transform);
	}

	void RemoveHorseNetworked()
	{
		DestroyHorseResponse evnt = DestroyHorseResponse.Create(Bolt.GlobalTargets.AllClients);
		evnt.character = entity;
		evnt.Send();
	}

	public virtual void DoRemoveHorse()
	{
		FXSpawner.Instance.RequestFX(HORSE_DEATH, transform.position);
		SkeletonDispenser.Instance.SpawnHorseSkeleton(transform);
		AudioController.Play(ESound.HorseDie.ToString(), transform);
		RemoveHorse();
	}

	/// <summary>
	/// Refreezing restarts the 4 second automatic thaw instead of adding a second one.
	/// </summary>
	public virtual void Freeze()
	{
		mFreezeEffect.Activate();
		StopWeapon();
		CancelInvoke(UNFREEZE_FUNC);
		Invoke(UNFREEZE_FUNC, 4f);
	}

	public virtual void UnFreeze()
	{
		if (mFreezeEffect.IsActive)
		{
			mFreezeEffect.Deactivate();
		}
		mShakeCount = 0;
	}
	
	/// <summary>
	/// The completion test reads the count before it is incremented. Starting from 0, calls 1 to 12
	/// only shake the ice, and call 13 (count 12) breaks it. The owner tells the other peers about
	/// each shake, with frozen false when the ice broke.
	/// </summary>
	public void ShakeIceBlock()
	{
		bool complete = mShakeCount >= 12;

		mShakeCount++;

		if (complete)
		{
			UnFreeze();
			AudioController.Play(ESound.BreakIceComplete.ToString(), transform);
		}
		else
		{
			mFreezeEffect.Shake();
		}

		if (entity.isOwner)
		{
			FreezeShakeNotification evnt = FreezeShakeNotification.Create(entity, Bolt.EntityTargets.EveryoneExceptOwner);
			evnt.frozen = !complete;
			evnt.Send();
		}
	}

	/// <summary>
	/// Remote copies always shake the ice and thaw only when the owner reports that it broke. This
	/// peer does not keep its own count.
	/// </summary>
	public override void OnEvent(FreezeShakeNotification evnt) 
	{
		mFreezeEffect.Shake();

		if (!evnt.frozen)
		{
			UnFreeze();
			AudioController.Play(ESound.BreakIceComplete.ToString(), transform);
		}
	}

	public virtual void ResetPowerUps(Character aCharacter)
	{
		StopWeapon();
		RemoveHorse();
		mPowerUpController.ResetAllExceptKamikaze();
		mResetEffect.Activate(aCharacter);
	}
	
	public virtual void AddSpeed(float aAmount) { }

	public virtual void ChangeSpeedFactor(float aSpeedFactor) { }

	protected virtual void HorseDeath() { }

	protected virtual void LoseShield() { }

    /// <summary>
    /// Only one peer sends the death. That is the peer handling the killer, or the server when
    /// there is no killer. Everyone then applies it through the PlayerDeathResponse event.
    /// </summary>
    protected void CallDeathNetworked(Character aCharacter, bool aShouldSpawnSkeleton)
    {
        if (aCharacter != null && aCharacter.IsCharacterIsHandledByMe
			|| (aCharacter == null && BoltNetwork.isServer))
        {
			PlayerDeathResponse evnt = PlayerDeathResponse.Create(Bolt.GlobalTargets.AllClients);
			evnt.dead = entity;
			evnt.killer = aCharacter == null ? KSNetworkUtils.EmptyEntity : aCharacter.entity;
            evnt.spawnSkeleton = aShouldSpawnSkeleton;
            evnt.timestamp = BoltNetwork.serverTime;
            evnt.Send();

            StatsTracker.Instance.UpdateStateWithPlayer(aCharacter, ETrackedStat.Kill);
        }
    }

	protected virtual void Die(Character aCharacter)
    {
        CallDeathNetworked(aCharacter, true);
	}

	/// <summary>
	/// True only when the entity exists, is attached and is owned on this peer.
	/// </summary>
	public bool IsCharacterIsHandledByMe
	{
		get { return entity != null && entity.isAttachedAndOwner() ? true : false; }
	}

    public bool IsCharacterMine
    {
        get { return entity.hasControl; }
    }

	/// <summary>
	/// Souls are cleared on the server whether or not this peer handles the character. Only the
	/// handling peer broadcasts the death, with an empty killer.
	/// </summary>
	public void Suicide(bool aSpawnSkeleton)
	{
		if (BoltNetwork.isServer && DataManager.Instance.CurrentMap.gameMode == EGameModes.SoulHunter)
			mSoulHunter.KillSouls();
		
		if (!IsCharacterIsHandledByMe)
			return;

        PlayerDeathResponse evnt = PlayerDeathResponse.Create(Bolt.GlobalTargets.AllClients);
        evnt.dead = entity;
        evnt.killer = KSNetworkUtils.EmptyEntity;
        evnt.spawnSkeleton = aSpawnSkeleton;
        evnt.timestamp = BoltNetwork.serverTime;
        evnt.Send();
	}

    public override void OnEvent(UseProjectileWeaponResponse evnt)
    {
        PowerUpController.CurrentWeapon.DoUse(evnt.position.XZ(), evnt.rotation);
    }

    public override void OnEvent(StopWeaponUseResponse evnt)
    {
        PowerUpController.CurrentWeapon.DoStopUse();
    }

	/// <summary>
	/// Passes a null killer, so CallDeathNetworked sends only when this peer handles the character
	/// and is also the server. Invincibility blocks it.
	/// </summary>
	public void Kill(bool aSpawnSkeleton)
	{
		if (!mIsInvincible && IsCharacterIsHandledByMe)
		{
			CallDeathNetworked(null, aSpawnSkeleton);
		}
	}

	/// <summary>
	/// mAliveTime keeps counting even when no Visual is present. The shadow is placed each frame at
	/// a fixed offset from the character. After a respawn the mesh switches colour every 0.04
	/// seconds until invincibility ends, and then it is set back to white once. The very first
	/// spawn, with mDeathCount 0, does not flash.
	/// </summary>
	protected virtual void Update()
	{
		mAliveTime += Time.deltaTime;

		if (mAnimHandler.Visual == null) return;

		if (mSkinHandler.Shadow != null)
		{
			mSkinHandler.Shadow.transform.localPosition = transform.InverseTransformPoint(transform.position + new Vector3(-0.15f, -0.2f, 0.1f));
		}

		if (!mIsInvincibleInitOver && mDeathCount > 0)
		{
			mFlashTimer += Time.deltaTime;
			if (mFlashTimer >= 0.04f)
			{
				mFlashTimer = 0f;

				if (mAnimHandler.Visual != null)
				{
					mAnimHandler.Visual.updateColors = true;
					mAnimHandler.Visual.SetMeshColor(mIsFlashColorClear ? mFlashColor1 : mFlashColor2);
					mIsFlashColorClear = !mIsFlashColorClear;
				}
			}
		}
		else if (!mIsColorReset)
		{
			mIsColorReset = true;
			mAnimHandler.Visual.SetMeshColor(Color.white);
		}

		CheckProtectedGun();
	}

	/// <summary>
	/// Applies a death on every peer. Game-mode logic runs before RemoveHorse and before the
	/// power-up reset. The killer is credited only while the game is still running. Respawn is
	/// scheduled only if allowed: the position reset comes at 1.25 seconds, and the server's
	/// DoReset at 2 seconds. PositionResetable stays false for those 1.25 seconds. Setting IsAlive
	/// last hides the character and disables its collider.
	/// </summary>
	public virtual void RemoteDeath(Character aCharacter, bool aSpawnSkeleton, float aTimeStamp)
	{
		mCurrentNbrKills = 0;
		mDeathCount++;
		PlayDieSound();
		StopWeapon();
		UnFreeze();
		ChangeSpeedFactor(1f);
		DeathLogicForGameModes(aCharacter);
		RemoveHorse();

		if (mCapturable != null && BoltNetwork.isServer)
		{
			mCapturable.DoDrop();
		}

		if (mScoring != null)
		{
			mScoring.Die();
		}

		if (aCharacter != null && !LevelManager.Instance.GameFinished)
		{
			aCharacter.OnKillEnemy(this, aTimeStamp);
		}

		mPowerUpController.Reset();

		mIndicator.gameObject.SetActive(false);
		StatsManager.Instance.UpdateStatForPlayer(Id, EStats.Death, 1);
		mAnimHandler.StopAnimation();
		if (aCharacter != null && aCharacter.mSkinId == 13)
		{
			AudioController.Play(ESound.DragonFireKill.ToString(), transform.position, null);
			FXSpawner.Instance.RequestFX(EFX.DRAGON_KILL_FX.Name, transform.position + new Vector3(0, 3, 0));
		}
		else
		{
			PlayDieFx();
		}
		if (aSpawnSkeleton)
		{
			SkeletonDispenser.Instance.SpawnSkeletonInPlace(transform);
		}
		if (!LevelManager.Instance.GameFinished && mCanRespawn)
		{
			Invoke(RESET_POSITION_FUNC, 1.25f);
			if (BoltNetwork.isServer)
			{
				Invoke(DO_RESET_FUNC, 2f);
			}
		}
		mPositionResetable = false;
		Invoke(MAKE_POSITION_RESETABLE, 1.25f);
		StatsTracker.Instance.UpdateStateWithPlayer(this, ETrackedStat.Death);
		IsAlive = false;
		HittableManager.Instance.UnregisterHittable(this);
	}

    /// <summary>
    /// Server only. If the server does not control the entity, its current controller is stored and
    /// control is revoked. ResetPositionServer later sends that controller the new position and
    /// gives control back.
    /// </summary>
    public void RevokeCharacterControl()
    {
        if (!BoltNetwork.isServer)
        {
            return;
        }

        if (!this.entity.hasControl)
        {
            mOriginalController = this.entity.controller;
            this.entity.RevokeControl();
        }
        else
        {
            mOriginalController = null;
        }
    }

	private void MakePositionResetable()
	{
		mPositionResetable = true;
	}

	/// <summary>
	/// In KillThemAll a Juggernaut holder drops the power on the server. In JailBreak the victim is
	/// jailed, and the setter only writes on the server. In SoulHunter the souls go to the killer,
	/// or to a Ninja killer's owner, if that character is alive; otherwise they are destroyed.
	/// </summary>
	private void DeathLogicForGameModes(Character aKiller)
	{
		if (DataManager.Instance.CurrentMap.gameMode == EGameModes.KillThemAll)
		{
			if (mIsJuggernautActive && BoltNetwork.isServer)
			{
				JuggernautPower.Instance.DoDrop();
			}
			mIsJuggernautActive = false;
		}
		else if (DataManager.Instance.CurrentMap.gameMode == EGameModes.JailBreak)
        {
            IsJailed = true;
		}
		else if (DataManager.Instance.CurrentMap.gameMode == EGameModes.SoulHunter)
		{
			if (aKiller is Ninja)
			{
				mTempNinja = (Ninja) aKiller;

				if (mTempNinja.Owner.IsAlive)
				{
					mSoulHunter.TransferSouls(mTempNinja.Owner);
				}
				else
				{
					mSoulHunter.KillSouls();
				}
			}
			else if (aKiller != null && aKiller.IsAlive)
			{
				mSoulHunter.TransferSouls(aKiller);
			}
			else
			{
				mSoulHunter.KillSouls();
			}
		}
	}

	private void PlayDieSound()
	{
		AudioController.Play(SkinId == 13 ? ESound.SmokeDie.ToString() : ESound.Die.ToString(), transform.position, null);
	}

	private void PlayDieFx()
	{
		GameObject dieFx = FXSpawner.Instance.RequestFX("DieFx_" + mSkinId, transform.position + new Vector3(0, 3, 0));
		mDieFx = dieFx.GetComponent<ParticleSystem>();

		if (DataManager.Instance.CurrentMap.teamGame)
		{
			SetDieFxColorForTeamGame();
		}
		else
		{
			SetDieFxColor();
		}
	}

	/// <summary>
	/// The first particle system is the skin colour moved 35% toward white. The rest use the
	/// capturable effect's colour, which HandleSkinColor set, or plain white for skin id 10.
	/// </summary>
	private void SetDieFxColor()
	{
		mTempFXs = mDieFx.GetComponentsInChildren<ParticleSystem>();
		Color aColor = SkinColor;

		mTempFXs[0].startColor = Color.Lerp(aColor, Color.white, 0.35f);

		for (int i = 1; i < mTempFXs.Length; i++)
		{
			mTempFXs[i].startColor = mSkinId == 10 ? Color.white : mCapturableFX.startColor;
		}
	}

	/// <summary>
	/// The first particle system takes the skin colour of index 0 for team 1 and index 3 for other
	/// teams, moved 35% toward white. The rest use the team colour.
	/// </summary>
	private void SetDieFxColorForTeamGame()
	{
		mTempFXs = mDieFx.GetComponentsInChildren<ParticleSystem>();
		Color aColor = SkinColor;

		mTempFXs[0].startColor = Color.Lerp(ColorUtil.GetColorFromSkinId(mTeamId == 1 ? 0 : 3), Color.white, 0.35f);

		for (int i = 1; i < mTempFXs.Length; i++)
		{
			mTempFXs[i].startColor = aColor;
		}
	}

    /// <summary>
    /// Invoked 1.25 seconds after a death. If control was revoked, the position is pushed to the
    /// original controller before control is given back, so that controller starts from the spawn
    /// point.
    /// </summary>
    public void ResetPositionServer()
    {
        ResetPosition();

        if (mOriginalController != null)
        {
            var evnt = ForceEntityPosition.Create(mOriginalController);
            evnt.position = transform.position;
            evnt.entity = this.entity;
            evnt.Send();
            this.entity.AssignControl(mOriginalController);
        }
    }

    /// <summary>
    /// Choose in this order: a custom position, then the jail spawn for this team, then the spawn
    /// point. Jailing stores the jail position as the custom position, so later resets keep using
    /// it until ResetSpawnPosition. When the spawn transform is used, only its y and z rotation are
    /// copied. If no spawn transform exists, the position does not change.
    /// </summary>
    public void ResetPosition()
    {
        if (mIsCustomResetPosition)
        {
            transform.position = mCustomResetPosition;
        }
        else if (IsJailed)
        {
            mIsCustomResetPosition = true;
            mCustomResetPosition = JailZoneManager.Instance.GetJailZoneRespawnPosition(mTeamId);

            transform.position = mCustomResetPosition;
        }
        else
        {
            Transform spawnTransform = SpawnPointManager.Instance.GetSpawnTransform(mId);
            if (spawnTransform != null)
            {
                Vector3 euler = spawnTransform.rotation.eulerAngles;
				transform.position = spawnTransform.position;
				transform.rotation = Quaternion.Euler(0, euler.y, euler.z);
			}
        }
    }

    /// <summary>
    /// Runs on the server 2 seconds after a death. It checks GameFinished and mCanRespawn again,
    /// because either can change while it waits, for example when the player leaves.
    /// </summary>
    public void DoReset()
    {
        if (LevelManager.Instance.GameFinished || !mCanRespawn)
        {
            return;
        }

        PlayerRespawnResponse spawnEvnt = PlayerRespawnResponse.Create(Bolt.GlobalTargets.AllClients);
        spawnEvnt.respawningPlayer = entity;
        spawnEvnt.Send();
    }
	
	protected virtual void StopWeapon() { }

	#endregion

	#region Properties
	/// <summary>
	/// Assigning this always runs OnLifeStatusChanged, even when the value has not changed.
	/// </summary>
	public bool IsAlive
    {
        get { return mIsAlive; }
		set
		{
			mIsAlive = value;
			OnLifeStatusChanged();
		}
	}

	public int TeamId
	{
		get { return mTeamId; }
	}

	public int Id
	{
		get { return mId; }	
	}

	public float AliveTime
	{
		get { return mAliveTime; }	
	}

	public PowerUpController PowerUpController
	{
		get { return mPowerUpController; }	
	}

	public Flag Flag
	{
		get { return mCapturable as Flag; }	
	}

	public bool HasCapturable
	{
		get { return mCapturable != null ? true : false; }	
	}

	public virtual bool IsKamikazeActive
	{
		get { return mPowerUpController.IsKamikazeActive; }
	}

	public int Score
	{
		get { return mScoring.Score; }	
	}

	public int SkinId
	{
		get { return mSkinId; }
		set { mSkinId = value; }
	}

	public bool CanRespawn
	{
		get { return mCanRespawn; }
		set { mCanRespawn = value; }
	}

	public bool IsInGladiatorArena
	{
		get { return mIsInGladiatorArena; }
		set { mIsInGladiatorArena = value; }
	}

	public bool IsMoving
	{
		get { return mAnimHandler.isWalking; }
	}

	/// <summary>
	/// Reads false until the server data has been found. Writes are ignored off the server or
	/// before that data exists.
	/// </summary>
	public bool IsJailed
	{
		get {
			if (mPlayerServerData == null) return false;
			return mPlayerServerData.state.isJailed;
		}
		set {
			if (mPlayerServerData != null && BoltNetwork.isServer) {
				mPlayerServerData.SetIsJailed(value);
			}
		}
	}

	public bool IsJuggernautActive
	{
		get { return mIsJuggernautActive; }	
	}

	public bool IsFrozen
	{
		get { return mFreezeEffect.IsActive; }
	}

	public AbstractScoring Scoring
	{
		get { return mScoring; }
	}

	public virtual Vector3 Velocity
	{
		get { return mPlayerControls.Velocity; }	
	}

	public SkinHandler SkinHandler
	{
		get { return mSkinHandler; }	
	}

	public SoulHunter SoulHunter
	{
		get { return mSoulHunter; }
	}

	/// <summary>
	/// Uses the same colour choice as HandleSkinColor: team colour at TeamId - 1 in team games,
	/// otherwise the skin colour.
	/// </summary>
	public Color SkinColor
	{
		get { return DataManager.Instance.CurrentMap.teamGame ? ColorUtil.GetColorFromTeamId(mTeamId - 1) : ColorUtil.GetColorFromSkinId(mSkinId); }
	}

	public string UserName
	{
		get { return mUserName; }
	}

	public AbstractControls Controls
	{
		get { return mPlayerControls != null ? mPlayerControls.Controls : null; }	
	}

	public bool PositionResetable
	{
		get { return mPositionResetable; }
	}

	public bool ProtectedByGun
	{
		get { return mProtectedByGun; }
		set { mProtectedByGun = value; }	
	}
	#endregion

}
