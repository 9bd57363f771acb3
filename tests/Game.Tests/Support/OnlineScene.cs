// OnlineScene: the online menus as the "StartMenus" scene holds them, over MatchScene's managers (test scaffold, online jobs).
//   OnlineScene.Boot(console)   MatchScene.Boot, a Grail and a capture-the-flag map of 8, the controls bar, the players (keyboard, then pads);
//                               then the Steam lobby menus (PlayerJoinMultiMenu, LobbySelectionMenu, LobbyLevelSelectMenu, MultiplayerCharacterSelectionMenu,
//                               SteamNewTeamSelectionMenu) or, with console, the console ones (XboxOneOnlineLevelSelect,
//                               XboxOneOnlineCharacterSelectionMenu, XboxOneOnlineTeamSelectionMenu), their Bolt prefabs and
//                               a ConsoleStarter in place of the Steam game starter; online.
//   OnlineScene.Rival(n)        another Steam user (persona "Rival<n>").
//   OnlineScene.Say(lobby, from, type, payload)   a lobby chat message of the game's format sent by another member.
using System;
using System.Linq;
using Bolt;
using pumpkin.display;
using Steamworks;
using UdpKit;
using UnityEngine;

public static class OnlineScene
{
	/// <summary>
	/// A null parent is passed on as a null transform, so the object is made at the scene root;
	/// every builder below goes through this helper.
	/// </summary>
	public static GameObject Go(string name, GameObject parent, params Type[] components) { return MenuScene.Go(name, parent == null ? null : parent.transform, components); }
	static GameObject Text(GameObject parent, string name) { return Go(name, parent, typeof(MeshRenderer), typeof(tk2dTextMesh)); }
	static GameObject Sprite(GameObject parent, string name) { return Go(name, parent, typeof(MeshRenderer), typeof(tk2dSprite)); }
	/// <summary>
	/// Builds the object inactive and adds T last. In Unity, a component added to an inactive
	/// object gets no Awake or OnEnable until the object is activated. T therefore first wakes with
	/// its whole child tree in place, and that happens only when Boot activates the menus.
	/// </summary>
	static T Inactive<T>(string name, Action<GameObject> build) where T : Component
	{
		var g = Go(name, null);
		g.SetActive(false);
		build(g);
		var c = g.AddComponent<T>();
		return c;
	}

	/// <summary>
	/// Each n gives its own id, a fixed base plus n, so Rival(1) and Rival(2) differ. The persona
	/// name is set through the Steam host, so that id reports "Rival&lt;n&gt;".
	/// </summary>
	public static CSteamID Rival(int n) { var id = new CSteamID(0x0110000100000010UL + (ulong)n); SteamFriends.Host_SetPersonaName(id, "Rival" + n); return id; }

	public static void Say(CSteamID lobby, CSteamID from, EChatMessageType type, byte[] payload = null)
	{
		// The eight extra bytes hold two 32-bit ints, the message type and then the payload
		// length, so a 12-byte payload gives a 20-byte buffer. The whole buffer is sent whether or
		// not every byte was written.
		var p = new UdpPacket(new byte[8 + (payload == null ? 0 : payload.Length)]);
		p.WriteInt((int)type);
		if (payload != null) { p.WriteInt(payload.Length); p.WriteByteArray(payload); }
		SteamMatchmaking.Host_SendLobbyChatMsg(lobby, from, p.Data, p.Data.Length);
	}

	public static void Boot(bool console = false, int players = 1)
	{
		MatchScene.Boot();
		MatchScene.AddMap("Test_Grail", EGameModes.Grail, false, 8);
		MatchScene.AddMap("Test_CTF", EGameModes.CaptureTheFlag, true, 8);
		MovieClip.RegisterPlaceholder(":Header", 1);
		Go("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		var rt = Go("RandomTransition", null, typeof(Animator), typeof(ParticleSystem));
		// Kept across scene loads, as the controls bar is below, so both outlive a match load and
		// the return to the menus.
		UnityEngine.Object.DontDestroyOnLoad(rt);
		Engine.Frame();
		Go("MainMenu", null).AddComponent<MainMenu>().enabled = false; // the carousel, asleep under the online menus
		Engine.RegisterResource("Network/BoltSteamServer", Engine.NewPrefab("BoltSteamServer", typeof(BoltSteamServerUpdater), typeof(BoltSteamServerLateUpdater)));
		Engine.RegisterResource("Network/BoltSteamClient", Engine.NewPrefab("BoltSteamClient", typeof(BoltSteamClientUpdater), typeof(BoltSteamClientLateUpdater)));
		UnityEngine.Object.DontDestroyOnLoad(ChallengeScene.ControlsBar(null));
		Engine.Frame();
		MatchScene.AddPlayers(players);
		// Every menu is built inactive here. The console list holds the Xbox One level, character
		// and team menus; the Steam list adds the join menu and the lobby browser.
		var menus = console
			? new Component[] { LevelSelect<XboxOneOnlineLevelSelect>(typeof(XboxOneOnlineGameModeSelector), typeof(XboxOneOnlineAISelector), typeof(XboxOneOnlineLevelSelector), typeof(XboxOneOnlineGameConditionSelector)),
				CharacterSelect<XboxOneOnlineCharacterSelectionMenu>(), TeamSelect<XboxOneOnlineTeamSelectionMenu, XboxOneOnlineTeamSelectionSlot>() }
			: new Component[] { CharacterSelect<PlayerJoinMultiMenu>(), LobbySelect(), LevelSelect<LobbyLevelSelectMenu>(typeof(SteamOnlineGameModeSelectorItem), typeof(SteamOnlineBotsSelector), typeof(SteamOnlineLevelSelectorItem), typeof(SteamOnlineConditionSelector)),
				CharacterSelect<MultiplayerCharacterSelectionMenu>(), TeamSelect<SteamNewTeamSelectionMenu, SteamNewTeamSelectionSlot>() };
		if (console)
		{
			// Registered before any menu wakes, so the LevelMenuData and PlayerMenuData Bolt
			// entities can be created once the console menus run.
			BoltNetwork.RegisterPrefab(BoltPrefabs.LevelMenuData, Engine.NewPrefab("LevelMenuData", typeof(LevelMenuData)));
			BoltNetwork.RegisterPrefab(BoltPrefabs.PlayerMenuData, Engine.NewPrefab("PlayerMenuData", typeof(PlayerMenuData)));
			// Object.Destroy takes effect only at the end of the frame, so the Steam starter is
			// gone after the Engine.Frame below, with ConsoleStarter already in place.
			UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<SteamOnlineGameStarter>());
			Go("ConsoleStarter", null, typeof(ConsoleStarter));
			DataManager.Instance.IsOnline = true;
		}
		// Activating last wakes each menu with its children, the Bolt prefabs and the starter swap
		// already in place.
		foreach (var m in menus) m.gameObject.SetActive(true);
		Engine.Frame();
	}

	// The lobby browser: arrows, slider and five rows (HostTxt, PlayersTxt, StatusTxt).
	static LobbySelectionMenu LobbySelect()
	{
		return Inactive<LobbySelectionMenu>("LobbySelectionMenu", g =>
		{
			foreach (var n in new[] { "Up", "Down" }) Arrow(Go("Arrow", Go(n, g), typeof(BoxCollider), typeof(VerticalMenuArrows), typeof(Animation), typeof(MeshRenderer), typeof(tk2dSprite)));
			Go("Slider", g, typeof(SimpleSlider)).GetComponent<SimpleSlider>().pin = Go("Pin", g).transform;
			var rows = Go("Rows", g);
			for (int i = 0; i < 5; i++)
			{
				var r = Go("Row" + i, rows);
				foreach (var t in new[] { "HostTxt", "PlayersTxt", "StatusTxt" }) Text(r, t);
				r.AddComponent<LobbyEntryItem>().orderIndex = i;
			}
		});
	}

	static void Arrow(GameObject g)
	{
		// Two empty 0.2-second clips named SteelArrowMove and SteelArrowSelect, so the arrow's
		// Animation holds a clip under either name.
		foreach (var n in new[] { "SteelArrowMove", "SteelArrowSelect" }) g.GetComponent<Animation>().AddClip(new AnimationClip { name = n, length = 0.2f }, n);
	}

	static GameObject Selector(GameObject menu, Type type, int order)
	{
		// Each selector object takes its item type's name, and order becomes the item's
		// orderIndex: 0 for the first type passed to LevelSelect.
		var s = Go(type.Name, menu);
		Text(s, "Text");
		foreach (var n in new[] { "Left", "Right" }) Arrow(Go("Anim", Go(n, s), typeof(Animation)));
		Sprite(s, "DLC"); Go("LevelImage", s);
		((AbstractMenuItem)s.AddComponent(type)).orderIndex = order;
		return s;
	}

	static T LevelSelect<T>(params Type[] selectors) where T : NewLevelSelectionMenu
	{
		var m = Inactive<T>(typeof(T).Name, g =>
		{
			Text(g, "TitleTxt");
			var d = Go("LevelDescription", g);
			Text(d, "Title"); Text(d, "Text"); Text(d, "TeamMode"); Sprite(d, "Full"); Sprite(d, "Shadow");
			d.AddComponent<LevelDescription>();
			for (int i = 0; i < selectors.Length; i++) Selector(g, selectors[i], i);
			var h = Go("Header", g, typeof(MeshRenderer));
			h.AddComponent<MovieClipBehaviour>().symbolName = "Header";
			// Eight user slots, User0 to User7, are built for the Steam lobby level menu as well
			// as the Xbox One one.
			for (int i = 0; i < 8; i++) { var u = Go("User" + i, g, typeof(MeshRenderer), typeof(tk2dSprite)); Text(u, "Name"); Sprite(u, "Voice"); Sprite(u, "DLC"); u.AddComponent<XboxOneUserInfos>(); }
			// Only LobbyLevelSelectMenu gets the chat. Its ChatInputItem takes orderIndex equal to
			// the selector count, one past the last selector, so four selectors give it 4.
			if (typeof(T) != typeof(LobbyLevelSelectMenu)) return;
			var chat = Go("Chat", g);
			Text(chat, "Text");
			var item = chat.AddComponent<ChatInputItem>();
			item.orderIndex = selectors.Length;
			item.caret = Go("Caret", chat);
			item.chatBox = Text(g, "ChatBox").GetComponent<tk2dTextMesh>();
		});
		// Index 0 needs at least one selector type that is a GameModeSelector, else this throws
		// IndexOutOfRangeException. That selector is pointed back at its own menu.
		m.GetComponentsInChildren<GameModeSelector>(true)[0].levelSelectMenu = m;
		return m;
	}

	static T CharacterSelect<T>() where T : BaseCharacterSelectionMenu
	{
		return Inactive<T>(typeof(T).Name, g =>
		{
			g.AddComponent<MeshRenderer>();
			g.AddComponent<MovieClipBehaviour>().symbolName = "CharacterSelect";
			// Name tags are numbered 1 to 8, while the team slots below run from 0 to 7.
			for (int i = 1; i <= 8; i++) { var n = Sprite(g, "Name" + i); Text(n, "Text"); n.AddComponent<NameTagHandler>(); }
		});
	}

	static T TeamSelect<T, TSlot>() where T : NewTeamSelectionMenu where TSlot : NewTeamSelectionSlot
	{
		return Inactive<T>(typeof(T).Name, g =>
		{
			var h = Go("Header", g, typeof(MeshRenderer));
			h.AddComponent<MovieClipBehaviour>().symbolName = "Header";
			for (int i = 0; i < 8; i++) { var s = Go("Slot" + i, g); Text(s, "Text"); Sprite(s, "Knight"); Sprite(s, "BG"); s.AddComponent<TSlot>(); }
		});
	}
}

// The console platform's game starter, which this tree lacks (the Steam one waits for lobby members): Bolt starts
// for the console menus and the map loads only once they are done.
public class ConsoleStarter : BoltGameStarter
{
	/// <summary>
	/// The three overrides are empty, so none of the base class's Start, OnDestroy or ServerStarted
	/// work runs for this starter.
	/// </summary>
	protected override void Start() { }
	protected override void OnDestroy() { }
	protected override void ServerStarted() { }
}
