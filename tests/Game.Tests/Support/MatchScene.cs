// MatchScene: a local match as the engine would find it (test scaffold shared by the job tests). API:
//   Boot()                                  MenuScene.Reset + MenuScene.Managers; layers; placeholder clips; Bolt prefabs (Player, Enemy, Ninja knights,
//                                           ClientPlayersData, MapData, ...) as blank placeholders carrying the game's components; the persistent
//                                           Managers (maps, conditions, stats, transition); scene builders "MapLoader", "CommonObjectsScene", "StartMenus".
//   Menus()                                 (after Boot) maps of every offline mode, then "StartMenus" loaded: MenuScene's menus + selection menus.
//   AddMap(scene, mode, team, n, extra...)  writes a map (metadata + .kmap with n spawn points + extra SavedObjects) for MapsManager.
//   Prepare(mode, players, bots, spawns)    Boot + a map of that mode + players signed in and joined (0 = keyboard, i >= 1 = Pad(i)), data set
//                                           as the menus leave it (skin i, teams 1/2 alternating). Change prefabs/PowerUps/hooks after this.
//   Launch()                                transition shown, KSNetworkUtils.StartGame on idle; frames until LevelManager.GameStarted (false on timeout).
//   Start(mode, players, bots = None)       Prepare + Launch.      RunUntil(cond, seconds): 1/60 s frames until cond() or timeout.
//   Characters / Players / Bots             the knights in the scene (ninjas left out).   Prefabs[BoltPrefabs.X.Value]: the registered prefab.
//   AddWeapon(knightPrefab, weapon, ctrl)   adds a weapon part (ctrl = its bot WeaponController type, or null for the player prefab).
//   PowerUps (list given to PowerUpManager), ExtraCommonObjects += root => ... (more objects for the common scene; both reset by Boot).
#pragma warning disable SYSLIB0011
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Bolt;
using InControl;
using pumpkin.display;
using UnityEngine;

public static class MatchScene
{
	public static readonly Dictionary<int, GameObject> Prefabs = new Dictionary<int, GameObject>();
	public static event Action<GameObject> ExtraCommonObjects;
	public static GameObject Managers;
	public static readonly List<GameObject> PowerUps = new List<GameObject>();
	public static readonly List<SavedObject> ExtraMapContent = new List<SavedObject>();
	public static Action AfterBoot;
	static readonly List<InputDevice> pads = new List<InputDevice>();

	public static Character[] Characters { get { return UnityEngine.Object.FindObjectsOfType<Character>().Where(c => !(c is Ninja)).ToArray(); } }
	public static CharacterPlayer[] Players { get { return UnityEngine.Object.FindObjectsOfType<CharacterPlayer>(); } }
	public static CharacterAI[] Bots { get { return UnityEngine.Object.FindObjectsOfType<CharacterAI>().Where(c => !(c is Ninja)).ToArray(); } }
	public static InputDevice Pad(int i) { return pads[i - 1]; }

	public static string MapsFolder { get { return Application.dataPath + "/StreamingAssets/Data"; } }

	public static bool RunUntil(Func<bool> cond, float seconds)
	{
		for (int i = 0; i < seconds * 60; i++) { if (cond()) return true; Engine.Frame(1f / 60f); }
		return cond();
	}

	public static bool Start(EGameModes mode, int players, EAiDifficulty bots = EAiDifficulty.None, int spawnPoints = 0)
	{
		Prepare(mode, players, bots, spawnPoints);
		return Launch();
	}

	public static MapMetaData Prepare(EGameModes mode, int players, EAiDifficulty bots = EAiDifficulty.None, int spawnPoints = 0)
	{
		Boot();
		bool team = IsTeamMode(mode);
		var map = AddMap("Test_" + mode, mode, team, spawnPoints > 0 ? spawnPoints : Math.Max(players, 2));
		Engine.Frame();
		DataManager.Instance.ClearPlayingPlayers();
		var controls = AddPlayers(players);
		for (int i = 0; i < players; i++)
		{
			var data = DataManager.Instance.GetDataFromControls(controls[i]);
			data.characterType = i;
			if (team) data.teamId = 1 + i % 2;
		}
		DataManager.Instance.AIDifficulty = bots;
		DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(map.mapScene);
		DataManager.Instance.IsOnline = false;
		return DataManager.Instance.CurrentMap;
	}

	// As the level select does: the transition covers the screen, then the game's start path runs.
	public static bool Launch()
	{
		Action start = null;
		start = () => { Transition.Instance.TransitionIdleReached -= start; KSNetworkUtils.StartGame(); };
		Transition.Instance.TransitionIdleReached += start;
		Transition.Instance.Show();
		return RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 30f);
	}

	public static bool IsTeamMode(EGameModes mode)
	{
		return mode == EGameModes.CaptureTheFlag || mode == EGameModes.TeamDeathmatch || mode == EGameModes.Soccer || mode == EGameModes.Domination || mode == EGameModes.Moba || mode == EGameModes.JailBreak;
	}

	// Players: keyboard for the first, attached pads for the next ones; each gets its playing data.
	public static List<AbstractControls> AddPlayers(int n)
	{
		var cm = ControlsManager.Instance;
		var list = new List<AbstractControls> { cm.AllControls.OfType<KeyboardControls>().First() };
		for (int i = 1; i < n; i++)
		{
			var dev = new InputDevice("Pad " + i);
			pads.Add(dev);
			InputManager.AttachDevice(dev);
			list.Add(cm.AllControls.OfType<GamepadControls>().First(g => g.Data.gamepadDevice == dev));
		}
		// The first signs in and loads its saved data (options...) as the main menu does; the others join as guests.
		PlatformManager.Users.PromptUserSignin(list[0], false);
		cm.FirstControl = list[0];
		GameUserDataLoader.LoadUserData(list[0].User);
		RunUntil(() => DataManager.Instance.OptionsData != null, 3f);
		for (int i = 1; i < n; i++) PlatformManager.Users.GetDummyUser(list[i]);
		Engine.Frame();
		foreach (var c in list) DataManager.Instance.CreateAndAddNewPlayerData(c);
		return list;
	}

	public static void Boot()
	{
		MenuScene.Reset();
		pads.Clear(); Prefabs.Clear(); PowerUps.Clear(); ExtraMapContent.Clear(); ExtraCommonObjects = null;
		foreach (ELayer l in Enum.GetValues(typeof(ELayer))) LayerMask.SetLayerName((int)l, l.ToString());
		Clips();
		RegisterPrefabs();
		// The menus scene (also loaded back after a match): MenuScene's menus without their transition (the persistent one serves),
		// then the selection menus (CharacterSelectionMenu, NewLevelSelectionMenu + selectors, KnightUnlockMenu, NewTeamSelectionMenu).
		Engine.RegisterScene("StartMenus", () => { MenuScene.BuildMenus(false); Scene(SelectionMenus); });
		Engine.RegisterResource("Art/random_map", new Texture2D(4, 4));
		Engine.RegisterScene("MapLoader", () => Scene(() => Obj("MapLoader", null, typeof(MapLoader), typeof(CommonObjectsLoadedChecker))));
		Engine.RegisterScene("CommonObjectsScene", () => Scene(CommonObjects));
		if (Directory.Exists(MapsFolder)) Directory.Delete(MapsFolder, true);
		Directory.CreateDirectory(MapsFolder + "/MapMetadata");
		Directory.CreateDirectory(MapsFolder + "/MapData");
		MenuScene.Managers();
		Scene(Persistent);
		AfterBoot?.Invoke();
	}

	// The managers the boot leaves for the whole run besides MenuScene's (the platform adds the Steam managers and the game
	// starter itself); the transition under the camera InitScene makes. MapsManager reads the maps at its Start (next frame).
	static void Persistent()
	{
		Managers = Obj("MatchManagers", null, typeof(DontDestroyOnLoad), typeof(MapsManager), typeof(GameConditionsManager), typeof(StatsTracker), typeof(RumbleManager));
		var cam = Obj("TransitionCam", Managers.transform, typeof(Camera));
		Clip(Obj("Transition", cam.transform, typeof(Transition)), "Transition");
	}

	// The menus for a local match (after Boot, before any frame): a map for every offline mode (Map_<mode>, 8 spawn points), then the
	// "StartMenus" scene loaded as the boot loads it (MenuScene's menus + the selection menus, see Boot) and started by one frame.
	public static void Menus()
	{
		foreach (var m in DataManager.Instance.UnlockedOfflineModes.Where(m => m != EGameModes.Random)) AddMap("Map_" + m, m, IsTeamMode(m), 8);
		Engine.LoadLevelNow("StartMenus");
		Engine.Frame();
	}

	static void SelectionMenus()
	{
		var cs = Clip(Obj("CharacterSelectionMenu", null), "CharacterSelect");
		for (int i = 1; i <= 8; i++) Text(Child(cs, "Name" + i, typeof(MeshRenderer), typeof(tk2dSprite), typeof(NameTagHandler)), "Text");
		cs.AddComponent<CharacterSelectionMenu>();

		Obj("RandomTransition", null, typeof(Animator), typeof(ParticleSystem));
		var ls = Obj("NewLevelSelectionMenu", null);
		Text(ls, "TitleTxt");
		var d = Child(ls, "Description");
		foreach (var n in new[] { "Title", "Text", "TeamMode" }) Text(d, n);
		Child(d, "Full", typeof(MeshRenderer), typeof(tk2dSprite)); Child(d, "Shadow", typeof(MeshRenderer), typeof(tk2dSprite));
		var atlas = Prefab("ModesAtlas", typeof(tk2dSpriteCollectionData)).GetComponent<tk2dSpriteCollectionData>();
		foreach (var m in Enum.GetNames(typeof(EGameModes))) { atlas.spriteDefinitions.Add(new tk2dSpriteDefinition { name = m }); atlas.spriteDefinitions.Add(new tk2dSpriteDefinition { name = m + "_shadow" }); }
		d.AddComponent<LevelDescription>().possibleAtlases = new[] { atlas };
		var menu = ls.AddComponent<NewLevelSelectionMenu>();
		Selector<GameModeSelector>(ls, 0).levelSelectMenu = menu;
		Selector<LevelSelectorItem>(ls, 1, "DLC", "LevelImage");
		Selector<GameConditionSelector>(ls, 2);
		Selector<BotsDifficultySelector>(ls, 3);

		Clip(Obj("KnightUnlockMenu", null, typeof(KnightUnlockMenu)), "KnightUnlock");
		var ts = Obj("NewTeamSelectionMenu", null, typeof(NewTeamSelectionMenu));
		for (int i = 0; i < 8; i++)
		{
			var slot = Child(ts, "Slot" + i);
			Text(slot, "Text");
			Child(slot, "Knight", typeof(MeshRenderer), typeof(tk2dSprite)); Child(slot, "BG", typeof(MeshRenderer), typeof(tk2dSprite));
			slot.AddComponent<NewTeamSelectionSlot>();
		}
	}

	// A level-select item: collider, text, left/right arrows with their clips (and the named children some items look up).
	static T Selector<T>(GameObject menu, int order, params string[] children) where T : LevelSelectItemSelector
	{
		var g = Child(menu, typeof(T).Name, typeof(BoxCollider));
		Text(g, "Text");
		foreach (var side in new[] { "Left", "Right" })
		{
			var a = Child(Child(g, side), "Anim", typeof(Animation)).GetComponent<Animation>();
			foreach (var c in new[] { "SteelArrowMove", "SteelArrowSelect" }) a.AddClip(new AnimationClip { name = c, length = 0.2f }, c);
		}
		foreach (var c in children) Child(g, c, typeof(MeshRenderer), typeof(tk2dSprite));
		var item = g.AddComponent<T>();
		item.orderIndex = order;
		return item;
	}

	public static MapMetaData AddMap(string scene, EGameModes mode, bool team, int spawnPoints, params SavedObject[] extra)
	{
		var meta = new MapMetaData { numberOfPlayers = 8, gameMode = mode, mapScene = scene, mapName = scene, teamGame = team, rawTexture = new byte[0] };
		var content = new List<SavedObject>();
		for (int i = 1; i <= spawnPoints; i++)
		{
			var s = new SavedObject { ressourcePath = "SpawnPoint", additionalData = new Dictionary<string, object> { { "SpawnId", i } } };
			s.position = new SerializedVector3(new Vector3(-12 + 24f * ((i - 1) % 2), 0, -6 + 4f * ((i - 1) / 2)));
			content.Add(s);
		}
		content.AddRange(extra);
		content.AddRange(ExtraMapContent);
		var bf = new BinaryFormatter();
		using (var f = File.Create(MapsFolder + "/MapMetadata/" + scene + ".mapdata")) bf.Serialize(f, meta);
		using (var f = File.Create(MapsFolder + "/MapData/" + scene + ".kmap")) bf.Serialize(f, content);
		return meta;
	}

	// ---- helpers ----
	// Scene builders make their objects inactive and wake them all at the end, as a loaded scene does.
	static List<GameObject> building;
	static void Scene(Action build)
	{
		var roots = building = new List<GameObject>();
		try { build(); } finally { building = null; foreach (var g in roots) g.SetActive(true); }
	}
	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		else if (building != null) { g.SetActive(false); building.Add(g); }
		foreach (var t in components) g.AddComponent(t);
		return g;
	}
	static GameObject Child(GameObject parent, string name, params Type[] components) { return Obj(name, parent.transform, components); }
	static GameObject Clip(GameObject g, string symbol)
	{
		var mc = g.GetComponent<MovieClipBehaviour>() ?? g.AddComponent<MovieClipBehaviour>();
		mc.symbolName = symbol;
		if (g.GetComponent<MeshRenderer>() == null) g.AddComponent<MeshRenderer>();
		return g;
	}
	static GameObject Text(GameObject parent, string name)
	{
		var g = Child(parent, name, typeof(MeshRenderer));
		g.AddComponent<tk2dTextMesh>();
		return g;
	}
	static GameObject Prefab(string name, params Type[] components) { return Engine.NewPrefab(name, components); }

	static void Clips()
	{
		MovieClip.RegisterPlaceholder(":Transition", "in", "idle@10!", "out@11", "end@20!");
		MovieClip.RegisterPlaceholder(":Indicator", "in", "idle@10!", "out@11", "end@20!");
		MovieClip.RegisterPlaceholder(":PlayerFeedbacks", "show", "end@30!");
		MovieClip.RegisterPlaceholder(":Countdown", "start", "3@2", "2@30", "1@60", "Go@90", "end@120!");
	}

	static void RegisterPrefabs()
	{
		Register(BoltPrefabs.ClientPlayersData, Keep(Prefab("ClientPlayersData", typeof(ClientDataHandler))));
		Register(BoltPrefabs.MapData, Keep(Prefab("MapData", typeof(MapData))));
		Register(BoltPrefabs.NetworkFXRequester, Keep(Prefab("NetworkFXRequester", typeof(RemoteFXTriggerer))));
		Register(BoltPrefabs.PlayerServerData, Prefab("PlayerServerData", typeof(PlayerServerDataHandler)));
		Register(BoltPrefabs.BoltEmptyEntity, Prefab("BoltEmptyEntity", typeof(BoltEmptyEntity)));
		Register(BoltPrefabs.Player, Knight("Player", false, typeof(CharacterPlayer), typeof(PlayerControls), typeof(PowerUpControllerPlayer)));
		Register(BoltPrefabs.Enemy, Knight("Enemy", true, typeof(CharacterPathfinding), typeof(GoalManager), typeof(PowerUpControllerAI), typeof(CharacterAI)));
		var ninja = Knight("Ninja", true, typeof(CharacterPathfinding), typeof(GoalManager), typeof(PowerUpControllerAI), typeof(Ninja));
		ninja.tag = "Ninja";
		Register(BoltPrefabs.Ninja, ninja);
		var spawn = Prefab("SpawnPoint", typeof(SpawnPoint));
		Child(spawn, "Sprite", typeof(MeshRenderer), typeof(tk2dSprite));
		Engine.RegisterResource("Maps/SpawnPoint", spawn);
	}
	static GameObject Keep(GameObject g) { g.AddComponent<BoltEntity>().persistThroughSceneLoads = true; return g; }
	static void Register(PrefabId id, GameObject g) { Prefabs[id.Value] = g; BoltNetwork.RegisterPrefab(id, g); }

	// The knight: root with the character, its controls and power-ups, body and collider; the visual with skin, animation and
	// indicator; the effects; the weapons (a player holds them as children, a bot through a weapon controller each); a bot's goals.
	public static GameObject Knight(string name, bool bot, params Type[] components)
	{
		var k = Prefab(name, components);
		k.tag = bot ? "AI" : "Player";
		var body = k.AddComponent<Rigidbody>(); body.useGravity = false;
		k.AddComponent<CapsuleCollider>();
		k.layer = (int)ELayer.Player;
		var trail = Prefab("BerserkerTrail", typeof(ParticleSystem));
		Child(trail, "InnerFlame", typeof(ParticleSystem));
		k.AddComponent<Kamikaze>().berserkerTrailFx = trail;
		var unicorn = k.AddComponent<Unicorn>();
		unicorn.mRainbowTrailFxPrefab = Prefab("RainbowTrail", typeof(ParticleSystem));
		unicorn.mRainbowGlowFxPrefab = Prefab("RainbowGlow", typeof(ParticleSystem));
		var visual = Child(k, "Visual", typeof(AnimationHandler), typeof(SkinHandler));
		var skin = Prefab(name + "Skin", typeof(Animation), typeof(SmoothMoves.BoneAnimation));
		// The hand bone the weapons attach to: a blade's reach (its local y) points where the knight faces (x).
		Child(skin, "Weapon").transform.localRotation = Quaternion.Euler(0, 0, 180);
		visual.GetComponent<SkinHandler>().mSkin = skin;
		Clip(Child(visual, "Indicator", typeof(PlayerIndicator)), "Indicator");
		Child(k, "CapturableFX", typeof(ParticleSystem));
		Child(k, "InvincibleFX", typeof(ParticleSystem));
		Child(k, "ShockwaveFX", typeof(ParticleSystem));
		var freeze = Child(k, "Freeze", typeof(FreezeEffect));
		Child(freeze, "Sprite"); Child(freeze, "IceExplosion", typeof(ParticleSystem)); Child(freeze, "IceSmoke", typeof(ParticleSystem));
		Child(Child(k, "Reset", typeof(ResetEffect)), "ResetFx", typeof(ParticleSystem));
		k.GetComponent<PowerUpController>().shield = Child(k, "Shield", typeof(Animator), typeof(MeshRenderer), typeof(tk2dSprite));
		Clip(Child(k, "Feedbacks", typeof(PlayerFeedbacks), typeof(FollowParent)), "PlayerFeedbacks");
		Child(k, "ArmsRace", typeof(ArmsRace));
		Child(k, "SoulHunter", typeof(SoulHunter));
		if (bot)
		{
			var goals = Child(k, "Goals", typeof(GoalInit));
			foreach (var t in typeof(GoalInit).Assembly.GetTypes().Where(t => !t.IsAbstract && (t.Name.StartsWith("PG_") || t.Name.StartsWith("SG_") || t.Name.StartsWith("SGC_"))).OrderBy(t => t.Name))
				goals.AddComponent(t);
			Child(k, "FrontTrigger", typeof(BoxCollider), typeof(FrontTrigger)).GetComponent<BoxCollider>().isTrigger = true;
		}
		var sword = AddWeapon(k, typeof(Sword), bot ? typeof(WC_Sword) : null);
		sword.AddComponent<BoxCollider>().isTrigger = true;
		sword.GetComponent<Sword>().mSwordFxPrefab = sword.GetComponent<Sword>().mSwordCrystalFxPrefab = Prefab("SwordFx", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		return k;
	}

	// A weapon part of a knight prefab: a child holding the weapon, under a child holding its controller for a bot.
	public static GameObject AddWeapon(GameObject knight, Type weapon, Type controller = null)
	{
		var holder = controller == null ? knight : Child(knight, controller.Name, controller);
		return Child(holder, weapon.Name, weapon);
	}

	static readonly Dictionary<string, Type> Feedbacks = new Dictionary<string, Type> {
		{ "PowerUpGrabFeedback", typeof(PowerUpFeedback) }, { "GrailCaptured", typeof(GrailCapturedFeedback) }, { "FlagCaptured", typeof(FlagCapturedFeedback) },
		{ "MultiKillFeedback", typeof(MultiKillFeedback) }, { "WinGameFeedback", typeof(WinGameFeedback) }, { "30Seconds", typeof(SimpleTextFeedback) },
		{ "LastSeconds", typeof(SimpleTextFeedback) }, { "WinRoundFeedback", typeof(WinRoundFeedback) }, { "GoalFeedback", typeof(GoalFeedback) },
		{ "DrawWipedOut", typeof(SimpleTextFeedback) }, { "CompleteWipeout", typeof(TwoTextsFeedback) }, { "WinGameFeedbackKnight", typeof(WinGameFeedback) },
		{ "ScoreFeedback", typeof(ScoreFeedback) } };

	// The common objects of every map: the level's managers, HUD and feedbacks.
	static void CommonObjects()
	{
		var root = Obj("CommonObjects", null);
		Obj("Main Camera", null, typeof(Camera), typeof(CameraShaker)).tag = "MainCamera";
		Obj("CenteredFeedbacks", null);
		var lm = Obj("LevelManager", root.transform, typeof(LevelManager), typeof(SpawnPointManager), typeof(CharacterManager), typeof(PowerUpManager),
			typeof(PauseManager), typeof(HittableManager), typeof(StatsManager), typeof(WallManager));
		lm.GetComponent<PowerUpManager>().mPowerUpPrefabsList = PowerUps;
		// One blank effect per EFX name, one feedback clip per EFeedbacks name with the component its callers take from it.
		Obj("FXSpawner", root.transform, typeof(FXSpawner)).GetComponent<FXSpawner>().fxPrefabs = typeof(EFX).GetFields().Where(f => f.FieldType == typeof(EFX))
			.Select(f => Prefab(((EFX)f.GetValue(null)).Name, typeof(ParticleSystem), typeof(FXHandler)).transform).ToArray();
		Obj("UIFeedbackSpawner", root.transform, typeof(UIFeedbackSpawner)).GetComponent<UIFeedbackSpawner>().feedbackPrefabs = Feedbacks.Select(kv =>
		{
			MovieClip.RegisterPlaceholder(":" + kv.Key, "show", "Flash@10", "end@40!");
			return Clip(Prefab(kv.Key, kv.Value), kv.Key).transform;
		}).ToArray();
		Clip(Obj("Countdown", root.transform, typeof(Countdown)), "Countdown");
		var score = Clip(Obj("ScoreUI", root.transform, typeof(ScoreUI)), "ScoreUI");
		Text(score, "Timer");
		for (int i = 1; i <= 8; i++)
		{
			var slot = Child(score, "Slot" + i);
			Text(slot, "Points"); Text(slot, "Name"); Child(slot, "LeaderBG"); Child(slot, "Leader");
			for (int u = 1; u <= 4; u++) Text(slot, "User" + u).AddComponent<TeamScoreUISlot>();
			Child(score, "Position" + i);
		}
		var bones = Obj("SkeletonDispenser", root.transform, typeof(SkeletonDispenser)).GetComponent<SkeletonDispenser>();
		bones.skeletonPrefabs = new[] { Prefab("Skeleton") };
		bones.horseSkeletonPrefab = Prefab("HorseSkeleton");
		var stats = Clip(Obj("StatsScreen", root.transform, typeof(BaseStatsScreen)), "StatsScreen");
		Text(stats, "PressButton").AddComponent<PressButtonFlash>();
		Child(stats, "Draw");
		for (int i = 1; i <= 8; i++)
		{
			var texts = Child(stats, "slot_text_" + i);
			Text(texts, "playerName");
			for (int t = 1; t <= 4; t++) { Text(texts, "slot_txt_" + t); Text(texts, "slot_txt_title_" + t); }
		}
		ExtraCommonObjects?.Invoke(root);
		Obj("CommonObjectsLastLoaded", root.transform, typeof(CommonObjectsLastLoaded));
	}
}
