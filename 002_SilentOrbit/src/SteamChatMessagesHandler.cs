/*
 * Receives lobby chat entries through a Steamworks callback and turns them into typed events. Each
 * entry's bytes are read as a packet that starts with an int message type. For most types, an int
 * length follows, then that many bytes of a protobuf payload, which the matching handler
 * deserializes and raises on its event. Some handlers act only for the lobby owner and one acts
 * only for clients. Some also update the lobby menu or DataManager before raising. Entries from
 * any lobby other than mManager's current one are ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using UdpKit;
using Steamworks;

public class SteamChatMessagesHandler
{
    private const string DOUBLE_DOUBLE_POINTS = "::";
    private const string CLOSING_CROCHET = "}";

    /// <summary>
    /// Holding the Callback in a field keeps the registration alive for as long as this handler
    /// exists.
    /// </summary>
    private Callback<LobbyChatMsg_t> mLobbyChatMessageCallback;

    /// <summary>
    /// Supplies the current lobby id used to filter entries, and whether the local user owns the
    /// lobby.
    /// </summary>
    private SteamLobbyManager mManager;

    public SteamChatMessagesHandler(SteamLobbyManager aManager)
    {
        mManager = aManager;
        // Registration happens on construction, so a handler starts receiving entries as soon as
        // it is built.
        mLobbyChatMessageCallback = Callback<LobbyChatMsg_t>.Create(OnChatReceived);
    }

    public event System.Action<SteamChatMessage> OnNewChatMessageReceived;
    public event System.Action<SteamLevelInformation> OnHostSelectedLevel;
    public event System.Action<SteamUserCharacterInfo> OnCharacterValidationRequest;
    public event System.Action<SteamUserCharacterInfo> OnCharacterValidationResponse;
    public event System.Action OnCharacterCancelNotification;
    public event System.Action<SteamClientJoinGameNotification> OnClientJoinGameNotification;
    public event System.Action<SteamUserCharacterInfo> OnTeamChangeRequest;
    public event System.Action<SteamUserCharacterInfo> OnTeamChangeResponse;
    public event System.Action<SteamLevelInformation> OnLevelInformationChanged;
    public event System.Action<List<SteamUserCharacterInfo>> OnStartWithTeams;
    public event System.Action OnGameStartNotification;
    public event System.Action OnRequestLevelInfos;
    public event System.Action OnStatScreenFinished;
    public event System.Action<SteamKickMessage> OnPlayerKicked;
    
    protected void OnChatReceived(LobbyChatMsg_t aMessage)
    {
        // The callback can report entries for any lobby, so entries from lobbies other than the
        // current one are dropped before anything is read.
        if (aMessage.m_ulSteamIDLobby != mManager.CurrentLobbyId.m_SteamID)
        {
            return;
        }

        // A fresh buffer is used for each entry. Its length caps how many bytes of the entry are
        // copied in.
        byte[] chatDataBuffer = new byte[4096];
        CSteamID senderId;
        EChatEntryType chatType;
        var chatData = SteamMatchmaking.GetLobbyChatEntry(new CSteamID(aMessage.m_ulSteamIDLobby), 
                                                        (int)aMessage.m_iChatID, 
                                                        out senderId, 
                                                        chatDataBuffer, 
                                                        chatDataBuffer.Length,
                                                        out chatType);

        // Only regular chat entries carry the typed packets below, so other entry types are
        // ignored.
        if (chatType == EChatEntryType.k_EChatEntryTypeChatMsg)
        {
            // The packet wraps the whole buffer and reads from its start, so the first int read is
            // the message type.
            UdpPacket dataPacket = new UdpPacket();
            dataPacket.Data = chatDataBuffer;

            // A value that matches no case falls through the switch and the entry is dropped.
            EChatMessageType type = (EChatMessageType)dataPacket.ReadInt();
            switch(type)
            {
                case EChatMessageType.CHAT:                 HandleChatMessage(dataPacket); 
                                                            break;

                case EChatMessageType.HOST_SELECTED_LEVEL:  HandleLevelSelect(dataPacket);
                                                            break;

                case EChatMessageType.CHARACTER_SELECT_VALIDATION_REQUEST:  HandleCharacterValidationRequest(dataPacket);
                                                                            break;

                case EChatMessageType.CHARACTER_SELECT_VALIDATION_RESPONSE: HandleCharacterValidationResponse(dataPacket);
                                                                            break;

                case EChatMessageType.CHARACTER_CANCEL_NOTIFICATION:    HandleCharacterCancelNotification(dataPacket);
                                                                        break;

                // This type carries no payload, so nothing more is read from the packet.
                case EChatMessageType.NEXT_ACTION_MENU: HandleStartGameNotification();
                                                        break;

                case EChatMessageType.START_WITH_TEAMS: HandleStartWithTeams(dataPacket);
                                                        break;
                case EChatMessageType.CLIENTS_JOIN_GAME_NOTIFICATION:   HandleClientJoinNotification(dataPacket);
                                                                        break;

                case EChatMessageType.TEAM_CHANGE_REQUEST:  HandleTeamChangeRequest(dataPacket);
                                                            break;

                case EChatMessageType.TEAM_CHANGE_RESPONSE: HandleTeamChangeResponse(dataPacket);
                                                            break;

                case EChatMessageType.LEVEL_INFO_CHANGED:   HandleLevelInformationChanged(dataPacket);
                                                            break;

                case EChatMessageType.REQUEST_LEVEL_INFOS:  HandleRequestLevelInfos();
                                                            break;

                case EChatMessageType.EXIT_STAT_SCREEN: HandleExitStatScreen();
                                                        break;

                case EChatMessageType.KICK_PLAYER:      HandleKickPlayer(dataPacket);
                                                        break;
            }
        }
    }

    private void HandleReceiveLobbyState(UdpPacket packet)
    {

    }

    private void HandleKickPlayer(UdpPacket packet)
    {
        // Example: a kick entry holds the type int, then a size such as 12, then 12 bytes of a
        // serialized SteamKickMessage.
        int size = packet.ReadInt();
        SteamKickMessage message = ProtobufUtils.DeserializeFromBytes<SteamKickMessage>(packet.ReadByteArray(size));

        OnPlayerKicked.Raise(message);
    }

    protected void HandleStartWithTeams(UdpPacket aData)
    {
        int mapDataSize = aData.ReadInt();
        // The payload is a whole serialized list, one entry per player with team assignments,
        // raised as a single event.
        List<SteamUserCharacterInfo> content = ProtobufUtils.DeserializeFromBytes<List<SteamUserCharacterInfo>>(aData.ReadByteArray(mapDataSize));

        OnStartWithTeams.Raise(content);
    }

    protected void HandleExitStatScreen()
    {
        OnStatScreenFinished.Raise();
    }

    protected void HandleRequestLevelInfos()
    {
        // Only the lobby owner answers a request for level information; on clients this message is
        // ignored without reading the payload.
        if (mManager.IsLobbyOwner)
        {
            OnRequestLevelInfos.Raise();
        }
    }

    protected void HandleLevelInformationChanged(UdpPacket aData)
    {
        //Only notify new level infos to clients
        if (!mManager.IsLobbyOwner)
        {
            int mapDataSize = aData.ReadInt();
            SteamLevelInformation changedLevelInformation = ProtobufUtils.DeserializeFromBytes<SteamLevelInformation>(aData.ReadByteArray(mapDataSize));

            OnLevelInformationChanged.Raise(changedLevelInformation);
        }
    }

    /// <summary>
    /// Team change requests are decided by the owner, so clients skip them unread; the owner's
    /// answer comes back as TEAM_CHANGE_RESPONSE.
    /// </summary>
    protected void HandleTeamChangeRequest(UdpPacket aData)
    {
        if (mManager.IsLobbyOwner)
        {
            int mapDataSize = aData.ReadInt();
            SteamUserCharacterInfo changeRequest = ProtobufUtils.DeserializeFromBytes<SteamUserCharacterInfo>(aData.ReadByteArray(mapDataSize));

            OnTeamChangeRequest.Raise(changeRequest);
        }
    }

    protected void HandleTeamChangeResponse(UdpPacket aData)
    {
        int mapDataSize = aData.ReadInt();
        SteamUserCharacterInfo response = ProtobufUtils.DeserializeFromBytes<SteamUserCharacterInfo>(aData.ReadByteArray(mapDataSize));

        OnTeamChangeResponse.Raise(response);
    }

    protected void HandleLevelSelect(UdpPacket aData)
    {
        // Apart from the lobby-owner and client-only message types, handlers read the payload
        // regardless of role.
        int mapDataSize = aData.ReadInt();
        SteamLevelInformation aLevelInfos = ProtobufUtils.DeserializeFromBytes<SteamLevelInformation>(aData.ReadByteArray(mapDataSize));

        // Moves the lobby to character selection and stores the host's difficulty and map in
        // DataManager before raising, so listeners already see the new values.
        SteamLobbyManager.Instance.CurrentMenu = EConsoleMenus.CharacterSelect;

        DataManager.Instance.AIDifficulty = (EAiDifficulty)aLevelInfos.difficulty;
        // The map is looked up by the level name carried in the payload.
        DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(aLevelInfos.level);

        OnHostSelectedLevel.Raise(aLevelInfos);
    }

    protected void HandleStartGameNotification()
    {
        // Reads DataManager's current map, which HandleLevelSelect sets from the host's choice.
        // Team games move to team selection; otherwise the current menu is left unchanged.
        if (DataManager.Instance.CurrentMap.teamGame)
        {
            SteamLobbyManager.Instance.CurrentMenu = EConsoleMenus.TeamSelection;
        }

        OnGameStartNotification.Raise();
    }

    protected void HandleClientJoinNotification(UdpPacket aData)
    {
        int mapDataSize = aData.ReadInt();
        SteamClientJoinGameNotification notification = ProtobufUtils.DeserializeFromBytes<SteamClientJoinGameNotification>(aData.ReadByteArray(mapDataSize));

        OnClientJoinGameNotification.Raise(notification);
    }

    protected void HandleChatMessage(UdpPacket aData)
    {
        int aMapDataSize = aData.ReadInt();
        SteamChatMessage lMsg = ProtobufUtils.DeserializeFromBytes<SteamChatMessage>(aData.ReadByteArray(aMapDataSize));

        OnNewChatMessageReceived.Raise(lMsg);
    }

    protected void HandleCharacterValidationRequest(UdpPacket aData)
    {
        // Character choices are validated by the owner only; clients receive the verdict through
        // CHARACTER_SELECT_VALIDATION_RESPONSE.
        if (mManager.IsLobbyOwner)
        {
            int mapDataSize = aData.ReadInt();
            SteamUserCharacterInfo info = ProtobufUtils.DeserializeFromBytes<SteamUserCharacterInfo>(aData.ReadByteArray(mapDataSize));

            OnCharacterValidationRequest.Raise(info);
        }
    }

    protected void HandleCharacterValidationResponse(UdpPacket aData)
    {
        int mapDataSize = aData.ReadInt();
        SteamUserCharacterInfo info = ProtobufUtils.DeserializeFromBytes<SteamUserCharacterInfo>(aData.ReadByteArray(mapDataSize));

        OnCharacterValidationResponse.Raise(info);
    }

    protected void HandleCharacterCancelNotification(UdpPacket aData)
    {
        // The cancel message has no payload; receivers return to level selection before listeners
        // are told.
        SteamLobbyManager.Instance.CurrentMenu = EConsoleMenus.LevelSelect; //Update current menu
        OnCharacterCancelNotification.Raise();
    }
}
