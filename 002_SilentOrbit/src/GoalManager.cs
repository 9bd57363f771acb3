/*
 * Drives one AI character's goals. Awake collects the active primary and secondary goal components
 * under the character and picks the one flagged first, and Start enters it. Initialize then looks
 * up scene objects for the current game mode, and the goals read them back through the properties.
 * Each Update, while the manager is active and the character alive, refreshes the closest enemy
 * and the nearest capturables, then runs the current secondary goal if there is one and otherwise
 * the primary goal. Secondary goals form a queue: the primary goal is paused when the queue
 * starts, and resumed when RemoveSecondaryGoal empties it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class GoalManager : ChainsawBehaviour {
	protected PrimaryGoal			mCurrentPrimaryGoal;
	/// <summary>
	/// Set in Awake to the goal flagged IsFirstGoal; Reset returns to it.
	/// </summary>
	protected PrimaryGoal			mFirstPrimaryGoal;
	protected SecondaryGoal 		mCurrentSecondaryGoal;
	protected SecondaryGoal 		mNewSecondaryGoal;
	protected List<PrimaryGoal>		mAllPrimaryGoals;
	protected List<SecondaryGoal>	mAllSecondaryGoals;
	/// <summary>
	/// Pending secondary goals in arrival order. The current secondary goal is removed from here
	/// when it ends, and index 0 is promoted in its place.
	/// </summary>
	protected List<SecondaryGoal>	mSecondaryGoalsQueued;
	private CharacterAI				mCharacterAI;
	private PowerUpControllerAI		mPowerUpControllerAI;
	protected	SecondaryGoalController	mSecondaryGoalController;
	protected	FrontTrigger			mFrontTrigger;

	/// <summary>
	/// Targets to go after: every grail, and each flag belonging to another team.
	/// </summary>
	private List<Capturable>	mCapturableObjects;
	/// <summary>
	/// Flags owned by this character's team.
	/// </summary>
	private List<Capturable>	mToProtectCapturableObjects;
	private	SoccerBall			mSoccerBall;
	private GladiatorArena		mGladiatorArena;
	private JuggernautPower		mJuggernautPower;
	private List<MobaCrystal>	mTeamCrystals;
	private List<MobaCrystal>	mEnemyCrystals;
	private List<PowerUp>		mDrills;
	private SoccerGoal			mEnemySoccerGoal;
	private SoccerGoal			mTeamSoccerGoal;
	private Capturable			mEnemyCapturable;
	private Capturable			mTeamCapturable;
	private List<DominationZone>	mDominationZones;
	protected	Character		mClosestEnemy;
	/// <summary>
	/// Scratch values shared by UpdateClosestCapturable and UpdateCapturableToProtect. Each search
	/// overwrites them, so they carry nothing between calls.
	/// </summary>
	protected	float			mDistance;
	protected	float			mNewDistance;
	private		Vector3			mJuggernautStartPosition;

	/// <summary>
	/// Gates Update; Activate sets it and Deactivate clears it.
	/// </summary>
	protected bool	mIsActive;

	// -------------------------
	// PROPERTIES
	// -------------------------
	public bool IsActive{
		get{ return mIsActive; }
	}

	public CharacterAI CharacterAI{
		get{ return mCharacterAI; }
	}

	public PowerUpControllerAI PowerUpControllerAI{
		get{ return mPowerUpControllerAI; }
	}

	public FrontTrigger FrontTrigger{
		get{ return mFrontTrigger; }
	}

	public SecondaryGoal CurrentSecondaryGoal{
		get{ return mCurrentSecondaryGoal; }
	}

	public SecondaryGoalController SecondaryGoalController{
		get{ return mSecondaryGoalController; }
	}

	public PrimaryGoal CurrentPrimaryGoal{
		get{ return mCurrentPrimaryGoal; }
	}

	public Capturable EnemyCapturable{
		get{ return mEnemyCapturable; }
	}

	public Capturable TeamCapturable{
		get{ return mTeamCapturable; }
	}

	public SoccerGoal EnemySoccerGoal{
		get{ return mEnemySoccerGoal; }
	}

	public SoccerGoal TeamSoccerGoal{
		get{ return mTeamSoccerGoal; }
	}

	public List<DominationZone> DominationZones{
		get{ return mDominationZones; }
	}
	
	public List<MobaCrystal> TeamCrystals{
		get{ return mTeamCrystals; }
	}
	
	public List<MobaCrystal> EnemyCrystals{
		get{ return mEnemyCrystals; }
	}

	public List<PowerUp> Drills{
		get{ return mDrills; }
	}

	public SoccerBall SoccerBall{
		get{ 
			// Searches the scene whenever the cached reference is null, so the ball is found even
			// if InitSoccer never ran.
			if( mSoccerBall == null ){
				mSoccerBall = FindObjectOfType(typeof( SoccerBall )) as SoccerBall;
			}

			return mSoccerBall; 
		}
	}

	public GladiatorArena GladiatorArena{
		get{ return mGladiatorArena; }
	}

	public JuggernautPower JuggernautPower{
		get{ return mJuggernautPower; }
	}

	public Vector3 JuggernautStartPosition{
		get{ return mJuggernautStartPosition; }
	}

	public Character ClosestEnemy{
		get{ return mClosestEnemy; }
	}

	public EPrimaryGoal PrimaryGoalType{
		get{ return mCurrentPrimaryGoal.GoalType; }
	}

	public virtual CharacterPathfinding Pathfinding{
		get{ return mCharacterAI.Pathfinding; }
	}

	public virtual int TeamId{
		get{ return mCharacterAI.mTeamId; }
	}



	// -------------------------
	// METHODS
	// -------------------------
	protected virtual void Awake(){
		// Characters tagged Ninja get InitNinja instead, so mSecondaryGoalController stays null
		// for them.
		if( tag == Enums.Stringify(ETag.Ninja) ){
			GetComponentInChildren<GoalInit>().InitNinja();
		}else{
			mSecondaryGoalController = GetComponentInChildren<GoalInit>().Initialize(this);
		}
		mCharacterAI = GetComponent<CharacterAI>();
		mPowerUpControllerAI = GetComponent<PowerUpControllerAI>();

		mFrontTrigger = GetComponentInChildren<FrontTrigger>();
		mFrontTrigger.Init(this);

		mAllPrimaryGoals = new List<PrimaryGoal>();
		mAllSecondaryGoals = new List<SecondaryGoal>();
		mSecondaryGoalsQueued = new List<SecondaryGoal>();
		mCapturableObjects = new List<Capturable>();
		mToProtectCapturableObjects = new List<Capturable>();

		// Only goals whose IsActive is true are kept. If several are flagged first, the last one
		// found wins. If none is flagged, mCurrentPrimaryGoal stays null for Start.
		Goal[] goals = GetComponentsInChildren<PrimaryGoal>();
		for( int i = 0; i < goals.Length; i++ ){
			if( goals[i].IsActive ){
				(goals[i] as PrimaryGoal).Initialize(this);
				mAllPrimaryGoals.Add(goals[i] as PrimaryGoal);
				if( (goals[i] as PrimaryGoal).IsFirstGoal ){
					mCurrentPrimaryGoal = goals[i] as PrimaryGoal;
					mFirstPrimaryGoal = mCurrentPrimaryGoal;
				}
			}
		}
		goals = GetComponentsInChildren<SecondaryGoal>();
		for( int i = 0; i < goals.Length; i++ ){
			if( goals[i].IsActive ){
				(goals[i] as SecondaryGoal).Initialize(this, mSecondaryGoalController);
				mAllSecondaryGoals.Add(goals[i] as SecondaryGoal);
			}
		}
	}

	void Start(){
		mCurrentPrimaryGoal.Enter();
	}

	/// <summary>
	/// Builds a method name from the map's game mode and invokes it if this type has a non-public
	/// instance method of that name; a mode named Soccer resolves to InitSoccer. If no method
	/// matches, nothing runs and the mode-specific fields stay unset.
	/// </summary>
	public void Initialize(){
		System.Type thisType = this.GetType();
		string methodName = "Init" + DataManager.Instance.CurrentMap.gameMode;
		MethodInfo theMethod = thisType.GetMethod(methodName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
		if( theMethod != null ){
			theMethod.Invoke(this, null);
		}
	}

	#region GOAL INITIALIZATION
	private void InitGrail(){
		InitCapturable();
	}

	private void InitCaptureTheFlag(){
		InitCapturable();
	}

	private void InitSoccer(){
		mSoccerBall = FindObjectOfType(typeof( SoccerBall )) as SoccerBall;

		SoccerGoal[] soccerGoals = FindObjectsOfType(typeof( SoccerGoal )) as SoccerGoal[];
		// A goal whose mTeamId matches this character's team is ours; any other goal is the
		// enemy's, and with several such goals the last one found is kept.
		for( int i = 0; i < soccerGoals.Length; i++ ){
			if( soccerGoals[i].mTeamId == mCharacterAI.TeamId ){
				mTeamSoccerGoal = soccerGoals[i];
			}else{
				mEnemySoccerGoal = soccerGoals[i];
			}
		}
	}

	private void InitGladiator(){
		mGladiatorArena = FindObjectOfType(typeof( GladiatorArena )) as GladiatorArena;
	}

	private void InitKillThemAll(){
		mJuggernautPower = FindObjectOfType(typeof( JuggernautPower )) as JuggernautPower;
		// Records the power's position at setup; JuggernautStartPosition keeps returning it after
		// the power moves.
		mJuggernautStartPosition = mJuggernautPower.transform.position;
	}

	private void InitCapturable(){
		// Grails are always targets. A flag is protected if it belongs to this team and targeted
		// otherwise. Capturables of any other type are ignored.
		Capturable[] capturables = FindObjectsOfType(typeof( Capturable )) as Capturable[];
		for( int i = 0; i < capturables.Length; i++ ){
			switch( capturables[i].CapturableType ){
			case ECapturable.Graal:
				mCapturableObjects.Add(capturables[i]);
				break;
			
			case ECapturable.Flag:
				if( mCharacterAI.TeamId == (capturables[i] as Flag).mTeamId ){
					mToProtectCapturableObjects.Add(capturables[i]);
				}else{
					mCapturableObjects.Add(capturables[i]);
				}
				break;
			}
		}
	}

	private void InitDomination(){
		DominationZone[] zones = FindObjectsOfType(typeof( DominationZone )) as DominationZone[];
		mDominationZones = new List<DominationZone>(zones.Length);
		
		for( int i = 0; i < zones.Length; i++ ){
			mDominationZones.Add(zones[i]);
		}
	}

	private void InitMoba(){
		// Splits crystals by team the same way InitSoccer splits goals, then collects every
		// power-up whose type is Drill.
		MobaCrystal[] crystals = FindObjectsOfType(typeof( MobaCrystal )) as MobaCrystal[];
		mTeamCrystals = new List<MobaCrystal>();
		mEnemyCrystals = new List<MobaCrystal>();

		for( int i = 0; i < crystals.Length; i++ ){
			if( crystals[i].mTeamId == mCharacterAI.TeamId ){
				mTeamCrystals.Add(crystals[i]);
			}else{
				mEnemyCrystals.Add(crystals[i]);
			}
		}

		mDrills = new List<PowerUp>();
		PowerUp[] allPowerUps = FindObjectsOfType(typeof( PowerUp )) as PowerUp[];
		for( int i = 0; i < allPowerUps.Length; i++ ){
			if( allPowerUps[i].mType == EPowerUp.Drill ){
				mDrills.Add(allPowerUps[i]);
			}
		}
	}
	#endregion



	public void Activate(){
		mIsActive = true;
	}

	/// <summary>
	/// Drops all secondary goals before stopping; the primary goal is left as it is.
	/// </summary>
	public void Deactivate(){
		ClearSecondaryGoals();
		mIsActive = false;
	}

	public virtual void Reset(){
		mSecondaryGoalsQueued.Clear();

		if( mCurrentSecondaryGoal != null ){
			mCurrentSecondaryGoal.Exit();
			mCurrentSecondaryGoal = null;
		}

		// Exit runs on the old primary goal even when it is already the first goal, so that goal
		// is left and re-entered cleanly.
		mCurrentPrimaryGoal.Exit();
		mCurrentPrimaryGoal = mFirstPrimaryGoal;
		mCurrentPrimaryGoal.Enter();
		mCharacterAI.Pathfinding.StopForceDirectMove();
	}

	protected virtual void Update(){
		if( mIsActive && mCharacterAI.IsAlive ){
			// Recomputed before the goals run, so they read this frame's closest enemy.
			mClosestEnemy = CharacterManager.Instance.GetClosestEnemyAliveNotInJail(mCharacterAI.TeamId, mCharacterAI.transform.position);

			UpdateClosestCapturable();
			UpdateCapturableToProtect();

			// A secondary goal takes over fully. The primary goal only gets UpdateSleepState,
			// where it may cancel secondaries once its own target is close.
			if( mCurrentSecondaryGoal != null ){
				mCurrentSecondaryGoal.Execute();
				mCurrentPrimaryGoal.UpdateSleepState();
			}else if( mCurrentPrimaryGoal != null ){
				mCurrentPrimaryGoal.Execute();
			}
		}
	}




	#region GOAL CHANGES
	public void ChangePrimaryGoal(EPrimaryGoal aGoalType){
		// The current goal is exited before the search; if no collected goal has that type, the
		// same goal is re-entered.
		mCurrentPrimaryGoal.Exit();
		for( int i = 0; i < mAllPrimaryGoals.Count; i++ ){
			if( mAllPrimaryGoals[i].GoalType == aGoalType ){
				mCurrentPrimaryGoal = mAllPrimaryGoals[i];
				break;
			}
		}
		mCurrentPrimaryGoal.Enter();
	}

	public void AddSecondaryGoal(ESecondaryGoal aGoalType){
		// While MedicGun is the current secondary goal, every request is ignored.
		if( mCurrentSecondaryGoal != null && mCurrentSecondaryGoal.GoalType == ESecondaryGoal.MedicGun ){
			return;
		}

		for( int i = 0; i < mAllSecondaryGoals.Count; i++ ){
			if( mAllSecondaryGoals[i].GoalType == aGoalType ){
				// The primary goal is paused only when the first secondary goal arrives. A type
				// already queued is not added twice, and only a goal that arrives with nothing
				// current is entered; later ones wait. Adding KillEnemy then DefendFromAttacker
				// gives [KillEnemy, DefendFromAttacker] with KillEnemy current.
				if( mSecondaryGoalsQueued.Count == 0 ){
					mCurrentPrimaryGoal.Pause();
				}
				if( !mSecondaryGoalsQueued.Contains(mAllSecondaryGoals[i]) ){
					mSecondaryGoalsQueued.Add(mAllSecondaryGoals[i]);
					if( mCurrentSecondaryGoal == null ){
						mCurrentSecondaryGoal = mAllSecondaryGoals[i];
						mCurrentSecondaryGoal.Enter();
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Only the current secondary goal can be removed; a matching goal that is merely queued stays
	/// in the queue. With [KillEnemy, DefendFromAttacker], removing KillEnemy enters
	/// DefendFromAttacker, while removing DefendFromAttacker first does nothing.
	/// </summary>
	public void RemoveSecondaryGoal(ESecondaryGoal aGoalType){
		for( int i = 0; i < mSecondaryGoalsQueued.Count; i++ ){
			if( mSecondaryGoalsQueued[i].GoalType == aGoalType ){
				if( mCurrentSecondaryGoal.GoalType == mSecondaryGoalsQueued[i].GoalType ){
					mCurrentSecondaryGoal.Exit();
					mSecondaryGoalsQueued.RemoveAt(i);
					// If another goal is waiting, it is entered and the controller is marked not
					// occupied; otherwise the primary goal resumes.
					if( mSecondaryGoalsQueued.Count > 0 ){
						mCurrentSecondaryGoal = mSecondaryGoalsQueued[0];
						mCurrentSecondaryGoal.Enter();
						mSecondaryGoalController.SetNotOccupied();
					}else{
						mCurrentSecondaryGoal = null;
						mCurrentPrimaryGoal.Resume();
					}
				}
				break;
			}
		}
	}

	public void ClearSecondaryGoals(){
		if( mCurrentSecondaryGoal != null ){
			mCurrentSecondaryGoal.Exit();
			mCurrentSecondaryGoal = null;
		}
		mSecondaryGoalsQueued.Clear();
	}
	#endregion





	#region CAPTURABLE OBJECT
	/// <summary>
	/// With exactly one target the distance search is skipped. With none, mEnemyCapturable keeps
	/// its previous value.
	/// </summary>
	private void UpdateClosestCapturable(){
		if( mCapturableObjects.Count == 1 ){
			mEnemyCapturable = mCapturableObjects[0];
			return;
		}

		// Compares squared distances, so no square root is taken. Targets beyond about 3162 units,
		// a squared distance over 9999999, are never picked. Targets 3 and 5 units away give 9 and
		// 25, so the first is chosen.
		mDistance = 9999999f;
		for( int i = 0; i < mCapturableObjects.Count; i++ ){
			mNewDistance = ( mCapturableObjects[i].transform.position - mCharacterAI.transform.position ).sqrMagnitude;
			if( mNewDistance < mDistance ){
				mDistance = mNewDistance;
				mEnemyCapturable = mCapturableObjects[i];
			}
		}
	}

	private void UpdateCapturableToProtect(){
		// Same search as UpdateClosestCapturable, over the team's own flags, writing
		// mTeamCapturable.
		if( mToProtectCapturableObjects.Count == 1 ){
			mTeamCapturable = mToProtectCapturableObjects[0];
			return;
		}

		mDistance = 9999999f;
		for( int i = 0; i < mToProtectCapturableObjects.Count; i++ ){
			mNewDistance = ( mToProtectCapturableObjects[i].transform.position - mCharacterAI.transform.position ).sqrMagnitude;
			if( mNewDistance < mDistance ){
				mDistance = mNewDistance;
				mTeamCapturable = mToProtectCapturableObjects[i];
			}
		}
	}
	#endregion

	public void PickupCapturable(){
		// Tells a TakeCapturableObject goal about the pickup; secondary goals are cleared whatever
		// the primary goal is.
		if( mCurrentPrimaryGoal is PG_TakeCapturableObject ){
			(mCurrentPrimaryGoal as PG_TakeCapturableObject).TakeCapturable();
		}

		ClearSecondaryGoals();
	}

	public void Capture(){
		// Matches PG_CaptureObject and its subclasses, such as PG_CaptureFlag and PG_CaptureGrail.
		if( mCurrentPrimaryGoal is PG_CaptureObject ){
			(mCurrentPrimaryGoal as PG_CaptureObject).Capture();
		}
	}
}
