/*
 * Runs the end-of-match results screen. It builds one slot per position from child clips named
 * slot_N and slot_text_N, fills each slot with a character's stats in score order, plays win or
 * lose knight animations, and then returns to the menus. Start builds the slots and team visuals,
 * then deactivates the object, so nothing shows until Show is called. mLocked stops Update while a
 * transition runs. Otherwise Update ticks the countdown and lets each slot poll its controls. Once
 * IsReady holds, the screen hides itself offline; online, the lobby owner sends an exit message
 * and hiding happens through the OnStatScreenFinished handler.
 */
using UnityEngine;
using pumpkin.display;
using System.Collections.Generic;
using Smooth.Slinq;
using pumpkin.events;
using Smooth.Delegates;

public class BaseStatsScreen : ChainsawBehaviour
{
	/// <summary>
	/// How many slot_N and slot_text_N pairs InitializeStatSlots looks up, counting from 1.
	/// PopulateSlots indexes mSlots by position in a list padded to eight entries (or two teams of
	/// four), so this must be at least that length.
	/// </summary>
	public int numberOfSlots = 8;
	
	protected const string BLUE             = "blue",
						   RED              = "red",
						   DRAW				= "Draw",
						   MEDAL_TEAM_1		= "medal_team_1",
						   MEDAL_TEAM_2		= "medal_team_2",
						   RUG_TEAM_1		= "rug_team_1",
						   RUG_TEAM_2		= "rug_team_2";
	/// <summary>
	/// Seconds after the transition hides before IsReady becomes true even if slots are
	/// unconfirmed.
	/// </summary>
	protected const int    COUNTDOWN_TIME	= 30;
	
	protected const string END					  = "end";
	/// <summary>
	/// Text meshes are found by name plus a 1-based stat index; for example, "slot_txt_2" holds the
	/// second stat's value and "slot_txt_title_2" holds its label.
	/// </summary>
	protected const string BASE_TXT_MESH_NAME	  = "slot_txt_",
							BASE_TXT_MESH_NAME_TITLE	  = "slot_txt_title_",
	                         SLOT_PREFIX		  = "slot_",
							 SLOT_TEXTS			  = "slot_text_";

	/// <summary>
	/// Assigned in Awake, so the most recently awoken screen is the one Instance returns.
	/// </summary>
	private static BaseStatsScreen mInstance;
	
	/// <summary>
	/// Stats each slot shows per game mode, in display order. A mode missing from this table makes
	/// InitializeStatSlots throw KeyNotFoundException. All slots of a mode share the same list
	/// instance.
	/// </summary>
	protected static Dictionary<EGameModes, List<EStats>> mStatsToShowPerGameMode = new Dictionary<EGameModes, List<EStats>>()
	{
		{ EGameModes.Gladiator,			new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.CaptureTheFlag,		new List<EStats>() {EStats.FlagCapture, EStats.Kill, EStats.Death}},
		{ EGameModes.Grail,				new List<EStats>() {EStats.Points, EStats.GrailCapture, EStats.Kill, EStats.Death}},
		{ EGameModes.LastManStanding,	new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.Soccer,			new List<EStats>() {EStats.SoccerGoal, EStats.Kill, EStats.Death}},
		{ EGameModes.Domination,			new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.Permadeath,			new List<EStats>() {EStats.Kill, EStats.Death}},
		{ EGameModes.TeamDeathmatch,		new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.JailBreak,			new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.Moba,				new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.KillThemAll,		new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.SoulHunter,			new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.ArmsRace,			new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}},
		{ EGameModes.SerialKiller,		new List<EStats>() {EStats.Points, EStats.Kill, EStats.Death}}
	};
	
	public static BaseStatsScreen Instance { get { return mInstance; } }
	
	protected PressButtonFlash mFlashingText;
	protected List<BaseStatSlot> mSlots;
	protected MovieClip mVisual;
	protected List<MovieClip> mTeamCarpets;
	protected List<StatMedal> mTeamMedals;
	/// <summary>
	/// True while a transition is running; Update returns early so no countdown, confirmation or
	/// hiding happens meanwhile.
	/// </summary>
	protected bool mLocked;
	protected AudioObject mMusic;
	/// <summary>
	/// Time.time when the incoming transition finished hiding; both the countdown and the IsReady
	/// timeout are measured from it.
	/// </summary>
	protected float mShownTime;
	/// <summary>
	/// Padded, reordered list from PopulateSlots; WinLose reads it to skip empty positions.
	/// </summary>
	protected List<OfflineCharacterData> mCharactersSorted;
	
	public class BaseStatSlot
	{
		protected const string MEDAL     	 = "medal",
							   ARROW     	 = "arrow",
							   WIN_STR   	 = "win",
							   LOST_STR  	 = "lose",
							   CHARACTER_STR = "character",
						  	   STATS_PREFIX  = "stats_";
		
		private const string PLAYER_NAME_TXT = "playerName";
		
		protected MovieClip			 		 mVisual; 			// The slot in the MovieClip
		protected GameObject 			 	 mSlotTextContainer;// The container for all the Text meshes
		protected StatMedal             	 mMedal;
		protected MovieClip              	 mWinKnight,
					                     	 mLoseKnight;
		protected UIArrow                 	 mArrow;  			// The UIArrow for navigating
		protected AbstractControls       	 mControls; 		// The controls controlling the arrow
		protected int                    	 mKnightSkin; 		// The selected knight skin
		protected bool			     	 	 mConfirmed; 		// Have you confirmed?
		//Misc
		protected List<EStats> 				 mStats;			// The stats displayed in this slot.

		protected Dictionary<string, tk2dTextMesh> mTextMeshes; // All the texts in this slot
		protected tk2dTextMesh 					   mPlayerNameTxt;
		
		/// <summary>
		/// Visuals are set up before text meshes are fetched. Every text mesh starts inactive until
		/// SetText or SetPlayerName turns it on.
		/// </summary>
		public BaseStatSlot(MovieClip aVisual, GameObject aSlotTextsContainer, List<EStats> aStats)
		{
			mVisual 			 = aVisual;
			mSlotTextContainer   = aSlotTextsContainer;
			mStats 			 	 = aStats;
			
			SetupVisuals();
			FetchAllTextMeshes();
		}

		/// <summary>
		/// Removes the ENTER_FRAME listeners added in SetupVisuals.
		/// </summary>
		public virtual void Destroy()
		{
			mWinKnight.removeEventListener(CEvent.ENTER_FRAME, OnEnterFrameWin);
			mLoseKnight.removeEventListener(CEvent.ENTER_FRAME, OnEnterFrameLose);
		}
		
		private void SetupVisuals()
		{
			mMedal = new StatMedal(mVisual.getChildByName<MovieClip>(MEDAL));
			
			// Team games show the screen-level team medals instead, so the per-player medal is
			// hidden.
			if (DataManager.Instance.CurrentMap.teamGame)
			{
				mMedal.Hide();
			}
			
			mArrow				 = new UIArrow(mVisual.getChildByName<MovieClip>(ARROW));
			mArrow.Visual.visible= false;
			
			mWinKnight			 = mVisual.getChildByName<MovieClip>(WIN_STR);
			mLoseKnight			 = mVisual.getChildByName<MovieClip>(LOST_STR);
			
			// Both knights rest on frame 1, hidden, until Win or Lose plays one of them.
			mWinKnight.gotoAndStop(1);
			mLoseKnight.gotoAndStop(1);
			
			mLoseKnight.visible  = false;
			mWinKnight.visible	 = false;
			
			// These listeners stop each knight's animation when it reaches the "end" label.
			mWinKnight.addEventListener(CEvent.ENTER_FRAME, OnEnterFrameWin);
			mLoseKnight.addEventListener(CEvent.ENTER_FRAME, OnEnterFrameLose);
		}

		/// <summary>
		/// Shows only the winning knight and restarts it from frame 1; OnEnterFrameWin freezes it
		/// at "end".
		/// </summary>
		public void Win()
		{
			mLoseKnight.visible 	= false;
			mWinKnight.visible  	= true;
			
			mWinKnight.gotoAndPlay(1);
		}
		
		/// <summary>
		/// The lose counterpart of Win: shows only the losing knight and replays it, stopping at
		/// "end".
		/// </summary>
		public void Lose()
		{
			mLoseKnight.visible 	= true;
			mWinKnight.visible  	= false;
			
			mLoseKnight.gotoAndPlay(1);
		}
		
		public void Hide()
		{
			mLoseKnight.visible  = false;
			mWinKnight.visible	 = false;
			mMedal.Hide();
			
			mLoseKnight.gotoAndStop(0);
			mWinKnight.gotoAndStop(0);
		}
		
		/// <summary>
		/// Skin ids are 0-based and clip frames 1-based, hence the +1; for example, skin 0 shows
		/// frame 1. The position picks the medal, where only 1 to 3 get one.
		/// </summary>
		public void SetToPlayer(int aSkinId, int aPosition)
		{
			mMedal.SetToPlayer(aSkinId + 1, aPosition);
			mKnightSkin			 = aSkinId + 1;
			mWinKnight.getChildByName<MovieClip>(CHARACTER_STR).gotoAndStop(mKnightSkin);
			mLoseKnight.getChildByName<MovieClip>(CHARACTER_STR).gotoAndStop(mKnightSkin);
		}
		
		/// <summary>
		/// For each stat at index i, writes the localized term "stats_&lt;stat&gt;" into
		/// slot_txt_title_(i+1) and the player's value into slot_txt_(i+1). For CaptureTheFlag,
		/// slot_txt_1 shows the FlagCapture count. Mesh names not present in the slot are skipped
		/// by SetText.
		/// </summary>
		public void SetStatForPlayer(int aPlayerId, string aPlayerName)
		{
			StatsManager.PlayerStats zStats = StatsManager.Instance.GetPlayerStats(aPlayerId);
			
			for (int i = 0; i < mStats.Count; i++)
			{
				string zNumber = (i+1).ToString();
				SetText(BASE_TXT_MESH_NAME_TITLE + zNumber, I2.Loc.LocalizationManager.GetTermTranslation(STATS_PREFIX + mStats[i].ToString(), false));
				SetText(BASE_TXT_MESH_NAME + zNumber, zStats.GetStat(mStats[i]).ToString());
			}
			
			SetPlayerName(aPlayerName);
		}
		
		private void SetPlayerName(string aPlayerName)
		{
			mPlayerNameTxt.ValidateAndChangeText(aPlayerName);
			mPlayerNameTxt.gameObject.SetActive(true);	
		}
		
		/// <summary>
		/// Polls the assigned controls until any of attack, cancel or confirm is pressed, then
		/// greys the slot once. Slots without controls never poll.
		/// </summary>
		public void Update()
		{
			if (mControls == null || mConfirmed)
				return;
			
			mConfirmed = mControls.HitAttack || 
						 mControls.Cancel 	 || 
						 mControls.Confirm;
			
			if (mConfirmed)
				Confirm();
		}
		
		protected void Confirm()
		{
			Confirm(true);
		}
		
		/// <summary>
		/// Greys the slot clip and every text mesh; Commit is needed for tk2d to rebuild the mesh
		/// with the new colour.
		/// </summary>
		protected virtual void Confirm(bool aSync)
		{
			mVisual.colorTransform = Color.grey;
			
			foreach (KeyValuePair<string, tk2dTextMesh> pair in mTextMeshes)
			{
				pair.Value.color = Color.grey;
				pair.Value.Commit();
			}
			
			mConfirmed = true;
		}
		
		private void OnEnterFrameWin(CEvent aEvent)
		{
			if (mWinKnight.currentLabel == END)
				mWinKnight.stop();
		}
		
		private void OnEnterFrameLose(CEvent aEvent)
		{
			if (mLoseKnight.currentLabel == END)
				mLoseKnight.stop();
		}
		
		/// <summary>
		/// Only meshes found by FetchAllTextMeshes can be written; an unknown key is ignored.
		/// </summary>
		private void SetText(string aTextMeshKey, string aText)
		{
			tk2dTextMesh zMesh;
			
			if (mTextMeshes.TryGetValue(aTextMeshKey, out zMesh))
			{
				zMesh.text     = aText;
				zMesh.Commit();
				zMesh.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// Keys meshes by GameObject name, so two child meshes with the same name make Add throw.
		/// The player-name mesh is included and hidden here too, until SetPlayerName activates it.
		/// </summary>
		private void FetchAllTextMeshes()
		{
			mTextMeshes = new Dictionary<string, tk2dTextMesh>();
			
			tk2dTextMesh[] zTextMeshes = mSlotTextContainer.GetComponentsInChildren<tk2dTextMesh>();
			
			foreach (tk2dTextMesh zTextMesh in zTextMeshes)
			{
				mTextMeshes.Add(zTextMesh.name, zTextMesh);
				zTextMesh.gameObject.SetActive(false);
			}
			
			mPlayerNameTxt  	 = mSlotTextContainer.GetChildByName(PLAYER_NAME_TXT).GetComponent<tk2dTextMesh>();
		}
		
		public AbstractControls Controls
		{
			get { return mControls; }
			set { mControls = value; }
		}
		
		/// <summary>
		/// A slot with no controls counts as confirmed, so empty positions never hold back IsReady.
		/// </summary>
		public bool Confirmed
		{
			get { return mConfirmed || mControls == null; }
		}
	}
	
	/// <summary>
	/// A medal clip with a nested flag clip. The medal frame is chosen by finishing position and
	/// the flag frame by skin.
	/// </summary>
	public class StatMedal
	{
		private const string FLAG_STR				= "flag",
							 NONE_STR				= "none",
						     FIRST 					= "first",
						     SECOND					= "second",
						     THIRD					= "third";
		
		private MovieClip 					mVisual;
		private MovieClip 					mFlag;
		
		public StatMedal(MovieClip aVisual)
		{
			mVisual   	 = aVisual;
			mFlag		 = mVisual.getChildByName<MovieClip>(FLAG_STR);
			
			mVisual.gotoAndStop(1);
			mFlag.gotoAndStop(1);
		}
		
		/// <summary>
		/// Position 1, 2 or 3 maps to the "first", "second" or "third" label; any other position
		/// goes to "none" and hides the medal.
		/// </summary>
		public void SetToPlayer(int aPlayerSkin, int aPosition)
		{
			string zMedalLabel  = GetMedalLabel(aPosition);
			
			mVisual.gotoAndStop(zMedalLabel);
			
			if (zMedalLabel == NONE_STR)
				mVisual.visible = false;
			
			mFlag.gotoAndStop(aPlayerSkin);
		}
		
		private string GetMedalLabel(int aPosition)
		{
			switch (aPosition)
			{
				case 1: return FIRST;
				case 2: return SECOND;
				case 3: return THIRD;
				default: return NONE_STR;
			}
		}
		
		public void Hide()
		{
			mVisual.visible = false;
		}
		
		public MovieClip Visual { get { return mVisual; } }
	}

	private void Awake()
	{
		mInstance = this; 
	}
	
	/// <summary>
	/// Slots and team visuals are built while the object is still active, then the screen hides
	/// until Show. This needs DataManager's CurrentMap to be set already.
	/// </summary>
	protected virtual void Start ()
	{
		mVisual = GetComponent<MovieClipBehaviour>().movieClip;
		mFlashingText = GetComponentInChildren<PressButtonFlash>();
		
		InitializeStatSlots();
		InitializeTeamStuff();
		
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Always creates two medals and two rugs; outside team games they are hidden rather than
	/// skipped.
	/// </summary>
	private void InitializeTeamStuff()
	{
		mTeamMedals = new List<StatMedal>();
		
		mTeamCarpets = new List<MovieClip>();
		
		mTeamMedals.Add(new StatMedal(mVisual.getChildByName<MovieClip>(MEDAL_TEAM_1)));
		mTeamMedals.Add(new StatMedal(mVisual.getChildByName<MovieClip>(MEDAL_TEAM_2)));
		
		mTeamCarpets.Add(mVisual.getChildByName<MovieClip>(RUG_TEAM_1));
		mTeamCarpets.Add(mVisual.getChildByName<MovieClip>(RUG_TEAM_2));
		
		if (!DataManager.Instance.CurrentMap.teamGame)
		{
			foreach (StatMedal zStatMedal in mTeamMedals)
			{
				zStatMedal.Hide();
			}
			
			foreach (MovieClip zCarpet in mTeamCarpets)
			{
				zCarpet.visible = false;
			}
		}
	}
	
	/// <summary>
	/// Slot i pairs clip slot_i with text container slot_text_i, for i from 1 to numberOfSlots. All
	/// slots use the current mode's stat list.
	/// </summary>
	protected virtual void InitializeStatSlots()
	{
		EGameModes zGameMode   = DataManager.Instance.CurrentMap.gameMode;
		
		mSlots	   			   = new List<BaseStatSlot>();
	
		for (int i = 1; i <= numberOfSlots; i++)
		{
			mSlots.Add(new BaseStatSlot(
		                mVisual.getChildByName<MovieClip>(SLOT_PREFIX + i), 
				        gameObject.GetChildByName(SLOT_TEXTS + i),
				        mStatsToShowPerGameMode[zGameMode]));
		}
	}
	
	/// <summary>
	/// Order matters: PopulateSlots must run before AdditionalShowLogic, because the WinLose
	/// coroutine it may start reads mCharactersSorted.
	/// </summary>
	public virtual void Show()
	{
		BeginShowLogic();
		
		gameObject.SetActive(true);
		PopulateSlots();
		
		AdditionalShowLogic();
	}
	
	/// <summary>
	/// Online, it subscribes so that the lobby's stat-screen-finished message hides this screen.
	/// </summary>
	protected virtual void BeginShowLogic()
	{
		KSNetworkUtils.ClearConnection();
		
		SteamLobbyManager.Instance.ChangeLobbyState(ELobbyState.LevelSelection);
		GameStatus.SetGameStatus(EGameStatus.RESULT_SCREEN);

		if (DataManager.Instance.IsOnline)
			SteamLobbyManager.ChatHandler.OnStatScreenFinished += OnStatScreenFinishedOnline;
	}
	
	protected virtual void AdditionalShowLogic()
	{
		// The Draw label stays visible only for a drawn team game, and then both team medals are
		// hidden.
		if (!DataManager.Instance.CurrentMap.teamGame || !TeamUtil.IsGameDraw())
		{
			gameObject.GetChildByName(DRAW).SetActive(false);
		} 
		else if (DataManager.Instance.CurrentMap.teamGame && TeamUtil.IsGameDraw())
		{
			mTeamMedals.ForEach(m => m.Hide());
		}
		
		// Input and the countdown stay locked until the transition has finished hiding;
		// OnTransitionHidden starts them, at once when no transition is shown.
		if (Transition.Instance.IsShown)
		{
			mLocked = true;
			Transition.Instance.TransitionEndReached += OnTransitionHidden;
			Transition.Instance.Hide();
		}
		else
		{
			OnTransitionHidden();
		}
		
		// Kept so Hide can fade it out over one second.
		mMusic = AudioController.Play(ESound.StatScreenMusic.ToString());
	}
	
	private void OnStatScreenFinishedOnline()
	{
		SteamLobbyManager.ChatHandler.OnStatScreenFinished -= OnStatScreenFinishedOnline;
		Hide();
	}
	
	/// <summary>
	/// Unsubscribing also works when called directly, since removing an absent handler does
	/// nothing. Restarts the countdown at its full value.
	/// </summary>
	private void OnTransitionHidden ()
	{
		Transition.Instance.TransitionEndReached -= OnTransitionHidden;
		mLocked = false;
		
		StartCoroutine(WinLose());
		
		mShownTime = Time.time;
		
		mFlashingText.SetTimeLeft(COUNTDOWN_TIME);
	}
	
	/// <summary>
	/// By operator precedence, a slot wins if (team game and i &lt; 4 and not a draw) or
	/// (free-for-all and i &lt; 3). In team games the first four entries are the leading team after
	/// HandleEmptySlots. Winners start 0.15 s apart, losers at once, and null positions are
	/// skipped.
	/// </summary>
	public System.Collections.IEnumerator WinLose()
	{
		for (int i = 0; i < mSlots.Count; i++)
		{
			if (mCharactersSorted[i] == null)
				continue;
			
			bool team	 		 = DataManager.Instance.CurrentMap.teamGame;
			
			if (team && i < 4 && !TeamUtil.IsGameDraw() || !team && i < 3)
			{
				mSlots[i].Win();
				
				yield return new WaitForSeconds(0.15f);
			}
			else
				mSlots[i].Lose();
		}
	}
	
	/// <summary>
	/// Pads and reorders the score-ordered list, then fills each slot in order. GamesPlayed is
	/// counted once per User.Id, even when several characters share a user. Each slot takes over
	/// its character's controls after they are cleared.
	/// </summary>
	public virtual void PopulateSlots()
	{
		var zCharactersSorted = CharacterManager.Instance.GetCharactersOrderedByScore();
		
		List<ulong> zTracked = new List<ulong>();

		HandleEmptySlots(zCharactersSorted);

		for (int i = 0; i < zCharactersSorted.Count; i++)
		{
			var zCharacterData = zCharactersSorted[i];
			var zCurSlot	   = mSlots[i];
			
			if (zCharacterData == null)
			{
				zCurSlot.Hide();
				continue;
			}
			
			zCurSlot.SetToPlayer(zCharacterData.skinId, i+1);
			
			if (zCharacterData.id > 8)
				Debug.Log("Wrong ID = " + zCharacterData + " " + zCharacterData.id);
			
			zCurSlot.SetStatForPlayer(zCharacterData.id, zCharacterData.playerName);

			AbstractControls zContr = zCharacterData.controls;
			
			if (zContr != null)
			{
				if (zContr.User != null && !zTracked.Contains(zContr.User.Id))
				{
					StatsTracker.Instance.UpdateStateWithPlayer(zContr, ETrackedStat.GamesPlayed, 1);
					zTracked.Add(zContr.User.Id);
				}

				zCurSlot.Controls = zContr;							
				zContr.ClearControls();
				zContr.ClearMovement();
			}

			AdditionalSlotPopulate(zCharacterData, zCurSlot);
		}

		if (DataManager.Instance.CurrentMap.teamGame)
		{
			// Entry 0 is the first member of the leading team. If that is team 2, the left rug
			// shows red and the left medal gets flag frame 4 with first place; otherwise blue,
			// with flag 1.
			if (zCharactersSorted[0].teamId == 2)
			{
				mTeamCarpets[0].gotoAndStop(RED);
				mTeamCarpets[1].gotoAndStop(BLUE);
						
				mTeamMedals[0].SetToPlayer(4, 1);
				mTeamMedals[1].SetToPlayer(1, 2);
			}
			else
			{
				mTeamCarpets[0].gotoAndStop(BLUE);
				mTeamCarpets[1].gotoAndStop(RED);
						
				mTeamMedals[0].SetToPlayer(1, 1);
				mTeamMedals[1].SetToPlayer(4, 2);
			}
		}
		
		PlatformManager.StatsTracker.FlushStats();
			
		mCharactersSorted = zCharactersSorted;
	}
	
	protected virtual void AdditionalSlotPopulate(OfflineCharacterData offlineCharacterData, BaseStatSlot statSlot)
	{
		// Empty. To be overriden
	}
		
	/// <summary>
	/// Team games split characters by teamId (anything not 1 goes to team 2) and pad each team with
	/// nulls to four. The team of the top scorer is placed first. For example, [B(2), A(1), C(2)]
	/// becomes [B, C, null, null, A, null, null, null]. An empty list throws on index 0.
	/// Free-for-all pads to eight.
	/// </summary>
	protected void HandleEmptySlots(List<OfflineCharacterData> aCharactersSorted)
	{
		if (DataManager.Instance.CurrentMap.teamGame)
		{
			List<OfflineCharacterData> zTeam1 = new List<OfflineCharacterData>();
			List<OfflineCharacterData> zTeam2 = new List<OfflineCharacterData>();
			
			//Insert the players of team 1 in the first list, team 2 in the 2nd list
			for (int i = 0; i < aCharactersSorted.Count; i++)
			{
				if (aCharactersSorted[i].teamId == 1)
					zTeam1.Add(aCharactersSorted[i]);
				else
					zTeam2.Add(aCharactersSorted[i]);
			}
			
			//Fill out the empty slots for each team
			for (int i = zTeam1.Count; i < 4; i++)
			{
				zTeam1.Add(null);
			}
			
			for (int i = zTeam2.Count; i < 4; i++)
			{
				zTeam2.Add(null);
			}
			
			// Team 1 was on the left
			bool zTeam1WasLeft = aCharactersSorted[0].teamId == 1;
			
			//Clearing the list so we can reorder correctly, taking into account the sorting
			aCharactersSorted.Clear();
			
			if (zTeam1WasLeft)
			{
				aCharactersSorted.AddRange(zTeam1);
				aCharactersSorted.AddRange(zTeam2);
			}
			else
			{
				aCharactersSorted.AddRange(zTeam2);
				aCharactersSorted.AddRange(zTeam1);
			}
		}
		else 
		{
			for (int i = aCharactersSorted.Count; i < 8; i++)
			{
				aCharactersSorted.Add(null);
			}
		}
	}
	
	protected override void OnDestroy ()
	{
		foreach (BaseStatSlot zSlot in mSlots)
		{
			zSlot.Destroy();
		}
		
		base.OnDestroy ();
	}
	
	/// <summary>
	/// Offline, Hide locks the screen so this runs once. Online, only the lobby owner sends the
	/// exit message.
	/// </summary>
	protected void HandleHiding()
	{
		if (DataManager.Instance.IsOnline)
		{
			if (SteamLobbyManager.Instance.IsLobbyOwner)
				SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.EXIT_STAT_SCREEN);
		}
		else
		{
			Hide();
		}
	}
	
	/// <summary>
	/// Locks Update, then waits for the transition to cover the screen before leaving. The platform
	/// session and the music are ended here.
	/// </summary>
	public void Hide()
	{
		mLocked = true;
		Transition.Instance.TransitionIdleReached += OnTransitionShown;
		Transition.Instance.Show();
		
		// Core is done with this session
		PlatformManager.Core.EndSession(PlatformLeaveSessionReason.END_GAME);
		
		if (mMusic != null)
			(mMusic as AudioObject).Stop(1f);
	}
	
	/// <summary>
	/// Runs once the transition fully covers the screen: unsubscribes, turns auto-clear back on for
	/// all controls, then navigates away.
	/// </summary>
	private void OnTransitionShown ()
	{
		Transition.Instance.TransitionIdleReached -= OnTransitionShown;
		
		ControlsManager.Instance.SetAllAutoClear(true);
		
		GoBackToMenus();
	}
	
	protected virtual void GoBackToMenus()
	{
		MenuNavigator.Instance.GoBackToMenus();
	}
	
	private void Update()
	{
		if (mLocked)
			return;
		
		if (IsReady)
			HandleHiding();
		
		// Seconds remaining, rounded up and clamped at 0; for example, 12.3 s elapsed gives ceil
		// 13 and shows 17.
		int zTimeLeft = Mathf.Max(COUNTDOWN_TIME - Mathf.CeilToInt(Time.time - mShownTime), 0);
		
		mFlashingText.SetTimeLeft(zTimeLeft);

		mSlots.Slinq().ForEach(s => s.Update());
	}

	// We wait until every slot is confirmed...
	protected virtual bool IsReady
	{
		// With all bots, any button press or the timeout ends the screen. Otherwise every slot
		// must be confirmed, or the timeout passes.
		get
		{
			return DataManager.Instance.AllBots ? AnyButtonDown() || mShownTime + COUNTDOWN_TIME < Time.time :
												  mSlots.Slinq().FirstOrDefault(s => !((BaseStatSlot)s).Confirmed) == null 
												  || mShownTime + COUNTDOWN_TIME < Time.time;
		}
	}

	/// <summary>
	/// True if any registered controls report a button down this frame.
	/// </summary>
	private bool AnyButtonDown()
	{
		List<AbstractControls> zAllControls = ControlsManager.Instance.AllControls;

		for (int i = 0; i < zAllControls.Count; i++)
		{
			if (zAllControls[i].AnyButtonDown)
				return true;
		}

		return false;
	}
}
