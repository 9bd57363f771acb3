/*
 * Wraps Steam matchmaking: it searches for lobbies tagged with the current build, joins or creates
 * one, publishes lobby and per-member data, and sends typed binary messages over lobby chat.
 * Searches run through Steam call results. FindLobby ends in OnLobbyListResponse, which joins the
 * first suitable lobby or creates one, and both paths end in LobbyJoin, which checks room and
 * state again before announcing the join. The browsable list uses RequestAvailableLobbies,
 * OnReceivedLobbyList and OnLobbyDataUpdate, moving entries between waiting and validated lists.
 * Every frame Update diffs the member list to raise join and leave events, and while this client
 * owns the lobby it republishes the player count and host name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using ProtoBuf;
using System;
using System.IO;
using UdpKit;

public class SteamLobbyManager : ChainsawBehaviour
{
    #region singleton behaviour
    /// <summary>
    /// Build tag written under LobbyHostGameId and used as the search filter, so only clients with
    /// the same value find each other's lobbies.
    /// </summary>
    public const string CURRENT_BUILD_ID = "0.1.2";

    /// <summary>
    /// Set in Awake; Instance and ChatHandler read it, so they are valid only after this component
    /// has awoken.
    /// </summary>
    static SteamLobbyManager    mInstance;

    public static SteamLobbyManager Instance { get { return mInstance; } }
    #endregion

    #region steam callresult stuff
    /// <summary>
    /// Each call result binds one async Steam request to its handler: Set(apiCall) in a request
    /// method routes that response to the handler passed to Create in Start.
    /// </summary>
    protected CallResult<LobbyCreated_t>        mLobbyCreatedCallback;
    protected CallResult<LobbyEnter_t>          mLobbyJoinedCallback;
    protected CallResult<LobbyMatchList_t>      mLobbyListCallback;
    protected CallResult<LobbyMatchList_t>      mRequestLobbyListCallback;

    protected CallResult<LobbyChatUpdate_t>     mLobbyJoinLeave;

    /// <summary>
    /// Unlike the call results, this callback receives every LobbyDataUpdate_t, including updates
    /// for the lobby this client is in, not only answers to RequestLobbyData.
    /// </summary>
    protected Steamworks.Callback<LobbyDataUpdate_t>    mLobbyDataUpdateCallback;
    #endregion

    #region first loop to update players in lobby
    /// <summary>
    /// Members seen this frame and last frame; RefreshLobbyPlayers compares them to raise join and
    /// leave events.
    /// </summary>
    protected List<CSteamID>                     mLobbyUsers = new List<CSteamID>();
    protected List<CSteamID>                     mOldLobbyUsers = new List<CSteamID>();
    #endregion

    #region variables for total players
    /// <summary>
    /// mForceRecheckNbr is set when some member has not published nbrPlayers yet, so DoLockCheck
    /// recounts on the next frame even if the member count is unchanged; mLastNumMembers is the
    /// member count at the last check.
    /// </summary>
    protected bool          mForceRecheckNbr;
    protected int           mLastNumMembers;
    #endregion

    public event System.Action OnLobbyJoinedEvent;

    public event System.Action OnLobbyDataUpdated;

    public event System.Action OnLobbyJoinFailure;

    public event System.Action<CSteamID> OnUserJoinedLobby;
    public event System.Action<CSteamID> OnUserLeftLobby;

    public event System.Action<List<LobbyEntryData>> OnLobbyListReceived;
    public event System.Action<LobbyEntryData> OnLobbyDataReceived;

    protected bool              mForceLocked;

    protected CSteamID          mCurrentLobbyID = CSteamID.Nil;

    protected SteamChatMessagesHandler mSteamMessagesHandler;

    /// <summary>
    /// Lobby browser state. Validated entries are reported to listeners, waiting entries await a
    /// LobbyDataUpdate_t before being validated, and old entries hold the previous list so
    /// OnReceivedLobbyList can tell known lobbies from new ones.
    /// </summary>
    protected List<LobbyEntryData> mWaitingEntries;
    protected List<LobbyEntryData> mValidatedEntries;
    protected List<LobbyEntryData> mOldEntries;

    /// <summary>
    /// Created and cleared by EnterCharacterSelection; ConfirmCharacter and GetPlayerInfoForSkinId
    /// need it to have run first.
    /// </summary>
    protected List<SteamUserCharacterInfo> mConfirmedCharacters;

    public static SteamChatMessagesHandler ChatHandler { get { return mInstance.mSteamMessagesHandler; } }

    #region initialization
    void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        mLobbyCreatedCallback = CallResult<LobbyCreated_t>.Create(OnLobbyCreated);
        mLobbyJoinedCallback = CallResult<LobbyEnter_t>.Create(OnLobbyJoined);
        mLobbyListCallback = CallResult<LobbyMatchList_t>.Create(OnLobbyListResponse);

        mLobbyJoinLeave = CallResult<LobbyChatUpdate_t>.Create(OnLobbyJoinedLeave);

        mRequestLobbyListCallback = CallResult<LobbyMatchList_t>.Create(OnReceivedLobbyList);

        mLobbyDataUpdateCallback = Steamworks.Callback<LobbyDataUpdate_t>.Create(OnLobbyDataUpdate);

        mOldEntries = new List<LobbyEntryData>();
        mValidatedEntries = new List<LobbyEntryData>();
        mWaitingEntries = new List<LobbyEntryData>();

        mSteamMessagesHandler = new SteamChatMessagesHandler(this);

        mSteamMessagesHandler.OnPlayerKicked += OnPlayerKicked;
    }

    /// <summary>
    /// Kick messages reach every member, so only the one whose id matches the local Steam user
    /// leaves and is sent back to the lobby selection menu.
    /// </summary>
    void OnPlayerKicked(SteamKickMessage obj)
    {
        if (obj.steamID == SteamUser.GetSteamID().m_SteamID)
        {
            LeaveLobby();
            BaseTransitioningMenu.ForceTransitionToMenu(LobbySelectionMenu.Instance);
        }
    }
    #endregion

    #region searching for lobbies
    /// <summary>
    /// Handles a data refresh for any lobby. If the lobby is in the waiting list, its host name,
    /// player count and playing flag are reread and the entry moves to the validated list. The full
    /// validated list is reported either way, so an update for an unlisted lobby, such as the one
    /// this client is in, re-reports the same list and skips OnLobbyDataReceived.
    /// </summary>
    protected void OnLobbyDataUpdate(LobbyDataUpdate_t aUpdate)
    {
        LobbyEntryData data = null;

        CSteamID checkLobby = new CSteamID(aUpdate.m_ulSteamIDLobby);

        for (int i = 0; i < mWaitingEntries.Count; ++i)
        {
            LobbyEntryData entry = mWaitingEntries[i];

            if (entry.lobbyId == checkLobby)
            {
                entry.hostName = SteamMatchmaking.GetLobbyData(checkLobby, "Hostname");
                // int.Parse throws unless the lobby's nbrPlayers holds an integer.
                entry.numberPlayers = int.Parse(SteamMatchmaking.GetLobbyData(checkLobby, "nbrPlayers"));
                // Any state other than LevelSelection counts as a game in progress.
                entry.currentlyPlaying = GetLobbyStateForLobby(entry.lobbyId) != ELobbyState.LevelSelection;

                mValidatedEntries.Add(entry);
                mWaitingEntries.Remove(entry);

                data = entry;
                break;
            }
        }

        if(OnLobbyListReceived != null)
        {
            OnLobbyListReceived(mValidatedEntries);
        }

        if(OnLobbyDataReceived != null && data != null)
        {
            OnLobbyDataReceived(data);
        }
    }

    /// <summary>
    /// The string filter applies only to the next RequestLobbyList call, so it is added right
    /// before each request; the answer goes to OnReceivedLobbyList.
    /// </summary>
    public void RequestAvailableLobbies()
    {
        SteamMatchmaking.AddRequestLobbyListStringFilter("LobbyHostGameId", CURRENT_BUILD_ID, ELobbyComparison.k_ELobbyComparisonEqual);
        SteamAPICall_t apiCall = SteamMatchmaking.RequestLobbyList();

        mRequestLobbyListCallback.Set(apiCall);
    }

    /// <summary>
    /// Rebuilds the browser list. Everything previously listed is first copied into mOldEntries. A
    /// lobby found there again is put in waiting and its data re-requested, so it reappears only
    /// after OnLobbyDataUpdate refreshes it, while a lobby not seen before is listed at once. E.g.
    /// old list {A}, result {A, B}: B is reported now, A after its update arrives.
    /// </summary>
    protected void OnReceivedLobbyList(LobbyMatchList_t aResult, bool aSuccess)
    {
        mOldEntries.Clear();
        mOldEntries.AddRange(mValidatedEntries);
        mOldEntries.AddRange(mWaitingEntries);

        mValidatedEntries.Clear();
        mWaitingEntries.Clear();

        List<LobbyEntryData> infos = new List<LobbyEntryData>();

        for(int i = 0; i < aResult.m_nLobbiesMatching; ++i)
        {
            CSteamID lobbyId = SteamMatchmaking.GetLobbyByIndex(i);
            // Parsed before the build check, so every returned lobby needs an integer nbrPlayers
            // value.
            int numberPlayers = int.Parse(SteamMatchmaking.GetLobbyData(lobbyId, "nbrPlayers"));
            // Rechecks the build tag on top of the request filter.
            if(SteamMatchmaking.GetLobbyData(lobbyId, "LobbyHostGameId") == CURRENT_BUILD_ID)
            {
                LobbyEntryData data = new LobbyEntryData();
                data.lobbyId = lobbyId;
                data.numberPlayers = numberPlayers;
                data.hostName = SteamMatchmaking.GetLobbyData(lobbyId, "Hostname");
                data.currentlyPlaying = GetLobbyStateForLobby(lobbyId) != ELobbyState.LevelSelection;
                if (ContainsLobbyEntry(data))
                {
                    mWaitingEntries.Add(data);
                    SteamMatchmaking.RequestLobbyData(data.lobbyId);
                }
                else
                {
                    mValidatedEntries.Add(data);
                }
            }
        }

        if (OnLobbyListReceived != null)
        {
            OnLobbyListReceived(mValidatedEntries);
        }
    }

    /// <summary>
    /// Moves a listed lobby back to waiting so OnLobbyDataUpdate refreshes and re-lists it; the
    /// Steam request is sent even when the lobby is not in the validated list.
    /// </summary>
    public void RequestLobbyData(CSteamID aLobbyId)
    {
        LobbyEntryData data = null;
        for(int i = 0; i < mValidatedEntries.Count; ++i)
        {
            if(mValidatedEntries[i].lobbyId == aLobbyId)
            {
                data = mValidatedEntries[i];
                break;
            }
        }

        if(data != null)
        {
            mValidatedEntries.Remove(data);
            mWaitingEntries.Add(data);
        }

        SteamMatchmaking.RequestLobbyData(aLobbyId);
    }

    bool ContainsLobbyEntry(LobbyEntryData aData)
    {
        for(int i = 0; i < mOldEntries.Count; ++i)
        {
            if (mOldEntries[i].lobbyId == aData.lobbyId)
            {
                return true;
            }
        }

        return false;
    }

    public void FindLobby()
    {
        // Look for lobbies running the same build; the first open one with room is joined,
        // and if there's none, a new public lobby is created
        SteamMatchmaking.AddRequestLobbyListStringFilter("LobbyHostGameId", CURRENT_BUILD_ID, ELobbyComparison.k_ELobbyComparisonEqual);
        SteamAPICall_t apiCall = SteamMatchmaking.RequestLobbyList();

        // The answer goes to OnLobbyListResponse, not to the browser handler.
        mLobbyListCallback.Set(apiCall);
    }

    public void LeaveLobby()
    {
        LeaveLobby(mCurrentLobbyID);
        
    }

    /// <summary>
    /// Clearing the id makes IsInLobby false, and the send methods refuse to send until a new lobby
    /// is entered.
    /// </summary>
    public void LeaveLobby(CSteamID aId)
    {
        SteamMatchmaking.LeaveLobby(aId);
        mCurrentLobbyID = CSteamID.Nil;
    }

    /// <summary>
    /// Invoke looks the method up by this name, so it must stay equal to FindLobby's name.
    /// </summary>
    const string FIND_LOBBY = "FindLobby";

    void OnLobbyJoinedLeave(LobbyChatUpdate_t aUpdate, bool aSuccess)
    {
    }

    /// <summary>
    /// Takes the first lobby, in Steam's order, that has the current build tag, has room for all
    /// local players and is still in LevelSelection. If none qualifies, a public lobby is created
    /// instead.
    /// </summary>
    protected void OnLobbyListResponse(LobbyMatchList_t aResult, bool aSuccess)
    {
        for (int i = 0; i < aResult.m_nLobbiesMatching; ++i)
        {
            CSteamID lobbyId = SteamMatchmaking.GetLobbyByIndex(i);

            if(SteamMatchmaking.GetLobbyData(lobbyId, "LobbyHostGameId") == CURRENT_BUILD_ID
                && IsEnoughRoomForPlayers(lobbyId)
                && GetLobbyStateForLobby(lobbyId) == ELobbyState.LevelSelection)
            {
                JoinLobby(lobbyId);
                return;
            }
        }

        CreateLobby(ELobbyType.k_ELobbyTypePublic);
    }
    #endregion

    #region chat support
    /// <summary>
    /// Wraps the text and the local persona name in a SteamChatMessage, serializes it with protobuf
    /// and frames it as a CHAT message for all lobby members. Outside a lobby it only logs and
    /// drops the message.
    /// </summary>
    public void SendChatMessage(string aMessage)
    {
        if (mCurrentLobbyID == CSteamID.Nil)
        {
            UnityEngine.Debug.Log("YOU ARE NOT IN A LOBBY, JOIN A LOBBY BEFORE SENDING CHAT MESSAGES!");
            return;
        }

        SteamChatMessage test = new SteamChatMessage(aMessage, SteamFriends.GetPersonaName());
        byte[] data;

        using(MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize(ms, test);

            data = SerializeMessage(EChatMessageType.CHAT, ms.ToArray());
        }

        SteamMatchmaking.SendLobbyChatMsg(mCurrentLobbyID, data, data.Length);
    }

    /// <summary>
    /// Frames a payload as the message type, then its length, then the bytes. The buffer is sized 8
    /// bytes for the two ints plus the payload, e.g. a 20-byte payload gives a 28-byte message.
    /// </summary>
    byte[] SerializeMessage(EChatMessageType aMessageType, byte[] aSerializedData)
    {
        UdpKit.UdpPacket packet = new UdpKit.UdpPacket(new byte[8 + aSerializedData.Length]);
        packet.WriteInt((int)aMessageType);
        packet.WriteInt(aSerializedData.Length);
        packet.WriteByteArray(aSerializedData);

        return packet.Data;
    }

    /// <summary>
    /// Type-only message for signals with no payload; the buffer holds just the one int.
    /// </summary>
    byte[] SerializeMessage(EChatMessageType aMessageType)
    {
        UdpKit.UdpPacket packet = new UdpKit.UdpPacket(new byte[4]);
        packet.WriteInt((int)aMessageType);

        return packet.Data;
    }

    public void SendLobbyData(EChatMessageType aMessageType)
    {
        if (mCurrentLobbyID == CSteamID.Nil)
        {
            UnityEngine.Debug.Log("YOU ARE NOT IN A LOBBY, JOIN A LOBBY BEFORE SENDING CHAT MESSAGES!");
            return;
        }

        byte[] data = SerializeMessage(aMessageType);

        SteamMatchmaking.SendLobbyChatMsg(mCurrentLobbyID, data, data.Length);
    }

    /// <summary>
    /// aData goes through the protobuf serializer, so its type must be serializable by
    /// protobuf-net.
    /// </summary>
    public void SendLobbyData(EChatMessageType aMessageType, object aData)
    {
        if(mCurrentLobbyID == CSteamID.Nil)
        {
            UnityEngine.Debug.Log("YOU ARE NOT IN A LOBBY, JOIN A LOBBY BEFORE SENDING CHAT MESSAGES!");
            return;
        }

        byte[] data;

        using(MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize(ms, aData);
            data = SerializeMessage(aMessageType, ms.ToArray());
        }

        SteamMatchmaking.SendLobbyChatMsg(mCurrentLobbyID, data, data.Length);
    }

    /// <summary>
    /// For payloads that are already serialized; aData is framed as is.
    /// </summary>
    public void SendLobbyData(EChatMessageType aMessageType, byte[] aData)
    {
        if (mCurrentLobbyID == CSteamID.Nil)
        {
            UnityEngine.Debug.Log("YOU ARE NOT IN A LOBBY, JOIN A LOBBY BEFORE SENDING CHAT MESSAGES!");
            return;
        }

        byte[] data = SerializeMessage(aMessageType, aData);

        SteamMatchmaking.SendLobbyChatMsg(mCurrentLobbyID, data, data.Length);
    }
    #endregion

    #region lobby data management methods
    /// <summary>
    /// Only the owner may write lobby-wide data, so calls from other members return silently.
    /// </summary>
    public void SetLobbyData(string aKey, string aData)
    {
        if (!IsLobbyOwner)
        {
            return;
        }

        Debug.Log("Setting lobby data key = " + aKey + " data = " + aData);
        SteamMatchmaking.SetLobbyData(mCurrentLobbyID, aKey, aData);
    }

    /// <summary>
    /// Adds the lobby's published player count to the local players. E.g. 6 in the lobby plus 2
    /// local gives 8, which fits, while 3 local gives 9 and fails. A lobby with no nbrPlayers value
    /// counts as full.
    /// </summary>
    protected bool IsEnoughRoomForPlayers(CSteamID aLobby)
    {
        string data = SteamMatchmaking.GetLobbyData(aLobby, "nbrPlayers");

        if(!string.IsNullOrEmpty(data))
        {
            int nbrPlayers = int.Parse(data);
            int nbrLocalPlayers = DataManager.Instance.PlayingCharacters.Count;

            return nbrPlayers + nbrLocalPlayers <= 8;
        }
        
        return false;
    }

    public void EnterCharacterSelection()
    {
        if (mConfirmedCharacters == null)
        {
            mConfirmedCharacters = new List<SteamUserCharacterInfo>();
        }

        mConfirmedCharacters.Clear();
    }

    /// <summary>
    /// Characters are keyed by Steam id plus player index; a second confirmation for the same pair
    /// replaces the first and moves it to the end of the list.
    /// </summary>
    public void ConfirmCharacter(SteamUserCharacterInfo aInfos)
    {
        SteamUserCharacterInfo test = mConfirmedCharacters.Find(delegate (SteamUserCharacterInfo info)
        {
            return info.steamID == aInfos.steamID && aInfos.playerIndex == info.playerIndex;
        });

        if (test == null)
        {
            mConfirmedCharacters.Add(aInfos);
        }
        else
        {
            mConfirmedCharacters.Remove(test);
            mConfirmedCharacters.Add(aInfos);
        }
    }
    #endregion

    #region create / join lobby methods
    /// <summary>
    /// Joins only when there is room for all local players; otherwise nothing is requested and no
    /// event fires. The result goes to OnLobbyJoined.
    /// </summary>
    public void JoinLobby(CSteamID aLobbyId)
    {
        if (IsEnoughRoomForPlayers(aLobbyId))
        {
            SteamAPICall_t apiCall = SteamMatchmaking.JoinLobby(aLobbyId);

            mLobbyJoinedCallback.Set(apiCall);
        }
    }

    /// <summary>
    /// Any response other than success raises OnLobbyJoinFailure and leaves the current lobby id
    /// unchanged.
    /// </summary>
    protected void OnLobbyJoined(LobbyEnter_t aResult, bool aSuccess)
    {
        if (aResult.m_EChatRoomEnterResponse != (int)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
        {
            if(OnLobbyJoinFailure != null)
            {
                OnLobbyJoinFailure();
            }

            return;
        }

        mCurrentLobbyID = new CSteamID(aResult.m_ulSteamIDLobby);

        LobbyJoin();
    }

    /// <summary>
    /// Common end of joining and creating. Room and state are checked again because the lobby can
    /// fill or start between listing and entering; on failure the client leaves and retries
    /// FindLobby after half a second. Otherwise it publishes its local player count and a "0" entry
    /// for each local player slot (player_0, player_1, ...) as member data, then raises
    /// OnLobbyJoinedEvent.
    /// </summary>
    void LobbyJoin()
    {
        if (!IsEnoughRoomForPlayers(mCurrentLobbyID) || GetLobbyState() != ELobbyState.LevelSelection)
        {
            LeaveLobby();
            Invoke(FIND_LOBBY, 0.5f);
            return;
        }

        int nbrPlayers = DataManager.Instance.PlayingCharacters.Count;
        string totalData = nbrPlayers.ToString();

        SteamMatchmaking.SetLobbyMemberData(mCurrentLobbyID, "nbrPlayers", totalData);

        for (int i = 0; i < nbrPlayers; ++i)
        {
            SteamMatchmaking.SetLobbyMemberData(mCurrentLobbyID, "player_" + i.ToString(), "0");
        }

        if(OnLobbyJoinedEvent != null)
        {
            OnLobbyJoinedEvent();
        }
    }

    /// <summary>
    /// Parses LobbyState of the current lobby, so that key must be set, as SetLobbyDataOwner does
    /// on creation.
    /// </summary>
    public ELobbyState GetLobbyState()
    {
        string data = GetLobbyData("LobbyState");

        return (ELobbyState)(int.Parse(data));
    }

    public ELobbyState GetLobbyStateForLobby(CSteamID aLobbyId)
    {
        string data = SteamMatchmaking.GetLobbyData(aLobbyId, "LobbyState");

        return (ELobbyState)(int.Parse(data));
    }

    /// <summary>
    /// The member limit of 8 matches the cap used by IsEnoughRoomForPlayers and DoLockCheck.
    /// </summary>
    public void CreateLobby(ELobbyType aLobbyType)
    {
        SteamAPICall_t apiCall = SteamMatchmaking.CreateLobby(aLobbyType, 8);

        mLobbyCreatedCallback.Set(apiCall);
    }

    /// <summary>
    /// On success the creator becomes owner, writes the initial lobby data, then runs the same
    /// checks as a joiner; on failure the result is logged and nothing else happens.
    /// </summary>
    protected void OnLobbyCreated(LobbyCreated_t aResult, bool aSuccess)
    {
        Debug.Log(aResult.m_eResult.ToString());
        if (aResult.m_eResult != EResult.k_EResultOK)
        {
            return;
        }

        mCurrentLobbyID = new CSteamID(aResult.m_ulSteamIDLobby);

        SetLobbyDataOwner();

        LobbyJoin();
    }

    /// <summary>
    /// mForceLocked is true for every state except LevelSelection, which stops DoLockCheck from
    /// republishing nbrPlayers while a game runs.
    /// </summary>
    public void ChangeLobbyState(ELobbyState aState)
    {
        if (!SteamLobbyManager.Instance.IsLobbyOwner)
        {
            return;
        }

        mForceLocked = aState != ELobbyState.LevelSelection;
        SetLobbyData("LobbyState", ((int)aState).ToString());
    }


    /// <summary>
    /// ChangeLobbyState runs first so LobbyState exists before LobbyJoin parses it, and
    /// LobbyHostGameId makes the lobby visible to same-build searches. Defaults are the Grail mode,
    /// the first Grail map listed for 8 players and medium bots.
    /// </summary>
    protected void SetLobbyDataOwner()
    {
        int nbrPlayers = DataManager.Instance.PlayingCharacters.Count;

        string totalData = nbrPlayers.ToString();
        
        SteamMatchmaking.SetLobbyMemberLimit(mCurrentLobbyID, 8);

        ChangeLobbyState(ELobbyState.LevelSelection);

        SetLobbyData("nbrPlayers", totalData);

        SetLobbyData("gameMode", EGameModes.Grail.ToString());

        SetLobbyData("mapName", MapsManager.Instance.GetMapsOfType(EGameModes.Grail, 8)[0].mapScene);

        SetLobbyData("botDiff", EAiDifficulty.Medium.ToString());

        SetLobbyData("LobbyHostGameId", CURRENT_BUILD_ID);

        SetLobbyData("Hostname", SteamFriends.GetPersonaName());
    }
    #endregion

    #region update loop
    public bool IsInLobby
    {
        get { return mCurrentLobbyID != CSteamID.Nil; }
    }

    public bool IsLobbyOwner
    {
        get { return SteamMatchmaking.GetLobbyOwner(mCurrentLobbyID) == SteamUser.GetSteamID(); }
    }

    public CSteamID GetCurrentLobbyOwner()
    {
        return SteamMatchmaking.GetLobbyOwner(mCurrentLobbyID);
    }

    public string GetLobbyData(string aKey)
    {
        return SteamMatchmaking.GetLobbyData(mCurrentLobbyID, aKey);
    }

    public string GetDataForUser(CSteamID aUser, string aKey)
    {
        return SteamMatchmaking.GetLobbyMemberData(mCurrentLobbyID, aUser, aKey);
    }

    /// <summary>
    /// Returns -1 when the member has not set the key; otherwise the value must parse as an
    /// integer.
    /// </summary>
    public int GetIntDataForUser(CSteamID aUser, string aKey)
    {
        string data = GetDataForUser(aUser, aKey);
        if(string.IsNullOrEmpty(data))
        {
            return -1;
        }

        return int.Parse(data);
    }

    public void SetDataForMyUser(string aKey, string aValue)
    {
        SteamMatchmaking.SetLobbyMemberData(mCurrentLobbyID, aKey, aValue);
    }

    public List<CSteamID> AllLobbyUsers { get { return mLobbyUsers; } }

    public bool ForceLocked { get { return mForceLocked; } }

    public CSteamID CurrentLobbyId { get { return mCurrentLobbyID; } }

    public List<SteamUserCharacterInfo> ConfirmedPlayers { get { return mConfirmedCharacters; } }

    public EConsoleMenus CurrentMenu
    {
      get
      {
          return mCurrentMenu;
      }
      set
      {
          mCurrentMenu = value;
      }
    }

    /// <summary>
    /// Returns the first confirmed character with this skin, or a new placeholder with a nil Steam
    /// id and -1 fields when none matches.
    /// </summary>
    public SteamUserCharacterInfo GetPlayerInfoForSkinId(int aSkinId)
    {
        SteamUserCharacterInfo res = mConfirmedCharacters.Find((info) =>
        {
            return info.skinId == aSkinId;
        });

        if(res == null)
        {
            return new SteamUserCharacterInfo(CSteamID.Nil, -1, -1, -1, false);
        }

        return res;
    }

    public EConsoleMenus mCurrentMenu;
    #endregion

    #region host change verification
    bool mWasHost;
    #endregion

    /// <summary>
    /// Each frame this diffs the members. While this client owns the lobby it also updates the
    /// player count unless locked and checks for a new host. mWasHost is saved after
    /// CheckHostChange so it still holds last frame's value there.
    /// </summary>
    void Update()
    {
        RefreshLobbyPlayers();

        bool iAmHostNow = IsLobbyOwner;
        if (iAmHostNow)
        {
            if (!mForceLocked)
            {
                DoLockCheck();
            }

            CheckHostChange();
        }

        mWasHost = iAmHostNow;
    }

    /// <summary>
    /// Copies last frame's members into mOldLobbyUsers and rereads the list, skipping nil ids. A
    /// shrinking list raises a leave event for each missing id, and a growing one a join event for
    /// each new id.
    /// </summary>
    void RefreshLobbyPlayers()
    {
        mOldLobbyUsers.Clear();
        mOldLobbyUsers.AddRange(mLobbyUsers);

        mLobbyUsers.Clear();
        int nbrPlayers = SteamMatchmaking.GetNumLobbyMembers(mCurrentLobbyID);
        for (int index = 0; index < nbrPlayers; ++index)
        {
            CSteamID player = SteamMatchmaking.GetLobbyMemberByIndex(mCurrentLobbyID, index);

            if (!player.Equals(CSteamID.Nil))
            {
                mLobbyUsers.Add(player);
            }
        }


        if (mLobbyUsers.Count < mOldLobbyUsers.Count)
        {
            List<CSteamID> diff = FindDifferentPlayers();

            for (int i = 0; i < diff.Count; ++i)
            {
                UserLeftLobby(diff[i]);
            }
        }
        else if (mLobbyUsers.Count > mOldLobbyUsers.Count)
        {
            List<CSteamID> diff = FindDifferentPlayers();

            for (int i = 0; i < diff.Count; ++i)
            {
                UserJoinedLobby(diff[i]);
            }
        }
    }

    void UserLeftLobby(CSteamID aDisconnected)
    {
        Debug.Log("Player left the lobby " + aDisconnected.ToString());

        if (OnUserLeftLobby != null)
        {
            OnUserLeftLobby(aDisconnected);
        }
    }

    void UserJoinedLobby(CSteamID aConnected)
    {
        Debug.Log("Player joined the lobby " + aConnected.ToString());

        // A player who joins after the LevelSelection phase is kicked by the owner through a
        // KICK_PLAYER message, which that client handles in OnPlayerKicked.
        if(IsLobbyOwner && GetLobbyState() != ELobbyState.LevelSelection)
        {
            SendLobbyData(EChatMessageType.KICK_PLAYER, new SteamKickMessage(aConnected.m_SteamID));
        }

        if(OnUserJoinedLobby != null)
        {
            OnUserJoinedLobby(aConnected);
        }
    }

    /// <summary>
    /// Returns ids from the longer list that the shorter list lacks. E.g. old {A, B, C} and new {A,
    /// C} give {B}. Called only when the counts differ.
    /// </summary>
    List<CSteamID> FindDifferentPlayers()
    {
        List<CSteamID> res = new List<CSteamID>();

        List<CSteamID> longest = mOldLobbyUsers.Count > mLobbyUsers.Count ? mOldLobbyUsers : mLobbyUsers;
        List<CSteamID> shortest = mOldLobbyUsers.Count < mLobbyUsers.Count ? mOldLobbyUsers : mLobbyUsers;

        bool contains = false;
        for(int i = 0; i < longest.Count; ++i)
        {
            contains = false;

            for(int j = 0; j < shortest.Count; ++j)
            {
                if(longest[i].Equals(shortest[j]))
                {
                    contains = true;
                    break;
                }
            }

            if (!contains)
            {
                res.Add(longest[i]);
            }
        }

        return res;
    }

    /// <summary>
    /// mWasHost still holds last frame's value here, so this fires on the first owner frame, both
    /// after creating a lobby and after ownership passes to this client, and republishes Hostname
    /// with the local persona name.
    /// </summary>
    void CheckHostChange()
    {
        bool iAmHostNow = IsLobbyOwner;

        if (!mWasHost)
        {
            UnityEngine.Debug.Log("CHANGING LOBBY HOST NAME!");
            StartCoroutine(ForceSetLobbyData("Hostname", SteamFriends.GetPersonaName()));
        }
    }

    /// <summary>
    /// Writes the value three times, 0.1 seconds apart; each write still goes through
    /// SetLobbyData's owner check.
    /// </summary>
    IEnumerator ForceSetLobbyData(string aKey, string aData)
    {
        for (int i = 0; i < 3; ++ i)
        {
            SetLobbyData(aKey, aData);
            yield return new WaitForSeconds(0.1f);
        }
    }

    bool    mLockedTest;

    /// <summary>
    /// Recounts players when the member count changed or a recount is pending. While some member
    /// has no nbrPlayers, GetNumberPlayers sets the pending flag and nothing is published. Once all
    /// members report, the summed count is written to the lobby's nbrPlayers for searchers to read.
    /// </summary>
    void DoLockCheck()
    {
        int lobbyMemberCount = SteamMatchmaking.GetNumLobbyMembers(mCurrentLobbyID);

        if (mLastNumMembers != lobbyMemberCount || mForceRecheckNbr)
        {
            int nbrActiveMembers = GetNumberPlayers();

            mLockedTest = nbrActiveMembers < 8;

            if (!mForceRecheckNbr)
            {
                Debug.Log("Changing Number of players to " + nbrActiveMembers.ToString());
                StartCoroutine(ForceSetLobbyData("nbrPlayers", nbrActiveMembers.ToString()));
            }
        }

        mLastNumMembers = lobbyMemberCount;
    }

    /// <summary>
    /// Sums each member's published local player count, e.g. members reporting 2, 1 and 3 give 6.
    /// If any member has not set nbrPlayers yet, it flags a recount and returns 10, above the limit
    /// of 8.
    /// </summary>
    int GetNumberPlayers()
    {
        int totalNbrPlayers = 0;
        int lobbyMemberCount = SteamMatchmaking.GetNumLobbyMembers(mCurrentLobbyID);
        for (int i = 0; i < lobbyMemberCount; ++i)
        {
            CSteamID lobbyMember = SteamMatchmaking.GetLobbyMemberByIndex(mCurrentLobbyID, i);
            string nbrPlayers = SteamMatchmaking.GetLobbyMemberData(mCurrentLobbyID, lobbyMember, "nbrPlayers");

            if(string.IsNullOrEmpty(nbrPlayers))
            {
                mForceRecheckNbr = true;
                return 10;
            }
            totalNbrPlayers += int.Parse(nbrPlayers);

            mForceRecheckNbr = false;
        }

        return totalNbrPlayers;
    }
}

/// <summary>
/// Names of the lobby and member data keys; the strings match the literals SteamLobbyManager reads
/// and writes.
/// </summary>
public class ELobbyDataFields
{
    public const string LOBBY_STATE = "LobbyState";
    public const string NBR_PLAYERS = "nbrPlayers";
    public const string OWNER_IP = "ownerIP";
    public const string GAME_MODE = "gameMode";
    public const string MAP_NAME = "mapName";
    public const string BOT_DIFFICULTY = "botDiff";
    public const string PLAYER = "player_";
    public const string TEAM = "team__";
    public const string LOBBY_HOST_GAME_ID = "LobbyHostGameId";
    public const string HOST_NAME = "Hostname";
}
