// Stand-in for the Steamworks platform service (Steamworks.NET): ids, callback structs and enums the game uses.
namespace Steamworks
{
	public struct CSteamID : System.IEquatable<CSteamID>
	{
		public static readonly CSteamID Nil = new CSteamID();
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public bool Equals(CSteamID o) { return m_SteamID == o.m_SteamID; }
		public override bool Equals(object o) { return o is CSteamID && Equals((CSteamID)o); }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public override string ToString() { return m_SteamID.ToString(); }
		public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
		public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
	}

	public struct AppId_t { public uint m_AppId; public AppId_t(uint v) { m_AppId = v; } }
	public struct SteamAPICall_t { public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(); public ulong m_SteamAPICall; public SteamAPICall_t(ulong v) { m_SteamAPICall = v; } }
	public struct SteamLeaderboard_t { public ulong m_SteamLeaderboard; public SteamLeaderboard_t(ulong v) { m_SteamLeaderboard = v; } }
	public struct SteamLeaderboardEntries_t { public ulong m_SteamLeaderboardEntries; public SteamLeaderboardEntries_t(ulong v) { m_SteamLeaderboardEntries = v; } }
	public struct ScreenshotHandle { public uint m_ScreenshotHandle; public ScreenshotHandle(uint v) { m_ScreenshotHandle = v; } }

	public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
	public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; public uint m_EChatRoomEnterResponse; }
	public struct LobbyMatchList_t { public uint m_nLobbiesMatching; }
	public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDMember; public byte m_bSuccess; }
	public struct LobbyChatUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDUserChanged; public uint m_rgfChatMemberStateChange; }
	public struct LobbyChatMsg_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDUser; public byte m_eChatEntryType; public uint m_iChatID; }
	public struct P2PSessionRequest_t { public CSteamID m_steamIDRemote; }
	public struct P2PSessionConnectFail_t { }
	public struct UserStatsReceived_t { public EResult m_eResult; public CSteamID m_steamIDUser; }
	public struct LeaderboardFindResult_t { public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bLeaderboardFound; }
	public struct LeaderboardScoreUploaded_t { public byte m_bSuccess; public SteamLeaderboard_t m_hSteamLeaderboard; public byte m_bScoreChanged; public int m_nGlobalRankNew; }
	public struct LeaderboardScoresDownloaded_t { public SteamLeaderboard_t m_hSteamLeaderboard; public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries; public int m_cEntryCount; }
	public struct LeaderboardEntry_t { public CSteamID m_steamIDUser; public int m_nGlobalRank; public int m_nScore; public int m_cDetails; }
	public struct ScreenshotRequested_t { }
	public struct SteamControllerState_t { public short sLeftPadX, sLeftPadY, sRightPadX; }

	/// <summary>
	/// Only k_EResultOK is defined here; the real EResult lists many failure codes as well.
	/// </summary>
	public enum EResult { k_EResultOK = 1 }
	/// <summary>
	/// Only the private and public types are defined here; the real enum also has friends-only (1)
	/// and invisible (3).
	/// </summary>
	public enum ELobbyType { k_ELobbyTypePrivate = 0, k_ELobbyTypePublic = 2 }
	public enum ELobbyComparison { k_ELobbyComparisonEqualToOrLessThan = -2, k_ELobbyComparisonLessThan = -1, k_ELobbyComparisonEqual = 0, k_ELobbyComparisonGreaterThan = 1, k_ELobbyComparisonEqualToOrGreaterThan = 2, k_ELobbyComparisonNotEqual = 3 }
	public enum EChatEntryType { k_EChatEntryTypeInvalid = 0, k_EChatEntryTypeChatMsg = 1 }
	public enum EChatRoomEnterResponse { k_EChatRoomEnterResponseSuccess = 1, k_EChatRoomEnterResponseDoesntExist = 2, k_EChatRoomEnterResponseFull = 4 }
	/// <summary>
	/// Only Entered and Left are defined here. The real flags also include Disconnected, Kicked and
	/// Banned, so this stub always reports a departure as Left.
	/// </summary>
	public enum EChatMemberStateChange { k_EChatMemberStateChangeEntered = 1, k_EChatMemberStateChangeLeft = 2 }
	public enum ELeaderboardDataRequest { k_ELeaderboardDataRequestGlobal = 0, k_ELeaderboardDataRequestGlobalAroundUser = 1 }
	public enum ELeaderboardSortMethod { k_ELeaderboardSortMethodAscending = 1, k_ELeaderboardSortMethodDescending = 2 }
	public enum ELeaderboardDisplayType { k_ELeaderboardDisplayTypeNumeric = 1 }
	public enum ELeaderboardUploadScoreMethod { k_ELeaderboardUploadScoreMethodKeepBest = 1, k_ELeaderboardUploadScoreMethodForceUpdate = 2 }
	public enum ESteamControllerPad { k_ESteamControllerPad_Left = 0, k_ESteamControllerPad_Right = 1 }
}
