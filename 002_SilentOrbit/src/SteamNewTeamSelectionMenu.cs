/*
 * Runs team selection over a Steam lobby, where the lobby owner decides each team. Slots send
 * team-change requests through lobby chat. The owner accepts or refuses each one against team
 * capacity and its lock, and broadcasts the answer. Each user then publishes their own team as
 * "team__<playerIndex>" lobby member data, which other clients' slots poll. Non-owners follow the
 * lobby state into other menus. The owner confirms by broadcasting everyone's teams, and each
 * client copies its own teams into its playing data before the game transition.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public class SteamNewTeamSelectionMenu : NewTeamSelectionMenu
{
	private static SteamNewTeamSelectionMenu	mSteamInstance;
	public static SteamNewTeamSelectionMenu		SteamInstance
	{
		get { return mSteamInstance; }
	}
		
	protected bool	mSentCancel;
	
	////////////////////////////////////////////////////////////////////////////////////////////
	// BASIC UNITY FUNCTIONS
	
	private void Awake()
	{
		// Steam slots reach this menu through SteamInstance to send their requests, so the last
		// menu to run Awake is the one they use.
		mSteamInstance = this;
	}
	
	public override void Show()
	{
		base.Show();
		// Reset on each Show so a cancel can be sent again after the menu is reopened.
		mSentCancel = false;
		
		SteamLobbyManager.ChatHandler.OnTeamChangeRequest += OnTeamChangeRequest;
		SteamLobbyManager.ChatHandler.OnTeamChangeResponse += OnTeamChangeResponse;
		SteamLobbyManager.ChatHandler.OnStartWithTeams += OnGameStartNotification;
		SteamLobbyManager.ChatHandler.OnCharacterCancelNotification += OnCharacterCancelNotification;

		SteamLobbyManager.Instance.OnUserLeftLobby += OnUserLeftLobby;
	}

	public override void Hide()
	{
		// Unsubscribes the same handlers Show added, so a hidden menu no longer reacts to lobby
		// messages.
		SteamLobbyManager.ChatHandler.OnTeamChangeRequest -= OnTeamChangeRequest;
		SteamLobbyManager.ChatHandler.OnTeamChangeResponse -= OnTeamChangeResponse;
		SteamLobbyManager.ChatHandler.OnStartWithTeams -= OnGameStartNotification;
		SteamLobbyManager.ChatHandler.OnCharacterCancelNotification -= OnCharacterCancelNotification;

		SteamLobbyManager.Instance.OnUserLeftLobby -= OnUserLeftLobby;

		base.Hide();
	}

	protected override void Update()
	{
		if (Locked)
		{
			return;
		}

		// Only clients who do not own the lobby follow the owner's state changes; setting Locked
		// first stops these transitions from repeating on later frames.
		if (SteamLobbyManager.Instance.IsLobbyOwner == false)
		{
			if (SteamLobbyManager.Instance.GetLobbyState() == ELobbyState.LevelSelection)
			{
				Locked = true;
				TransitionToNextMenu(LobbyLevelSelectMenu.LobbyInstance);
				return;
			}
			else if (SteamLobbyManager.Instance.GetLobbyState() == ELobbyState.CharacterSelection)
			{
				Locked = true;
				TransitionToNextMenu(MultiplayerCharacterSelectionMenu.MultiplayerInstance);
				return;
			}
		}

		base.Update();
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// SLOTS SETUP

	protected override void SetupSlots()
	{
		mAvailableSkins = new List<int>();
		// Starts from all unlocked skins and removes each one a player uses, so SetupBots only
		// gets the skins that are left.
		mAvailableSkins.AddRange(DataManager.Instance.UnlockedSkins);

		int	lPlayersCount = 0;

		List<SteamUserCharacterInfo>	lPlayers = SteamLobbyManager.Instance.ConfirmedPlayers;
		for (int i=0; i < lPlayers.Count; i++)
		{
			SteamUserCharacterInfo	lData = lPlayers[i];
			if (lData.steamID != SteamUser.GetSteamID().m_SteamID)
			{
				// Slot i mirrors ConfirmedPlayers[i]. Lobby skin ids are 0-based, while slot ids
				// add 1.
				mSlots[i].SetupSlot(new SteamPlatformUser(new CSteamID(lData.steamID), lData.playerIndex), lData.skinId + 1);
			}
			else
			{
				// The local player's controls are found by matching the lobby skin against playing
				// characters.
				PlayingCharacterData lCharacterData = DataManager.Instance.PlayingCharacters.Find((PlayingCharacterData player) =>
				                                                                                  player.characterType == lData.skinId);
				AbstractControls lControls = ControlsManager.Instance.GetControlsByInstanceId(lCharacterData.inputInstanceId);
				mSlots[i].SetupSlot(lControls, lData.skinId + 1);
				// Publishes center (team 0) for this local player, so other clients polling this
				// key start them in the center.
				SteamLobbyManager.Instance.SetDataForMyUser("team__" + lData.playerIndex, "0");
			}

			++lPlayersCount;
			mAvailableSkins.Remove(lData.skinId);
		}

		// Slots after the last player are filled with bots.
		SetupBots(lPlayersCount);
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// OVERRIDES

	private void OnUserLeftLobby(CSteamID aClientId)
	{
		for (int i=0; i < mSlots.Length; i++)
		{
			// No need to check bots, as they don't have ids
			SteamNewTeamSelectionSlot	lSlot = mSlots[i] as SteamNewTeamSelectionSlot;
			// One Steam account can fill several slots, told apart by player index, so every
			// matching slot is turned into a bot.
			if ((lSlot.User != null) && (lSlot.User.Id == aClientId.m_SteamID))
			{
				lSlot.CharacterHasLeft();
			}
		}
	}

	private void OnCharacterCancelNotification()
	{
		
	}

	protected override void OnTransitionShownForGame()
	{
		// Unsubscribes itself first so it runs only once per transition.
		Transition.Instance.TransitionIdleReached -= OnTransitionShownForGame;
		Hide();
		(BoltGameStarter.Instance as SteamOnlineGameStarter).DoStartOnlineGame();
	}

	private void OnGameStartNotification(List<SteamUserCharacterInfo> aUsersTeams)
	{
		ForceDataToServerData(aUsersTeams);
		ShowTransitionToGame();
	}

	protected void ForceDataToServerData(List<SteamUserCharacterInfo> aUsers)
	{
		List<PlayingCharacterData>	lPlayingCharacters = DataManager.Instance.PlayingCharacters;
		foreach (SteamUserCharacterInfo lCharacterInfo in aUsers)
		{
			if (lCharacterInfo.steamID == SteamUser.GetSteamID().m_SteamID)
			{
				PlayingCharacterData	lCharacterData = lPlayingCharacters.Find((PlayingCharacterData character) =>
				                                                                character.characterType == (lCharacterInfo.skinId - 1));
				lCharacterData.teamId = lCharacterInfo.teamId;
			}
		}
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// CONFIRM EVENT

	public override void DoConfirm()
	{
		if (SteamLobbyManager.Instance.IsLobbyOwner == false)
		{
			return;
		}

		if ((SteamLobbyManager.Instance.IsLobbyOwner) && (CheckTeamsGood()))
		{
			SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.START_WITH_TEAMS, GetUsersInfo());
			// Once locked, OnTeamChangeRequest refuses every further request.
			mLocked = true;
		}
	}
	
	protected byte[] GetUsersInfo()
	{
		List<SteamNewTeamSelectionSlot>	lSlots = GetAllHumanCharacters();
		var lUsers = new List<SteamUserCharacterInfo>();

		foreach (SteamNewTeamSelectionSlot lSlot in lSlots)
		{
			SteamPlatformUser	lUser = lSlot.User as SteamPlatformUser;
			var lInfo = new SteamUserCharacterInfo();
			lInfo.steamID = lUser.SteamID.m_SteamID;
			lInfo.playerIndex = lUser.PlayerIndex;
			lInfo.teamId = lSlot.CurrentTeam;
			lInfo.skinId = lSlot.SkinId;
			lUsers.Add(lInfo);
		}

		// The list is serialized with Protobuf and sent as the payload of the start message.
		return ProtobufUtils.SerializeToBytes<List<SteamUserCharacterInfo>>(lUsers);
	}

	protected List<SteamNewTeamSelectionSlot> GetAllHumanCharacters()
	{
		var	lSlots = new List<SteamNewTeamSelectionSlot>();
		for (int i=0; i < mSlots.Length; i++)
		{
			SteamNewTeamSelectionSlot	lSlot = mSlots[i] as SteamNewTeamSelectionSlot;
			if (lSlot.User != null)
			{
				lSlots.Add(lSlot);
			}
		}
		
		return lSlots;
	}

	protected bool CheckTeamsGood()
	{
		bool	lHasBeenChanged = true;
		for (int i=0; i < mSlots.Length; i++)
		{
			SteamNewTeamSelectionSlot	lSlot = mSlots[i] as SteamNewTeamSelectionSlot;
			// Only human slots count; one human left in the center (team 0) blocks the start,
			// while bots are ignored.
			if ((lSlot.User != null) && (lSlot.CurrentTeam == 0))
			{
				lHasBeenChanged = false;
				break;
			}
		}
		
		return lHasBeenChanged;
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// CANCEL EVENT

	protected override void DoCancel()
	{
		// Only the lobby owner can cancel back to level selection.
		if (SteamLobbyManager.Instance.IsLobbyOwner)
		{
			SendCancelNotification();
		}
	}
	
	protected void SendCancelNotification()
	{
		// Guards against sending the cancel and state change more than once before the next Show.
		if (mSentCancel)
		{
			return;
		}

		mSentCancel = true;
		// Starts the local transition, moves the lobby state so non-owners follow it in Update,
		// then sends the cancel notice.
		TransitionToNextMenu(LobbyLevelSelectMenu.LobbyInstance);
		SteamLobbyManager.Instance.ChangeLobbyState(ELobbyState.LevelSelection);
		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.CHARACTER_CANCEL_NOTIFICATION);
	}

	////////////////////////////////////////////////////////////////////////////////////////////
	// TEAM CHANGE EVENTS

	private void OnTeamChangeResponse(SteamUserCharacterInfo aUserInfo)
	{
		if (SteamLobbyManager.Instance.IsLobbyOwner)
		{
			return;	// Will never happen
		}
		ForceChangeTeam(aUserInfo);
	}

	private void OnTeamChangeRequest(SteamUserCharacterInfo aUserInfo)
	{
		// Moving back to the center is always allowed however full it is, but the lock refuses
		// every move. The response goes back to the lobby either way, so the requester stops
		// waiting.
		aUserInfo.success = (IsTeamFull(aUserInfo.teamId) == false) || (aUserInfo.teamId == 0);
		aUserInfo.success &= (mLocked == false);
		
		if (aUserInfo.success)
		{
			ForceChangeTeam(aUserInfo);
		}

		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.TEAM_CHANGE_RESPONSE, aUserInfo);
	}

	private void ForceChangeTeam(SteamUserCharacterInfo	aUserInfo)
	{
		CSteamID				lId = aUserInfo.steamIDConverted();
		SteamNewTeamSelectionSlot		lSlot = GetSlotWithSteamId(lId, aUserInfo.playerIndex);
		// The team is applied and published only for the local user's own slot; other users' slots
		// catch up by polling lobby data.
		if ((lId == SteamUser.GetSteamID()) && (aUserInfo.success))
		{
			lSlot.MoveToTeam(aUserInfo.teamId);
			SteamLobbyManager.Instance.SetDataForMyUser("team__" + aUserInfo.playerIndex, aUserInfo.teamId.ToString());
		}

		// Clears the slot's waiting flag whether the request succeeded or not, so its input
		// unlocks.
		lSlot.StopWaiting();
	}

	private SteamNewTeamSelectionSlot GetSlotWithSteamId(CSteamID aId, int aPlayerIndex)
	{
		for (int i=0; i < mSlots.Length; i++)
		{
			SteamPlatformUser	lUser = mSlots[i].User as SteamPlatformUser;
			// The Steam id and player index must both match, since one account can hold several
			// slots.
			if ((lUser.SteamID == aId) && (lUser.PlayerIndex == aPlayerIndex))
			{
				return mSlots[i] as SteamNewTeamSelectionSlot;
			}
		}

		return null;
	}

	public void RequestTeamChange(SteamUserCharacterInfo aCharacterSlot)
	{
		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.TEAM_CHANGE_REQUEST, aCharacterSlot);
	}
}
