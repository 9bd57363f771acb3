/*
 * Runs character selection for everyone in the current Steam lobby, with one slot per local player
 * of each lobby member. Show builds the slots from lobby member data and subscribes to lobby and
 * chat events that Hide removes. A skin pick goes out as a validation request; the client handling
 * it checks the skin, applies it and broadcasts a response, which other clients apply and which
 * unlocks a refused local slot. Only the lobby owner moves everyone on, through a lobby state
 * change and a NEXT_ACTION_MENU message, and non-owners follow the LevelSelection state back to
 * the level menu.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using Steamworks;
using I2.Loc;
using pumpkin.text;
using Smooth.Slinq;

public class MultiplayerCharacterSelectionMenu : CharacterSelectionMenu
{
	private static MultiplayerCharacterSelectionMenu mMultiInstance;
	public static MultiplayerCharacterSelectionMenu MultiplayerInstance
	{
		get { return mMultiInstance; }
	}

	private const string DOUBLE_DOUBLE_POINTS = "::";

	/// <summary>
	/// Keeps SendCancelNotification from running more than once per Show.
	/// </summary>
	protected bool mSentCancel;
	/// <summary>
	/// Set once the owner has sent the next-action message, so CheckForNextAction stays false until
	/// the next Show.
	/// </summary>
	protected bool mNextActionDone;

	protected override void Awake()
	{
		mMultiInstance = this;

		// The override does not call base.Awake; it only stores the instance and sets mConnecting.
		mConnecting = true;
	}
	
	protected override void Update ()
	{
		if (!mVisual.visible || Locked)
			return;

		// Non-owners poll the lobby state each frame and follow the owner back to level selection;
		// setting Locked stops this from firing twice.
		if (SteamLobbyManager.Instance.GetLobbyState() == ELobbyState.LevelSelection && !SteamLobbyManager.Instance.IsLobbyOwner)
		{
			Locked = true;
			
			TransitionToNextMenu(LobbyLevelSelectMenu.LobbyInstance);
			
			return;
		}

		base.Update();
	}
	
	protected override void SetupSlots ()
	{
		mSlots = new List<BaseSelectionSlot>();
		
		mNextSlot = 0;

		// Slot visuals and name tags are numbered from 1, so count runs from 1 to nbrSlots while
		// mSlots stays zero-based.
		for (int count = 1; count<=nbrSlots; count++)
		{
			MovieClip slotVisual = mVisual.getChildByName<MovieClip>(PLAYER_SLOT_PREFIX + count);
			MovieClip slotShadow = mVisual.getChildByName<MovieClip>(SHADOW_SLOT_PREFIX + count);
			
			NameTagHandler nameTag = gameObject.GetChildByName("Name" + count).GetComponent<NameTagHandler>();
			nameTag.Init();
			
			MultiplayerCharacterSelectionSlot slot = new MultiplayerCharacterSelectionSlot(slotVisual, slotShadow, this);
			slot.NametagHandler = nameTag;

			mSlots.Add(slot);
		}
	}

	protected override bool CheckForNextAction()
	{
		return IsReady && !mNextActionDone;
    }

    protected override void NextAction()
    {
        // Only the owner acts; on other clients being ready does nothing here and they wait for
        // the owner's messages. For team games the lobby state is set to TeamSelection before the
        // broadcast.
        if (SteamLobbyManager.Instance.IsLobbyOwner)
        {
            if (DataManager.Instance.CurrentMap.teamGame)
            {
                SteamLobbyManager.Instance.ChangeLobbyState(ELobbyState.TeamSelection);
            }

            SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.NEXT_ACTION_MENU);

            mLocked = true;
            mNextActionDone = true;
        }
    }
	
	/// <summary>
	/// Left empty because Show fills the slots from lobby data.
	/// </summary>
	public override void LoadSlotsWithData ()
	{}
	
	public override void Show ()
	{
		base.Show ();

		// Users fill slots in lobby order, each taking as many consecutive slots as its nbrPlayers
		// value: a user with 2 and one with 1 take slots 0 to 1 and slot 2. Missing or non-numeric
		// values count as 0, and users past the last slot get none.
		List<CSteamID> lUsers = SteamLobbyManager.Instance.AllLobbyUsers;

		int slotCount = 0;

		for (int i = 0; i<lUsers.Count; i++)
		{
			int lNbrPlayers;
			if (!int.TryParse(SteamLobbyManager.Instance.GetDataForUser(lUsers[i], "nbrPlayers"), out lNbrPlayers))
			{
				lNbrPlayers = 0;
			}

			for (int j = 0; j<lNbrPlayers && slotCount < mSlots.Count; j++)
			{
				MultiplayerCharacterSelectionSlot lSlot = mSlots[slotCount] as MultiplayerCharacterSelectionSlot;

				lSlot.SetSteamUser(lUsers[i], j);
                lSlot.CancelSelection(true);

				AbstractControls lControls = null;
				
                // Local players get their own controls, matched by position j in PlayingCharacters
                // and taken out of the idle pool, and keep a stored character type when it is 0 or
                // more.
                if (lUsers[i] == SteamUser.GetSteamID())
				{
					lControls = ControlsManager.Instance.GetControlsByInstanceId(DataManager.Instance.PlayingCharacters[j].inputInstanceId);

					mIdleControls.Remove(lControls);

					PlayingCharacterData lData = DataManager.Instance.GetDataFromControls(lControls);
					int playerIndex = lData != null && lData.characterType >= 0 ? lData.characterType : 0;

					lSlot.SetToCharacterFromDataWithControls(playerIndex, lControls);
				}
				else
				{
					// Remote players start on the skin their lobby data records, with -1 mapped to
					// 0.
					int playerIndex = SteamLobbyManager.Instance.GetIntDataForUser(lUsers[i], PLAYER_SLOT_PREFIX + j.ToString());
					playerIndex = playerIndex == -1 ? 0 : playerIndex;

					lSlot.SetToCharacterFromDataWithPlatformUser(playerIndex, new SteamPlatformUser(lUsers[i], j));
				}	

				slotCount++;
			}
		}

		// Reset on each Show so cancel and next action can happen again.
		mNextActionDone = false;
		mSentCancel = false;
		
		SteamLobbyManager.Instance.OnUserLeftLobby += OnUserLeftLobby;
		
		SteamLobbyManager.ChatHandler.OnCharacterValidationRequest += OnCharacterSelectValidationRequest;
		SteamLobbyManager.ChatHandler.OnCharacterValidationResponse += OnCharacterSelectValidationResponse;
		SteamLobbyManager.ChatHandler.OnCharacterCancelNotification += OnCharacterCancelNotification;
		SteamLobbyManager.ChatHandler.OnGameStartNotification += OnGameStartNotification;
	}
	
	/// <summary>
	/// Empties every slot held by the user who left and uses the base leave, which skips the cancel
	/// broadcast the slot's own Leave would send.
	/// </summary>
	protected void OnUserLeftLobby(CSteamID aUserLeft)
	{
		foreach(MultiplayerCharacterSelectionSlot lSlot in mSlots)
		{
			if (lSlot.steamUser != CSteamID.Nil && lSlot.steamUser.Equals(aUserLeft))
			{
				lSlot.ClearUser();

				lSlot.DoBaseLeave();
			}
		}
	}
	
	protected override void OnTransitionShownForGame ()
	{
		base.OnTransitionShownForGame ();
		
		// Hides first so the lobby and chat handlers are removed before the online game starts.
		Hide();
		
		(BoltGameStarter.Instance as SteamOnlineGameStarter).DoStartOnlineGame();
	}
	
	protected void OnCharacterCancelNotification()
	{
	}
	
	protected void OnGameStartNotification()
	{
		FillDataManager();
		
		// Team games go through team selection; others go straight to the game transition.
		if (DataManager.Instance.CurrentMap.teamGame)
		{
			TransitionToNextMenu(SteamNewTeamSelectionMenu.SteamInstance);
		}
		else
		{
			ShowTransitionToGame();
		}
	}
	
	/// <summary>
	/// Only slots with controls and non-null SlotData are handed on, and they replace the player
	/// list in DataManager.
	/// </summary>
	protected void FillDataManager()
	{
		List<PlayingCharacterData> lDatas = new List<PlayingCharacterData>();
		
		foreach(CharacterSelectionSlot lSlot in mSlots)
		{
			if (lSlot.Controls != null)
			{
				PlayingCharacterData lPlayingDatas = lSlot.SlotData;
				
				if (lPlayingDatas != null)
					lDatas.Add(lPlayingDatas);
			}
		}
		
		DataManager.Instance.SetPlayers(lDatas);
	}

	/// <summary>
	/// The skin is checked here and the response is broadcast whether it passed or not; on success
	/// this client applies and confirms the skin first.
	/// </summary>
	protected void OnCharacterSelectValidationRequest(SteamUserCharacterInfo aInfo)
	{
		aInfo.success = CheckSkinAvailable(aInfo.skinId);

		if (aInfo.success)
		{
			ReceiveSelectionValidation(new CSteamID(aInfo.steamID), aInfo.playerIndex, aInfo.skinId);
			
			SteamLobbyManager.Instance.ConfirmCharacter(aInfo);
		}

		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.CHARACTER_SELECT_VALIDATION_RESPONSE, aInfo);
	}

	protected void OnCharacterSelectValidationResponse(SteamUserCharacterInfo aInfo)
	{
		CSteamID lSteamID = new CSteamID(aInfo.steamID);
		
		if (aInfo.success)
		{
			// The owner ignores successful responses; other clients apply and confirm the skin
			// here.
			if (SteamLobbyManager.Instance.IsLobbyOwner)
				return;

			ReceiveSelectionValidation(lSteamID, aInfo.playerIndex, aInfo.skinId);

			SteamLobbyManager.Instance.ConfirmCharacter(aInfo);
		}
		else if (!aInfo.success && lSteamID.Equals(SteamUser.GetSteamID()))
		{
			MultiplayerCharacterSelectionSlot lSlot = GetSlotWithSteamIdAndPlayerIndex(lSteamID, aInfo.playerIndex);

			lSlot.SelectionFailed();
		}
	}

	/// <summary>
	/// Sends this client back to level selection, sets the lobby state that other clients watch in
	/// Update, and tells them through chat.
	/// </summary>
	public void SendCancelNotification()
	{
		if (mSentCancel)
		{
			return;
		}

		mSentCancel = true;

		TransitionToNextMenu(LobbyLevelSelectMenu.LobbyInstance);
		
		SteamLobbyManager.Instance.ChangeLobbyState(ELobbyState.LevelSelection);

		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.CHARACTER_CANCEL_NOTIFICATION);
	}

	public void SendCharacterSelectionRequest(CSteamID aSteamId, int aPlayerIndex, int aSkinId)
	{
		// success starts false and is set by the client that validates the request.
		SteamUserCharacterInfo lInfo = new SteamUserCharacterInfo(aSteamId, aPlayerIndex, aSkinId, 0, false);

		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.CHARACTER_SELECT_VALIDATION_REQUEST, lInfo);
	}

	public void ReceiveSelectionValidation(CSteamID aSteamId, int aPlayerIndex, int aSkinId)
	{
		MultiplayerCharacterSelectionSlot lSlot = GetSlotWithSteamIdAndPlayerIndex(aSteamId, aPlayerIndex);
		
		if (lSlot != null)
		{
			lSlot.ValidateSelection(aSkinId);
		}
	}

	/// <summary>
	/// A slot matches on both Steam user and that user's local player index, since one user can
	/// hold several slots; null when none match.
	/// </summary>
	protected MultiplayerCharacterSelectionSlot GetSlotWithSteamIdAndPlayerIndex(CSteamID aSteamId, int aPlayerIndex)
	{
		for (int i = 0, n = mSlots.Count; i < n; i++)
		{
			MultiplayerCharacterSelectionSlot lSlot = mSlots[i] as MultiplayerCharacterSelectionSlot;
			
			if (lSlot.steamUser == aSteamId && lSlot.steamUserPlayerId == aPlayerIndex)
			{
				return lSlot;
			}
		}
		
		return null;
	}
	
	public override void Hide ()
	{
		base.Hide ();
		
		SteamLobbyManager.Instance.OnUserLeftLobby -= OnUserLeftLobby;
		
		SteamLobbyManager.ChatHandler.OnCharacterValidationRequest -= OnCharacterSelectValidationRequest;
		SteamLobbyManager.ChatHandler.OnCharacterValidationResponse -= OnCharacterSelectValidationResponse;
		SteamLobbyManager.ChatHandler.OnCharacterCancelNotification -= OnCharacterCancelNotification;
		SteamLobbyManager.ChatHandler.OnGameStartNotification -= OnGameStartNotification;
	}
}
