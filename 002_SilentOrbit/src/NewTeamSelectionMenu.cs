/*
 * Local team selection before a match. Show gives each playing character in DataManager a slot, in
 * order, then fills the remaining slots with bots using unlocked skins no player took, or hides
 * them when AI is off. Only the first control confirms or cancels. Confirm is accepted when every
 * active slot with a user has a team and the teams are balanced. When the transition completes,
 * the slots' teams are written back to the playing characters and the map loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewTeamSelectionMenu : BaseTransitioningMenu
{
	private const string START_GAME_STR = "all_start_game";

	private const string BACK_STR = "all_back";

	private static NewTeamSelectionMenu mInstance;

	protected bool mFillWithData;

	/// <summary>
	/// Unlocked skin ids not used by a player; bots take skins from the front of this list.
	/// </summary>
	protected List<int> mAvailableSkins;

	protected NewTeamSelectionSlot[] mSlots;

	protected AbstractControls mFirstControls;

	public static NewTeamSelectionMenu Instance
	{
		get
		{
			return NewTeamSelectionMenu.mInstance;
		}
	}

	protected virtual void Awake()
	{
		NewTeamSelectionMenu.mInstance = this;
	}

	protected virtual void Start()
	{
		this.mSlots = base.GetComponentsInChildren<NewTeamSelectionSlot>();
		this.Hide();
	}

	public override void Show()
	{
		base.Show();
		this.mFirstControls = ControlsManager.Instance.FirstControl;
		ControlsVisual.Instance.SetTexts(START_GAME_STR, BACK_STR);
		bool fromLevelSelect = BaseTransitioningMenu.mLastActiveMenu == NewLevelSelectionMenu.Instance;
		// The saved team layout is restored only when coming from the level selection.
		this.mFillWithData = (this.mFillWithData && fromLevelSelect);
		// Slots hidden for missing bots on an earlier visit come back; SetupBots hides the unused ones again.
		System.Array.ForEach(this.mSlots, s => s.gameObject.SetActive(true));
		this.SetupSlots();
		GameStatus.SetGameStatus(EGameStatus.LOCAL_TEAM_SELECT);
	}

	public override void Hide()
	{
		for (int i = 0; i < this.mSlots.Length; i++)
		{
			NewTeamSelectionSlot newTeamSelectionSlot = this.mSlots[i];
			newTeamSelectionSlot.OnMenuHidden();
		}
		base.Hide();
	}

	protected virtual void SetupSlots()
	{
		this.mAvailableSkins = new List<int>();
		this.mAvailableSkins.AddRange(DataManager.Instance.UnlockedSkins);
		int playersCount = 0;
		for (int i = 0; i < DataManager.Instance.PlayingCharacters.Count; i++)
		{
			PlayingCharacterData playingCharacterData = DataManager.Instance.PlayingCharacters[i];
			AbstractControls controlsByInstanceId = ControlsManager.Instance.GetControlsByInstanceId(playingCharacterData.inputInstanceId);
			// The slot index follows PlayingCharacters order, so there must be at least as many
			// slots as characters. The slot receives the skin id plus one, while the character's
			// raw skin id is removed from the available list.
			this.mSlots[i].SetupSlot(controlsByInstanceId, playingCharacterData.characterType + 1);
			if (this.mFillWithData)
			{
				this.mSlots[i].MoveToTeam(playingCharacterData.teamId);
			}
			this.mSlots[i].OnMenuShown();
			this.mAvailableSkins.Remove(playingCharacterData.characterType);
			playersCount++;
		}
		// Bots start at the first slot after the players.
		this.SetupBots(playersCount);
	}

	protected void SetupBots(int aStartIndex)
	{
		bool noBots = DataManager.Instance.AIDifficulty == EAiDifficulty.None;
		for (int i = aStartIndex; i < this.mSlots.Length; i++)
		{
			// With AI off, the leftover slots are hidden, so they count toward neither teams nor
			// readiness.
			this.mSlots[i].gameObject.SetActive(!noBots);
			if (!noBots)
			{
				int availableSkin = this.GetAvailableSkin();
				this.mSlots[i].SetupBotSlot(availableSkin + 1);
				this.mAvailableSkins.Remove(availableSkin);
			}
		}
	}

	/// <summary>
	/// Returns the first remaining skin; an empty list throws ArgumentOutOfRangeException.
	/// </summary>
	protected int GetAvailableSkin()
	{
		return this.mAvailableSkins[0];
	}

	public void FillWithCurrentData()
	{
		this.mFillWithData = true;
	}

	protected virtual void Update()
	{
		if (this.Locked)
		{
			return;
		}
		this.HandleControls();
	}

	/// <summary>
	/// Confirm is checked before cancel, so pressing both in the same frame confirms, or plays the
	/// disabled sound if not ready.
	/// </summary>
	protected virtual void HandleControls()
	{
		bool isReady = this.IsReady;
		if (this.mFirstControls.Confirm && isReady)
		{
			this.DoConfirm();
		}
		else if (this.mFirstControls.Confirm && !isReady)
		{
			AudioController.Play(ESound.SelectDisabled.ToString());
		}
		else if (this.mFirstControls.Cancel)
		{
			this.DoCancel();
		}
	}

	public virtual void DoConfirm()
	{
		MainMenu.Instance.StopMenuMusic();
		this.ShowTransitionToGame();
	}

	protected virtual void DoCancel()
	{
		this.TransitionToNextMenu(NewLevelSelectionMenu.Instance);
	}

	/// <summary>
	/// Team ids are copied to DataManager before the level loads.
	/// </summary>
	protected override void OnTransitionShownForGame()
	{
		base.OnTransitionShownForGame();
		this.PopulateTeamID();
		if (MapsManager.Instance.IsKmapFileExistForLevel(DataManager.Instance.CurrentMap.mapScene))
		{
			KSNetworkUtils.StartGame();
		}
		else
		{
			Application.LoadLevel(DataManager.Instance.CurrentMap.mapScene);
		}
	}

	protected void PopulateTeamID()
	{
		List<PlayingCharacterData> playingCharacters = DataManager.Instance.PlayingCharacters;
		for (int i = 0; i < this.mSlots.Length; i++)
		{
			NewTeamSelectionSlot newTeamSelectionSlot = this.mSlots[i];
			if (newTeamSelectionSlot.HandledByMe && newTeamSelectionSlot.gameObject.activeSelf)
			{
				// Slots store skin plus one, so subtracting one matches the character's skin id.
				// Each active slot handled by this client updates its matching character.
				PlayingCharacterData playingCharacterData = playingCharacters.Find((PlayingCharacterData character) => character.characterType == newTeamSelectionSlot.SkinId - 1);
				playingCharacterData.teamId = newTeamSelectionSlot.CurrentTeam;
			}
		}
	}

	protected bool IsReady
	{
		get
		{
			bool anyTeamless = false;
			for (int i = 0; i < this.mSlots.Length; i++)
			{
				if (this.mSlots[i].IsTeamLess && this.mSlots[i].User != null && this.mSlots[i].gameObject.activeSelf)
				{
					anyTeamless = true;
					break;
				}
			}
			return !anyTeamless && this.TeamsAreBalanced();
		}
	}

	/// <summary>
	/// Team 0 is never full; any other team is full at four active members.
	/// </summary>
	public bool IsTeamFull(int aTeamId)
	{
		return this.GetNbrMembersInTeam(aTeamId) >= 4 && aTeamId != 0;
	}

	/// <summary>
	/// Each team holds at most four, and both teams must be non-empty unless AI is on. For example,
	/// 3 against 0 fails with AI off and passes with AI on.
	/// </summary>
	private bool TeamsAreBalanced()
	{
		int nbrMembersInTeam1 = this.GetNbrMembersInTeam(1);
		int nbrMembersInTeam2 = this.GetNbrMembersInTeam(2);
		return nbrMembersInTeam1 <= 4 && nbrMembersInTeam2 <= 4 && ((nbrMembersInTeam1 > 0 && nbrMembersInTeam2 > 0) || !(DataManager.Instance.AIDifficulty == EAiDifficulty.None));
	}

	/// <summary>
	/// Counts only active slots, so hidden bot slots are ignored.
	/// </summary>
	protected int GetNbrMembersInTeam(int aTeamId)
	{
		int nbrMembers = 0;
		for (int i = 0; i < this.mSlots.Length; i++)
		{
			NewTeamSelectionSlot newTeamSelectionSlot = this.mSlots[i];
			if (newTeamSelectionSlot.CurrentTeam == aTeamId && newTeamSelectionSlot.gameObject.activeSelf)
			{
				nbrMembers++;
			}
		}
		return nbrMembers;
	}
}
