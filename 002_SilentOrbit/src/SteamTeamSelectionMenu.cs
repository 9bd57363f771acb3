/*
 * Team selection over a Steam lobby, with the lobby owner deciding every team change. A local move
 * sends TEAM_CHANGE_REQUEST; the owner checks room and lock in OnTeamChangeRequest, applies the
 * change and broadcasts TEAM_CHANGE_RESPONSE. The requesting machine then moves its character and
 * publishes the team in its "team__" user data, which other machines poll. When every occupied
 * slot has a team, the owner broadcasts START_WITH_TEAMS, and each machine copies its own teams
 * into DataManager and starts the online game after the transition. A cancel from the owner sends
 * everyone back to LobbyLevelSelectMenu.
 */
using System.Collections.Generic;
using Steamworks;
using ProtoBuf;

public class SteamTeamSelectionMenu : TeamSelectionMenu
{
    private static SteamTeamSelectionMenu mOnlineInstance = null;

    /// <summary>
    /// Set once the owner has sent its cancel, and reset by Show.
    /// </summary>
    protected bool mSentCancel = false;

    public static SteamTeamSelectionMenu OnlineInstance
    {
        get
        {
            return mOnlineInstance;
        }
    }

    protected override void Awake()
    {
        mOnlineInstance = this;
        mConnecting = true;
    }

    public override void Show()
    {
        mInitialized = false;
        mSentCancel = false;

        // Added on every Show and removed in Hide, which must run before the next Show to avoid
        // duplicate handlers.
        SteamLobbyManager.ChatHandler.OnTeamChangeRequest += OnTeamChangeRequest;
        SteamLobbyManager.ChatHandler.OnTeamChangeResponse += OnTeamChangeResponse;
        SteamLobbyManager.ChatHandler.OnStartWithTeams += OnGameStartNotification;
        SteamLobbyManager.ChatHandler.OnCharacterCancelNotification += OnCharacterCancelNotification;

        SteamLobbyManager.Instance.OnUserLeftLobby += OnUserLeftLobby;

        base.Show();
    }

	public override void Hide()
	{
		SteamLobbyManager.ChatHandler.OnTeamChangeRequest -= OnTeamChangeRequest;
		SteamLobbyManager.ChatHandler.OnTeamChangeResponse -= OnTeamChangeResponse;
		SteamLobbyManager.ChatHandler.OnStartWithTeams -= OnGameStartNotification;
		SteamLobbyManager.ChatHandler.OnCharacterCancelNotification -= OnCharacterCancelNotification;

		SteamLobbyManager.Instance.OnUserLeftLobby -= OnUserLeftLobby;

		base.Hide();
	}

    private void OnUserLeftLobby(Steamworks.CSteamID aUserLeft)
    {
        for (int i = 0; i < mCharacters.Count; i++)
        {
            // InitCharacterSlot adds only OnlineTeamCharacter instances, which these casts rely
            // on; every slot of the leaving user is greyed and emptied.
            OnlineTeamCharacter ctc = mCharacters[i] as OnlineTeamCharacter;
            if (ctc.steamUser.Equals(aUserLeft))
                ctc.CharacterHasLeft();
        }
    }

    protected void OnGameStartNotification(List<SteamUserCharacterInfo> aUsersTeams)
    {
        ForceDataToServerData(aUsersTeams);
        ShowTransitionToGame();
    }

    protected void ForceDataToServerData(List<SteamUserCharacterInfo> aUsers)
    {
        List<PlayingCharacterData> chars = DataManager.Instance.PlayingCharacters;
        foreach (SteamUserCharacterInfo info in aUsers)
        {
            // Only this machine's entries matter; each one is matched to a playing character by
            // skin id, which then takes its team.
            if (info.steamID == SteamUser.GetSteamID().m_SteamID)
            {
                PlayingCharacterData character = chars.Find((PlayingCharacterData aPlayerData) => { return aPlayerData.characterType == info.skinId; });
                character.teamId = info.teamId;
            }
        }
    }

    protected override void OnTransitionShownForGame()
    {
        base.OnTransitionShownForGame();
        // Hide runs first, so the lobby handlers are gone before the online game starts.
        Hide();
        (BoltGameStarter.Instance as SteamOnlineGameStarter).DoStartOnlineGame();
    }

    protected void OnTeamChangeRequest(SteamUserCharacterInfo aUserInfo)
    {
        // A team of -1 leaves the player unassigned, so it is allowed even when teams are full;
        // once DoConfirm has locked the menu, every request fails.
        aUserInfo.success = (!IsTeamFull(aUserInfo.teamId) || aUserInfo.teamId == -1) && !mLocked;

        if (aUserInfo.success)
        {
            ForceChangeTeam(aUserInfo);
        }
        // The response goes out on success and failure alike, so the requester always gets to
        // clear its wait.
        SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.TEAM_CHANGE_RESPONSE, aUserInfo);
    }

    protected void OnTeamChangeResponse(SteamUserCharacterInfo aUserInfo)
    {
        // The owner already applied the change while handling the request.
        if (SteamLobbyManager.Instance.IsLobbyOwner)
            return;
        ForceChangeTeam(aUserInfo);
    }

    protected void ForceChangeTeam(SteamUserCharacterInfo aUserInfo)
    {
        CSteamID steamId = aUserInfo.steamIDConverted();
        OnlineTeamCharacter matching = mCharacters.Find((TeamCharacter tc) =>
        {
            OnlineTeamCharacter otc = tc as OnlineTeamCharacter;
            return otc.steamUser == steamId && otc.steamUserPlayerId == aUserInfo.playerIndex;
        }) as OnlineTeamCharacter;

        // Only the requesting machine moves the character and publishes its team; the others pick
        // it up through OnlineTeamCharacter.Update polling that user data.
        if (steamId == SteamUser.GetSteamID() && aUserInfo.success)
        {
            matching.ForceToTeam(aUserInfo.teamId);
            SteamLobbyManager.Instance.SetDataForMyUser("team__" + matching.steamUserPlayerId.ToString(), aUserInfo.teamId.ToString());
        }

        // Cleared on every machine, including ones where nothing was waiting.
        matching.StopWaiting();
    }

    protected override void DoConfirm()
    {
        if (!SteamLobbyManager.Instance.IsLobbyOwner)
            return;

        // Locking makes later team requests fail while the start message is out.
        if (SteamLobbyManager.Instance.IsLobbyOwner && CheckTeamsGood())
        {
			SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.START_WITH_TEAMS, GetUsersInfo());
            mLocked = true;
        }
    }

    protected byte[] GetUsersInfo()
    {
        // Only occupied slots are sent; PlayerId goes out as the skin id that
        // ForceDataToServerData matches on.
        List<TeamCharacter> onlineCharacters = mCharacters.FindAll((TeamCharacter otc) => { return (otc as OnlineTeamCharacter).steamUser != CSteamID.Nil; });
		List<SteamUserCharacterInfo> info = new List<SteamUserCharacterInfo>();
		foreach (OnlineTeamCharacter character in onlineCharacters)
        {
            SteamUserCharacterInfo infoChara = new SteamUserCharacterInfo();
            infoChara.steamID = character.steamUser.m_SteamID;
            infoChara.playerIndex = character.steamUserPlayerId;
            infoChara.teamId = character.TeamId;
            infoChara.skinId = character.PlayerId;
            info.Add(infoChara);
        }

        return ProtobufUtils.SerializeToBytes(info);
    }

    protected bool CheckTeamsGood()
    {
        bool allFreeHasTeam = true;
        // Empty slots are ignored, but one occupied slot still on team -1 blocks the start.
        foreach (OnlineTeamCharacter player in mCharacters)
        {
            if (player.steamUser != CSteamID.Nil && player.TeamId == -1)
            {
                allFreeHasTeam = false;
                break;
            }
        }
        return allFreeHasTeam;
    }
		
    protected void OnCharacterCancelNotification()
    {
        // If this owner sent the cancel, it has already transitioned, so the notification is
        // ignored.
        if (SteamLobbyManager.Instance.IsLobbyOwner && mSentCancel)
            return;
			
        TransitionToNextMenu(LobbyLevelSelectMenu.LobbyInstance);
    }

    protected override void DoCancel()
    {
        if (SteamLobbyManager.Instance.IsLobbyOwner)
        {
            SendCancelNotification();
        }
    }

    protected void SendCancelNotification()
    {
        // Blocks a second cancel until Show resets the flag.
        if (mSentCancel)
            return;
        mSentCancel = true;
        TransitionToNextMenu(LobbyLevelSelectMenu.LobbyInstance);
        SteamLobbyManager.Instance.ChangeLobbyState(ELobbyState.LevelSelection);
		SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.CHARACTER_CANCEL_NOTIFICATION);
    }

    public void RequestTeamChange(SteamUserCharacterInfo aCharacterSlot)
    {
        SteamLobbyManager.Instance.SendLobbyData(EChatMessageType.TEAM_CHANGE_REQUEST, aCharacterSlot);
    }

    protected override bool IsLocallyHandled(TeamCharacter aCharacter)
    {
        OnlineTeamCharacter otc = aCharacter as OnlineTeamCharacter;
        // A character counts as local only if the base test passes and it belongs to this
        // machine's Steam user.
        return base.IsLocallyHandled(aCharacter) && otc.steamUser == SteamUser.GetSteamID();
    }

    protected override void InitializeSlots()
    {
        mAvailableSkins = new List<int>();
        mAvailableSkins.AddRange(DataManager.Instance.UnlockedSkins);

        // Confirmed players take slots from 1 upward in list order with their own skins; the
        // remaining slots up to 8 take unused skins, each removed from mAvailableSkins so none
        // repeats.
        int charaSlotIndex = 1;
        List<SteamUserCharacterInfo> players = SteamLobbyManager.Instance.ConfirmedPlayers;
        for (int i = 0; i < players.Count; i++)
        {
            SteamUserCharacterInfo charaInfo = players[i];
            pumpkin.display.MovieClip slot = mVisual.getChildByName<pumpkin.display.MovieClip>(PLAYER_PREFIX + charaSlotIndex.ToString());
            // Slot visuals use 1-based frames, so skin 0 is passed as 1, and InitCharacterSlot
            // subtracts 1 again.
            InitCharacterSlot(slot, charaInfo.skinId + 1);
            charaSlotIndex++;
            mAvailableSkins.Remove(charaInfo.skinId);
        }

        for (int i = charaSlotIndex; i <= 8; i++)
        {
            pumpkin.display.MovieClip slot = mVisual.getChildByName<pumpkin.display.MovieClip>(PLAYER_PREFIX + i.ToString());
            int playerSlot = GetAvailableSkin();
            InitCharacterSlot(slot, playerSlot + 1);
            mAvailableSkins.Remove(playerSlot);
        }
    }

    protected override void InitCharacterSlot(pumpkin.display.MovieClip aVisual, int aSlotIndex)
    {
        SteamUserCharacterInfo info = SteamLobbyManager.Instance.GetPlayerInfoForSkinId(aSlotIndex - 1);

        aVisual.y = 76f;
        aVisual.gotoAndStop(aSlotIndex);
        OnlineTeamCharacter newCharacter = new OnlineTeamCharacter(aVisual.getChildByName<pumpkin.display.MovieClip>("visual"), this);
        mCharacters.Add(newCharacter);
        // There are three cases: another user's character is shown white with no local controls;
        // this user's character is set up from the matching PlayingCharacterData and publishes
        // team -1 to start; an unowned slot is greyed.
        if (info.steamIDConverted() != CSteamID.Nil && info.steamIDConverted() != SteamUser.GetSteamID())
        {
            newCharacter.PlayerId = info.skinId;
            newCharacter.Controls = null;
            aVisual.colorTransform = UnityEngine.Color.white;
        }
        else if (info.steamIDConverted() == SteamUser.GetSteamID())
        {
            PlayingCharacterData characterData = DataManager.Instance.PlayingCharacters.Find((PlayingCharacterData player) => { return player.characterType == aSlotIndex - 1; });
            InitLocalCharacterSlot(newCharacter, characterData);
            SteamLobbyManager.Instance.SetDataForMyUser("team__" + info.playerIndex.ToString(), "-1");
        }
        else
        {
            aVisual.colorTransform = UnityEngine.Color.gray;
        }

        // Only occupied slots record a Steam identity; the others keep CSteamID.Nil, which later
        // code treats as empty.
        if (info.steamIDConverted() != CSteamID.Nil)
        {
            newCharacter.steamUser = info.steamIDConverted();
            newCharacter.steamUserPlayerId = info.playerIndex;
        }
    }
}
