/*
 * Drives the Steam lobby menus against a scripted Steam: Host_* calls on SteamMatchmaking create
 * lobbies, members and data, and OnlineScene.Say posts lobby chat messages as another user. Answer
 * reads the menus' replies back from the lobby chat. Every test starts with OnlineScene.Boot, and
 * most go through OpenBrowser to reach the lobby list. From there they act as client or host and
 * check the current menu, the lobby data and the Bolt state. Chat payloads are protobuf bytes made
 * by Proto.
 */
using System.Linq;
using Bolt;
using Steamworks;
using UnityEngine;
using Xunit;

// Job G16: the Steam lobby menus — browse, create or join a lobby, chat, character select validated by the host,
// team select, the host starting the match over Bolt, and kicks.
public class G16_OnlineLobbyTests
{
	static CSteamID Me { get { return SteamUser.GetSteamID(); } }
	static SteamLobbyManager Lobbies { get { return SteamLobbyManager.Instance; } }

	/// <summary>
	/// Creates a public lobby with 8 slots and sets the keys the browser reads: build id, player
	/// count, state (as an int string) and host name. A row shows as host name plus players/8, for
	/// example "Rival1 1/8".
	/// </summary>
	static CSteamID Lobby(CSteamID owner, string build, int players, ELobbyState state = ELobbyState.LevelSelection)
	{
		var l = SteamMatchmaking.Host_CreateLobby(owner, ELobbyType.k_ELobbyTypePublic, 8);
		SteamMatchmaking.Host_SetLobbyData(l, "LobbyHostGameId", build);
		SteamMatchmaking.Host_SetLobbyData(l, "nbrPlayers", players.ToString());
		SteamMatchmaking.Host_SetLobbyData(l, "LobbyState", ((int)state).ToString());
		SteamMatchmaking.Host_SetLobbyData(l, "Hostname", SteamFriends.GetFriendPersonaName(owner));
		return l;
	}

	// The online sign-in menu as the main menu's online item opens it (behind the transition); the first player
	// confirms and the browser opens.
	static void OpenBrowser()
	{
		// The transition is shown and left 1 s to cover the screen before the sign-in menu opens
		// behind it.
		Transition.Instance.Show();
		Engine.Run(1f);
		PlayerJoinMultiMenu.Instance.Show();
		Engine.Run(1f);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
	}

	/// <summary>
	/// Includes inactive rows, sorted by orderIndex. Each row joins its first two text meshes, so
	/// an empty row reads "".
	/// </summary>
	static string[] Rows()
	{
		return LobbySelectionMenu.Instance.GetComponentsInChildren<LobbyEntryItem>(true).OrderBy(r => r.orderIndex)
			.Select(r => string.Join(" ", r.GetComponentsInChildren<tk2dTextMesh>(true).Take(2).Select(t => t.text)).Trim()).ToArray();
	}

	static byte[] Proto<T>(T o) { return ProtobufUtils.SerializeToBytes<T>(o); }

	/// <summary>
	/// Scans chat entries from index 200 down to 0, skipping indices that return 0 bytes. Each
	/// packet holds an int message type, then an int length and that many bytes. The
	/// highest-indexed match is returned, or default(T) if none.
	/// </summary>
	static T Answer<T>(CSteamID lobby, EChatMessageType type)
	{
		var buf = new byte[4096];
		for (int i = 200; i >= 0; i--)
		{
			CSteamID from; EChatEntryType kind;
			if (SteamMatchmaking.GetLobbyChatEntry(lobby, i, out from, buf, buf.Length, out kind) == 0) continue;
			var p = new UdpKit.UdpPacket { Data = buf };
			if (p.ReadInt() != (int)type) continue;
			return ProtobufUtils.DeserializeFromBytes<T>(p.ReadByteArray(p.ReadInt()));
		}
		return default(T);
	}

	/// <summary>
	/// Adds the user as a member and publishes a player count of 1 for them, as a joining client
	/// does.
	/// </summary>
	static void Joins(CSteamID lobby, CSteamID user)
	{
		SteamMatchmaking.Host_AddMember(lobby, user);
		SteamMatchmaking.Host_SetLobbyMemberData(lobby, user, "nbrPlayers", "1");
	}

	[Fact]
	public void G16_ClientJoinsChatsFollowsTheHostToTheGameStartAndIsKicked()
	{
		OnlineScene.Boot();
		var rival = OnlineScene.Rival(1);
		var lobby = Lobby(rival, SteamLobbyManager.CURRENT_BUILD_ID, 1);
		OpenBrowser();
		Assert.Same(LobbySelectionMenu.Instance, BaseTransitioningMenu.CurrentMenu);
		Assert.Equal("Rival1 1/8", Rows()[0]);

		// Return joins the highlighted first row.
		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
		Assert.Equal(lobby, Lobbies.CurrentLobbyId);
		Assert.Same(LobbyLevelSelectMenu.LobbyInstance, BaseTransitioningMenu.CurrentMenu);
		Assert.Equal("1", SteamMatchmaking.GetLobbyMemberData(lobby, Me, "nbrPlayers"));

		OnlineScene.Say(lobby, rival, EChatMessageType.CHAT, Proto(new SteamChatMessage("hello", "Rival1")));
		Engine.TypeText("gg\r");
		Engine.Run(0.5f);
		var chat = LobbyLevelSelectMenu.LobbyInstance.GetComponentInChildren<ChatInputItem>().chatBox.text;
		// Chat lines are shown upper-cased as "NAME : ^0TEXT", both for received messages and for
		// the local player's own.
		Assert.Contains("RIVAL1 : ^0HELLO", chat);
		Assert.Contains("PLAYER : ^0GG", chat);

		// The lobby state is switched to CharacterSelection before the level message, which
		// carries difficulty, mode, map id and scene name.
		SteamMatchmaking.Host_SetLobbyData(lobby, "LobbyState", ((int)ELobbyState.CharacterSelection).ToString());
		OnlineScene.Say(lobby, rival, EChatMessageType.HOST_SELECTED_LEVEL, Proto(new SteamLevelInformation(EAiDifficulty.Hard, EGameModes.Grail, 0, "Test_Grail")));
		Engine.Run(2f);
		Assert.Same(MultiplayerCharacterSelectionMenu.MultiplayerInstance, BaseTransitioningMenu.CurrentMenu);
		Assert.Equal(EAiDifficulty.Hard, DataManager.Instance.AIDifficulty);
		Assert.Equal("Test_Grail", DataManager.Instance.CurrentMap.mapScene);

		// The host starts: the client covers the screen and, told the host's Steam id, starts Bolt to connect to it.
		OnlineScene.Say(lobby, rival, EChatMessageType.NEXT_ACTION_MENU);
		Engine.Run(1.5f);
		OnlineScene.Say(lobby, rival, EChatMessageType.CLIENTS_JOIN_GAME_NOTIFICATION, Proto(new SteamClientJoinGameNotification(rival.m_SteamID)));
		Engine.Run(1f);
		Assert.True(DataManager.Instance.IsOnline);
		Assert.True(BoltNetwork.isClient);
		Assert.IsType<UdpKit.SteamPlatform>(BoltLauncher.Platform);

		// A kick naming this player leaves the lobby, empties its member list and returns to the
		// browser.
		OnlineScene.Say(lobby, rival, EChatMessageType.KICK_PLAYER, Proto(new SteamKickMessage(Me.m_SteamID)));
		Engine.Run(2f);
		Assert.False(Lobbies.IsInLobby);
		Assert.Equal(0, SteamMatchmaking.GetNumLobbyMembers(lobby));
		Assert.Same(LobbySelectionMenu.Instance, BaseTransitioningMenu.CurrentMenu);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G16_BrowserHidesOtherBuildsAndRefusesALobbyThatFilledOrIsInGame()
	{
		OnlineScene.Boot();
		var lobby = Lobby(OnlineScene.Rival(2), SteamLobbyManager.CURRENT_BUILD_ID, 7);
		// Its build id differs from CURRENT_BUILD_ID, so this lobby is not listed. The lobby in
		// CharacterSelection still is, and the third row is empty.
		Lobby(OnlineScene.Rival(3), "0.0.9", 1);
		Lobby(OnlineScene.Rival(4), SteamLobbyManager.CURRENT_BUILD_ID, 2, ELobbyState.CharacterSelection);
		OpenBrowser();
		Assert.Equal(new[] { "Rival2 7/8", "Rival4 2/8", "" }, Rows().Take(3));

		// The lobby fills after it was listed, so the join is refused and the browser stays
		// unlocked.
		SteamMatchmaking.Host_SetLobbyData(lobby, "nbrPlayers", "8");
		MenuScene.Press(KeyCode.Return);
		Engine.Run(3f);
		Assert.False(Lobbies.IsInLobby);
		Assert.False(LobbySelectionMenu.Instance.Locked);
		// The second row, a lobby already in character selection, is refused too.
		MenuScene.Press(KeyCode.DownArrow);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(3f);
		Assert.False(Lobbies.IsInLobby);
		Assert.Same(LobbySelectionMenu.Instance, BaseTransitioningMenu.CurrentMenu);
		Assert.Equal("Rival2 8/8", Rows()[0]);
		// One periodic refresh survives the failed joins: 2 or 3 lists in 25 s, each handed on three times (the list,
		// then the fresh data of the two lobbies already shown).
		Engine.Log.Clear();
		Engine.Run(25f);
		Assert.InRange(Engine.Log.Count(l => l.Contains("NUMBER OF LOBBIES ACTIVE")), 6, 9);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G16_HostRefusesATakenSkinAndKicksWhoJoinsOnceTheGameIsUnderWay()
	{
		OnlineScene.Boot();
		OpenBrowser();
		// N creates a lobby with this player as host.
		MenuScene.Press(KeyCode.N);
		Engine.Run(2f);
		var lobby = Lobbies.CurrentLobbyId;
		var rival = OnlineScene.Rival(1);
		Joins(lobby, rival);
		Engine.Run(1f);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);

		OnlineScene.Say(lobby, rival, EChatMessageType.CHARACTER_SELECT_VALIDATION_REQUEST, Proto(new SteamUserCharacterInfo(rival, 0, 3, 0, false)));
		Engine.Run(0.5f);
		// The second request, for player index 1, repeats the value 3 that index 0 already asked
		// for. The latest answer is for index 1 and refuses it.
		OnlineScene.Say(lobby, rival, EChatMessageType.CHARACTER_SELECT_VALIDATION_REQUEST, Proto(new SteamUserCharacterInfo(rival, 1, 3, 0, false)));
		Engine.Run(0.5f);
		var answer = Answer<SteamUserCharacterInfo>(lobby, EChatMessageType.CHARACTER_SELECT_VALIDATION_RESPONSE);
		Assert.Equal(1, answer.playerIndex);
		Assert.False(answer.success);

		var late = OnlineScene.Rival(5);
		// A member arriving after the lobby moved on is kicked; the latest KICK_PLAYER names its
		// Steam id.
		Joins(lobby, late);
		Engine.Run(0.5f);
		Assert.Equal(late.m_SteamID, Answer<SteamKickMessage>(lobby, EChatMessageType.KICK_PLAYER).steamID);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G16_HostCreatesALobbyValidatesSkinsAndStartsTheMatchOverBolt()
	{
		OnlineScene.Boot();
		OpenBrowser();
		MenuScene.Press(KeyCode.N);
		Engine.Run(2f);
		var lobby = Lobbies.CurrentLobbyId;
		Assert.True(Lobbies.IsLobbyOwner);
		Assert.Same(LobbyLevelSelectMenu.LobbyInstance, BaseTransitioningMenu.CurrentMenu);
		var rival = OnlineScene.Rival(1);
		Joins(lobby, rival);
		Engine.Run(1f);
		// The lobby's player count sums the host's 1 and the member's 1.
		Assert.Equal("2", SteamMatchmaking.GetLobbyData(lobby, "nbrPlayers"));

		// Right arrow moves to the next level, which is Test_CTF here.
		MenuScene.Press(KeyCode.RightArrow);
		Engine.Run(0.5f);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
		Assert.Same(MultiplayerCharacterSelectionMenu.MultiplayerInstance, BaseTransitioningMenu.CurrentMenu);
		Assert.Equal("Test_CTF", DataManager.Instance.CurrentMap.mapScene);
		Assert.Equal(((int)ELobbyState.CharacterSelection).ToString(), SteamMatchmaking.GetLobbyData(lobby, "LobbyState"));

		OnlineScene.Say(lobby, rival, EChatMessageType.CHARACTER_SELECT_VALIDATION_REQUEST, Proto(new SteamUserCharacterInfo(rival, 0, 3, 0, false)));
		Engine.Run(0.5f);
		Assert.True(Answer<SteamUserCharacterInfo>(lobby, EChatMessageType.CHARACTER_SELECT_VALIDATION_RESPONSE).success);

		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
		var team = SteamNewTeamSelectionMenu.SteamInstance;
		Assert.Same(team, BaseTransitioningMenu.CurrentMenu);
		var slots = team.GetComponentsInChildren<SteamNewTeamSelectionSlot>();
		Assert.Equal(8, slots.Select(x => x.SkinId).Distinct().Count());
		// The rival's team is set in its member data and announced; left arrow changes the host's
		// team, giving teams 1 and 2.
		SteamMatchmaking.Host_SetLobbyMemberData(lobby, rival, "team__0", "2");
		OnlineScene.Say(lobby, rival, EChatMessageType.TEAM_CHANGE_REQUEST, Proto(new SteamUserCharacterInfo(rival, 0, 4, 2, false)));
		MenuScene.Press(KeyCode.LeftArrow);
		Engine.Run(1f);
		Assert.Equal(new[] { 1, 2 }, slots.Where(x => x.User != null).Select(x => x.CurrentTeam).OrderBy(t => t));
		MenuScene.Press(KeyCode.Return);
		Engine.Run(3f);
		// Starting the match makes this machine the Bolt server and tells clients the host's Steam
		// id in the hostName field.
		Assert.True(BoltNetwork.isServer);
		Assert.Equal(1, DataManager.Instance.PlayingCharacters[0].teamId);
		Assert.Equal(Me.m_SteamID, Answer<SteamClientJoinGameNotification>(lobby, EChatMessageType.CLIENTS_JOIN_GAME_NOTIFICATION).hostName);

		// A client's ready notification to the server makes the host load MapLoader within 1 s.
		ClientReadyToLoadMapNotification.Create(GlobalTargets.OnlyServer).Send();
		Assert.True(MatchScene.RunUntil(() => Application.loadedLevelName == "MapLoader", 1f));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G16_ClientByHostNameGoesThroughTheZeusAddressOfThisMachine()
	{
		OnlineScene.Boot();
		// Connecting by host name makes Bolt a client, and Zeus points at localhost port 24000.
		KSNetworkUtils.ConnectClient("host");
		Assert.True(BoltNetwork.isClient);
		Assert.Equal(new UdpKit.UdpEndPoint(UdpKit.UdpIPv4Address.Localhost, 24000).ToString(), Zeus.EndPoint.ToString());
	}
}
