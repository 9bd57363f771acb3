// Stand-in for the Steamworks platform service (Steamworks.NET): lobbies, lobby and member data, lobby chat and
// lobby lists with filters, all held in this process; callbacks fire on the next SteamAPI.RunCallbacks.
// Host API (Host_*) lets the start and tests add other users and lobbies.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamMatchmaking
	{
		sealed class Lobby
		{
			public CSteamID Id, Owner;
			public ELobbyType Type;
			public int Limit;
			public readonly List<CSteamID> Members = new List<CSteamID>();
			public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
			public readonly Dictionary<ulong, Dictionary<string, string>> MemberData = new Dictionary<ulong, Dictionary<string, string>>();
			public readonly List<KeyValuePair<CSteamID, byte[]>> Chat = new List<KeyValuePair<CSteamID, byte[]>>();
			public bool Has(CSteamID user) { return Members.Contains(user); }
		}

		struct Filter { public string Key, Value; public ELobbyComparison Cmp; }

		// Lobby ids are chat-type ids in the public universe.
		const ulong LOBBY_ID_BASE = 0x0186000000000000UL;
		static readonly Dictionary<ulong, Lobby> sLobbies = new Dictionary<ulong, Lobby>();
		static readonly List<Filter> sFilters = new List<Filter>();
		static List<CSteamID> sLastList = new List<CSteamID>();
		static ulong sLastLobby;

		static SteamMatchmaking()
		{
			UnityEngine.Engine.Resetting += () => { sLobbies.Clear(); sFilters.Clear(); sLastList = new List<CSteamID>(); sLastLobby = 0; };
		}

		static CSteamID Me { get { return SteamUser.GetSteamID(); } }
		static Lobby Find(CSteamID id) { Lobby l; sLobbies.TryGetValue(id.m_SteamID, out l); return l; }
		static Lobby Mine(CSteamID id) { Lobby l = Find(id); return l != null && l.Has(Me) ? l : null; }
		static string Get(Dictionary<string, string> d, string key) { string v; return key != null && d.TryGetValue(key, out v) ? v : ""; }

		static void DataChanged(Lobby l, CSteamID member)
		{
			if (l.Has(Me)) SteamAPI.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = l.Id.m_SteamID, m_ulSteamIDMember = member.m_SteamID, m_bSuccess = 1 });
		}

		static void MemberChanged(Lobby l, CSteamID user, EChatMemberStateChange change)
		{
			if (user != Me && l.Has(Me))
				SteamAPI.Post(new LobbyChatUpdate_t { m_ulSteamIDLobby = l.Id.m_SteamID, m_ulSteamIDUserChanged = user.m_SteamID, m_rgfChatMemberStateChange = (uint)change });
		}

		static bool Add(Lobby l, CSteamID user)
		{
			if (l.Has(user)) return true;
			if (l.Limit > 0 && l.Members.Count >= l.Limit) return false;
			l.Members.Add(user);
			MemberChanged(l, user, EChatMemberStateChange.k_EChatMemberStateChangeEntered);
			return true;
		}

		static void Remove(Lobby l, CSteamID user)
		{
			if (!l.Has(user)) return;
			MemberChanged(l, user, EChatMemberStateChange.k_EChatMemberStateChangeLeft);
			l.Members.Remove(user);
			l.MemberData.Remove(user.m_SteamID);
			if (l.Owner == user) l.Owner = l.Members.Count > 0 ? l.Members[0] : CSteamID.Nil;
			if (l.Members.Count == 0) sLobbies.Remove(l.Id.m_SteamID);
		}

		/// <summary>
		/// The lobby exists at once here and the result comes only as a LobbyCreated_t call result.
		/// The real CreateLobby also posts a LobbyEnter_t callback for the creator, which this stub
		/// never sends.
		/// </summary>
		public static SteamAPICall_t CreateLobby(ELobbyType type, int maxMembers)
		{
			CSteamID id = Host_CreateLobby(Me, type, maxMembers);
			return SteamAPI.Call(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id.m_SteamID });
		}

		/// <summary>
		/// Membership changes immediately here, and LobbyEnter_t is delivered only as a call
		/// result. The real JoinLobby also posts it as a callback, so a
		/// Callback&lt;LobbyEnter_t&gt; gets nothing from this stub.
		/// </summary>
		public static SteamAPICall_t JoinLobby(CSteamID lobby)
		{
			Lobby l = Find(lobby);
			EChatRoomEnterResponse r = l == null ? EChatRoomEnterResponse.k_EChatRoomEnterResponseDoesntExist
				: Add(l, Me) ? EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess : EChatRoomEnterResponse.k_EChatRoomEnterResponseFull;
			return SteamAPI.Call(new LobbyEnter_t { m_ulSteamIDLobby = lobby.m_SteamID, m_EChatRoomEnterResponse = (uint)r });
		}

		public static void LeaveLobby(CSteamID lobby)
		{
			Lobby l = Find(lobby);
			if (l != null) Remove(l, Me);
		}

		public static void AddRequestLobbyListStringFilter(string key, string value, ELobbyComparison comparison)
		{
			sFilters.Add(new Filter { Key = key, Value = value ?? "", Cmp = comparison });
		}

		static bool Matches(Lobby l)
		{
			foreach (Filter f in sFilters)
			{
				int c = string.CompareOrdinal(Get(l.Data, f.Key), f.Value);
				bool ok;
				switch (f.Cmp)
				{
					case ELobbyComparison.k_ELobbyComparisonEqualToOrLessThan: ok = c <= 0; break;
					case ELobbyComparison.k_ELobbyComparisonLessThan: ok = c < 0; break;
					case ELobbyComparison.k_ELobbyComparisonGreaterThan: ok = c > 0; break;
					case ELobbyComparison.k_ELobbyComparisonEqualToOrGreaterThan: ok = c >= 0; break;
					case ELobbyComparison.k_ELobbyComparisonNotEqual: ok = c != 0; break;
					default: ok = c == 0; break;
				}
				if (!ok) return false;
			}
			return true;
		}

		// Public lobbies matching the filters added since the last request; the filters are then cleared.
		public static SteamAPICall_t RequestLobbyList()
		{
			List<CSteamID> found = new List<CSteamID>();
			foreach (Lobby l in sLobbies.Values)
				if (l.Type == ELobbyType.k_ELobbyTypePublic && Matches(l)) found.Add(l.Id);
			sFilters.Clear();
			return SteamAPI.Call(new LobbyMatchList_t { m_nLobbiesMatching = (uint)found.Count }, () => sLastList = found);
		}

		public static CSteamID GetLobbyByIndex(int index) { return index >= 0 && index < sLastList.Count ? sLastList[index] : CSteamID.Nil; }

		public static bool RequestLobbyData(CSteamID lobby)
		{
			SteamAPI.Post(new LobbyDataUpdate_t { m_ulSteamIDLobby = lobby.m_SteamID, m_ulSteamIDMember = lobby.m_SteamID, m_bSuccess = (byte)(Find(lobby) != null ? 1 : 0) });
			return lobby != CSteamID.Nil;
		}

		/// <summary>
		/// Any lobby held here answers, even one the user has neither joined nor listed. The real
		/// call returns data only for lobbies the user is in or has fetched through a list or
		/// RequestLobbyData.
		/// </summary>
		public static string GetLobbyData(CSteamID lobby, string key) { Lobby l = Find(lobby); return l == null ? "" : Get(l.Data, key); }

		// Only the owner may change lobby data.
		public static bool SetLobbyData(CSteamID lobby, string key, string value)
		{
			Lobby l = Mine(lobby);
			return l != null && l.Owner == Me && Host_SetLobbyData(lobby, key, value);
		}

		public static string GetLobbyMemberData(CSteamID lobby, CSteamID user, string key)
		{
			Lobby l = Find(lobby);
			Dictionary<string, string> d;
			return l != null && l.MemberData.TryGetValue(user.m_SteamID, out d) ? Get(d, key) : "";
		}

		public static void SetLobbyMemberData(CSteamID lobby, string key, string value) { Host_SetLobbyMemberData(lobby, Me, key, value); }

		public static int GetNumLobbyMembers(CSteamID lobby) { Lobby l = Mine(lobby); return l == null ? 0 : l.Members.Count; }

		public static CSteamID GetLobbyMemberByIndex(CSteamID lobby, int index)
		{
			Lobby l = Mine(lobby);
			return l != null && index >= 0 && index < l.Members.Count ? l.Members[index] : CSteamID.Nil;
		}

		public static CSteamID GetLobbyOwner(CSteamID lobby) { Lobby l = Find(lobby); return l == null ? CSteamID.Nil : l.Owner; }

		public static bool SetLobbyMemberLimit(CSteamID lobby, int maxMembers)
		{
			Lobby l = Mine(lobby);
			if (l == null || l.Owner != Me || maxMembers < 0) return false;
			l.Limit = maxMembers;
			return true;
		}

		public static bool SendLobbyChatMsg(CSteamID lobby, byte[] msgBody, int cubMsgBody)
		{
			return Mine(lobby) != null && Host_SendLobbyChatMsg(lobby, Me, msgBody, cubMsgBody);
		}

		public static int GetLobbyChatEntry(CSteamID lobby, int chatID, out CSteamID user, byte[] data, int cubData, out EChatEntryType chatEntryType)
		{
			Lobby l = Find(lobby);
			user = CSteamID.Nil;
			chatEntryType = EChatEntryType.k_EChatEntryTypeInvalid;
			if (l == null || chatID < 0 || chatID >= l.Chat.Count) return 0;
			user = l.Chat[chatID].Key;
			chatEntryType = EChatEntryType.k_EChatEntryTypeChatMsg;
			byte[] body = l.Chat[chatID].Value;
			int n = Math.Min(body.Length, Math.Min(cubData, data == null ? 0 : data.Length));
			if (n > 0) Array.Copy(body, data, n);
			return n;
		}

		// Host API: lobbies owned by other (simulated) users, their joining and leaving, data and chat.
		public static CSteamID Host_CreateLobby(CSteamID owner, ELobbyType type, int maxMembers)
		{
			Lobby l = new Lobby { Id = new CSteamID(LOBBY_ID_BASE + ++sLastLobby), Owner = owner, Type = type, Limit = maxMembers };
			l.Members.Add(owner);
			sLobbies[l.Id.m_SteamID] = l;
			return l.Id;
		}

		public static bool Host_AddMember(CSteamID lobby, CSteamID user, string personaName = null)
		{
			Lobby l = Find(lobby);
			if (personaName != null) SteamFriends.Host_SetPersonaName(user, personaName);
			return l != null && Add(l, user);
		}

		public static bool Host_SetLobbyData(CSteamID lobby, string key, string value)
		{
			Lobby l = Find(lobby);
			if (l == null || key == null) return false;
			l.Data[key] = value ?? "";
			DataChanged(l, lobby);
			return true;
		}

		public static void Host_SetLobbyMemberData(CSteamID lobby, CSteamID user, string key, string value)
		{
			Lobby l = Find(lobby);
			if (l == null || key == null || !l.Has(user)) return;
			Dictionary<string, string> d;
			if (!l.MemberData.TryGetValue(user.m_SteamID, out d)) l.MemberData[user.m_SteamID] = d = new Dictionary<string, string>();
			d[key] = value ?? "";
			DataChanged(l, user);
		}

		public static bool Host_SendLobbyChatMsg(CSteamID lobby, CSteamID sender, byte[] msgBody, int cubMsgBody)
		{
			Lobby l = Find(lobby);
			if (l == null || !l.Has(sender) || msgBody == null || cubMsgBody <= 0 || cubMsgBody > msgBody.Length) return false;
			byte[] body = new byte[cubMsgBody];
			Array.Copy(msgBody, body, cubMsgBody);
			l.Chat.Add(new KeyValuePair<CSteamID, byte[]>(sender, body));
			if (l.Has(Me))
				SteamAPI.Post(new LobbyChatMsg_t { m_ulSteamIDLobby = lobby.m_SteamID, m_ulSteamIDUser = sender.m_SteamID, m_eChatEntryType = (byte)EChatEntryType.k_EChatEntryTypeChatMsg, m_iChatID = (uint)(l.Chat.Count - 1) });
			return true;
		}
	}
}
