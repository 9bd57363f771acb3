using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;


/// <summary>
/// Screen where each local player pushes up or down to join a team; the first playing character's
/// controls confirm or cancel for everyone.
/// </summary>
public class TeamSelectionMenu : BaseTransitioningMenu 
{
	protected const int				NBR_CHARACTERS_TOTAL = 8;
	protected const string			PLAYER_PREFIX		= "player_";
	protected const int				INITIAL_Y			= 76;

	//Button texts
	private const string			START_GAME_STR		= "all_start_game";
	private const string			BACK_STR			= "all_back";

	private static TeamSelectionMenu mInstance;

	protected MovieClip					mVisual;
	
	protected List<TeamCharacter>		mCharacters;
	protected AbstractControls			mConfirmingControls;

	protected List<AbstractControls>	mAllControls;

	protected bool						mInitialized;

	protected bool						mFillWithData;

	/// <summary>
	/// Used if there are not enough characters, to fill up the menu
	/// </summary>
	protected List<int>					mAvailableSkins;


	//Accessors
	public static TeamSelectionMenu Instance { get { return mInstance; } }


	//Mono-behavior
	protected virtual void Awake()
	{
		// Last instance to wake wins; Instance is used by other menus to compare against the last
		// active menu.
		mInstance = this;
	}

	private void Start()
	{
		mVisual = GetComponent<MovieClipBehaviour>().movieClip;
		mVisual.stopAll();

		Hide();
	}

	private void DestroyControls()
	{
		mConfirmingControls = null;
		mAllControls = null;	
	}

	public override void Show()
	{
		base.Show();

		ControlsVisual.Instance.SetTexts(START_GAME_STR, BACK_STR);

		bool lFromNextMenu = mLastActiveMenu == NewLevelSelectionMenu.Instance;

		// A request to restore earlier team choices holds only when coming from the level
		// selection, where the slots are rebuilt; any other way in discards it.
		mFillWithData = mFillWithData && lFromNextMenu;

		// Slots are rebuilt on first show and whenever the player returns from the level selection
		// menu.
		if(!mInitialized || lFromNextMenu)
		{
			Initialize();
		}
	}

	public void FillWithCurrentData()
	{
		mFillWithData = true;
	}

	private void Initialize()
	{
		mAllControls = new List<AbstractControls>();
		mCharacters = new List<TeamCharacter>();

		InitializeSlots();

		mInitialized = true;
	}

	/// <summary>
	/// Playing characters take the first slots in order, then the remaining slots up to 8 are
	/// filled with unused unlocked skins and grayed out.
	/// </summary>
	protected virtual void InitializeSlots()
	{
		mAvailableSkins = new List<int>();
		mAvailableSkins.AddRange(DataManager.Instance.UnlockedSkins);

		// Initialize the playing characters
		int lCount = 1;
		for(int i = 0; i < DataManager.Instance.PlayingCharacters.Count; i++)
		{
			//Get playing character data
			PlayingCharacterData lPlayer = DataManager.Instance.PlayingCharacters[i];

			//Find close visual
			MovieClip lCharacterVisual = mVisual.getChildByName<MovieClip>(PLAYER_PREFIX + lCount);

			//Initialize
			InitCharacterSlot(lCharacterVisual, lPlayer.characterType + 1);

			//Remove skin that's been taken
			mAvailableSkins.Remove(lPlayer.characterType);

			lCount++;
		}

		// Initialize empty slots
		for(int i = lCount; i <= NBR_CHARACTERS_TOTAL; i++)
		{
			//Find close visual
			MovieClip lCharacterVisual = mVisual.getChildByName<MovieClip>(PLAYER_PREFIX + i);

			//Initialize
			int lSkinId = GetAvailableSkin();
			// Frames are one-based, so skin id 0 maps to frame 1.
			InitCharacterSlot(lCharacterVisual, lSkinId + 1);

			//Remove skin that's been taken
			mAvailableSkins.Remove(lSkinId);
		}
	}

	/// <summary>
	/// Don't call this if the mAvailableSkins is empty
	/// </summary>
	/// <returns>The available skin index</returns>
	protected int GetAvailableSkin()
	{
		// Throws if no unused unlocked skin remains, which happens when fewer than 8 skins are
		// unlocked.
		return mAvailableSkins[0];
	}

	/// <summary>
	/// aSlotIndex is the skin id plus one; the slot is matched to a player by characterType equal
	/// to aSlotIndex - 1.
	/// </summary>
	protected virtual void InitCharacterSlot(MovieClip aVisual, int aSlotIndex)
	{
		//Try to find playing character data for the current slot
		PlayingCharacterData lPlayer = DataManager.Instance.PlayingCharacters.Find(player => player.characterType == aSlotIndex - 1);
		
		//Revert position
		aVisual.y = INITIAL_Y;
		
		//Puts the character in the right skin
		aVisual.gotoAndStop(aSlotIndex);
		
		//Create a character object
		TeamCharacter lCharacter = new TeamCharacter(aVisual.getChildByName<MovieClip>("visual"), this);
		mCharacters.Add(lCharacter);

		//if there is a playing character data, it has to be initialized correctly, otherwise it's grayed out
		if(lPlayer != null)
		{
			InitLocalCharacterSlot(lCharacter, lPlayer);
		}
		else
		{
			aVisual.colorTransform = Color.gray;
		}
	}

	protected void InitLocalCharacterSlot(TeamCharacter aCharacter, PlayingCharacterData aCharData)
	{
		//Store player id
		aCharacter.PlayerId = aCharData.characterType;
		
		//Populate controls
		AbstractControls lControls = ControlsManager.Instance.GetControlsForData(aCharData.controlData);
		aCharacter.Controls = lControls;
		
		//Store confirming controls
		if(DataManager.Instance.PlayingCharacters.IndexOf(aCharData) == 0)
		{
			// Only the first playing character's controls confirm or cancel the menu.
			mConfirmingControls = lControls;
		}
		
		//If the player came from the level select we want to recall the team selection
		if(mFillWithData)
		{
			// Restores the team stored in the data so returning from the level select keeps
			// previous choices.
			aCharacter.ForceToTeam(aCharData.teamId);
		}
		
		//Add controls to all controls
		mAllControls.Add(lControls);
		
		//Put color back
		aCharacter.Visual.colorTransform = Color.white;
	}



	void Update()
	{
		if(Locked)
			return;

		// Characters move before readiness is checked, so a team change this frame counts toward
		// IsReady.
		mCharacters.ForEach(character => { character.Update(); } );

		bool lIsReady = IsReady;

		// Throws if no playing character exists, since mConfirmingControls is then null.
		if(mConfirmingControls.Confirm && lIsReady)
		{
			DoConfirm();
		}
		else if(mConfirmingControls.Confirm && !lIsReady)
		{
			AudioController.Play(ESound.SelectDisabled.ToString());
		}
		else if(mConfirmingControls.Cancel)
		{
			DoCancel();
		}
	}

	protected virtual void DoConfirm()
	{
		MainMenu.Instance.StopMenuMusic();
		// Locks the menu until the transition reaches idle, then loads the level.
		ShowTransitionWithCallback(OnTransitionLoadLevel);
	}

	protected virtual void DoCancel()
	{
		TransitionToNextMenu(NewLevelSelectionMenu.Instance);
	}

	private void ShowTransitionWithCallback(System.Action aCallback)
	{
		Transition.Instance.TransitionIdleReached 	+= aCallback;
		Transition.Instance.Show();

		Locked 										= true;
	}

	private void OnTransitionLoadLevel()
	{
		// Unregister callback
		Transition.Instance.TransitionIdleReached 		-= OnTransitionLoadLevel;
		
		//Populate playing characters teams
		PopulateTeamID();


		// Maps with a level file go through the networked start; others load the scene directly.
		if (MapsManager.Instance.IsKmapFileExistForLevel(DataManager.Instance.CurrentMap.mapScene)) {
			KSNetworkUtils.StartGame();
		}
		else {
			Application.LoadLevel(DataManager.Instance.CurrentMap.mapScene);
		}
	}

	protected void PopulateTeamID()
	{
		List<PlayingCharacterData> lPlayingData = DataManager.Instance.PlayingCharacters;
		
		foreach(TeamCharacter lCharacter in mCharacters)
		{
			if(IsLocallyHandled(lCharacter))
			{
				// Grayed filler slots keep PlayerId -1 and are skipped by IsLocallyHandled.
				PlayingCharacterData lData = lPlayingData.Find(character => character.characterType == lCharacter.PlayerId);
				lData.teamId = lCharacter.TeamId;
			}
		}
	}

	protected virtual bool IsLocallyHandled(TeamCharacter aCharacter)
	{
		return aCharacter.PlayerId != -1;
	}

	
	private bool IsReady
	{
		get
		{
			// Ready when every controlled character has a team and the team sizes are valid;
			// filler slots without controls are ignored.
			return mCharacters.Find(character => character.IsTeamLess && character.Controls != null) == null && TeamsAreBalanced();
		}
	}

	private bool TeamsAreBalanced()
	{
		int lTeam1Count = GetNbrMembersInTeam(1);
		int lTeam2Count = GetNbrMembersInTeam(2);
		// At most 4 per team; both teams need a member unless an AI difficulty is set, e.g. 3
		// against 0 is allowed only with AI.
		return lTeam1Count <= 4 && lTeam2Count <= 4 && (lTeam1Count > 0 && lTeam2Count > 0 || DataManager.Instance.AIDifficulty != EAiDifficulty.None);
	}

	private int GetNbrMembersInTeam(int aTeamId)
	{
		int lCount = 0;
		for(int i = 0; i < mCharacters.Count; i++)
		{
			TeamCharacter lChar = mCharacters[i];
			if(lChar.TeamId == aTeamId) lCount++;
		}

		return lCount;
	}

	public bool IsTeamFull(int aTeamId)
	{
		return GetNbrMembersInTeam(aTeamId) >= 4;
	}
}
