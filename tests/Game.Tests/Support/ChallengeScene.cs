// ChallengeScene: the challenge levels on top of MatchScene (test scaffold for G13–G14).
//   ChallengeScene.Boot()            MatchScene.Boot + fonts, controls bar, FX/feedback/skeleton pools, the challenge map prefabs,
//                                    the six challenge maps (Permadeath_01..06), the keyboard player signed in, and the ChallengesMenu
//                                    (items Challenge1..6 as a scene holds them, with SteamTemporaryChallengeMenuChanger when steam).
//   ChallengeScene.StartLevel(scene)  the challenge's map started as the menu starts it; Row(row): a leaderboard row's texts.
//   ChallengeScene.Nests             the nest level's nests once loaded; Leaderboard: the BossLeaderboard of the loaded level.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ChallengeScene
{
	public static AbstractControls Keyboard;
	public static ChallengesMenu Menu;
	public static Nest[] Nests { get { return UnityEngine.Object.FindObjectsOfType<Nest>(); } }
	public static BossLeaderboard Leaderboard { get { return AbstractLeaderboardMenu.Instance as BossLeaderboard; } }

	static GameObject Obj(string name, Transform parent, params Type[] components) { return MatchScene.Obj(name, parent, components); }
	static GameObject Text(string name, Transform parent) { return Obj(name, parent, typeof(MeshRenderer), typeof(tk2dTextMesh)); }
	static GameObject Sprite(string name, Transform parent) { return Obj(name, parent, typeof(MeshRenderer), typeof(tk2dSprite)); }
	static GameObject Prefab(string name, params Type[] components) { return Engine.NewPrefab(name, components); }

	public static void Boot(bool steamMenu = true)
	{
		MatchScene.Boot();
		Environment.SetEnvironmentVariable("STEAM_REMOTE_STORAGE_DIR", Path.Combine(Path.GetTempPath(), "challenges-" + Guid.NewGuid().ToString("N")));
		MatchScene.ExtraCommonObjects += Pools;
		MatchScene.Prefabs[BoltPrefabs.Player.Value].tag = "Player";
		MatchScene.Prefabs[BoltPrefabs.Enemy.Value].tag = "AI";
		var m = MatchScene.Managers;
		m.AddComponent<PopupSpawner>();
		Fonts f = m.AddComponent<Fonts>();
		f.standardFont = Obj("StandardFont", m.transform, typeof(tk2dFontData)).GetComponent<tk2dFontData>();
		f.goldenFont = Obj("GoldenFont", m.transform, typeof(tk2dFontData)).GetComponent<tk2dFontData>();
		MapPrefabs();
		for (int i = 1; i <= 6; i++) AddMap("Permadeath_0" + i);
		AddMap("Permadeath_02", Saved("NestLevel", Vector3.zero), Saved("Nest", new Vector3(-4, 0, -6)), Saved("Nest", new Vector3(40, 0, 10)));
		Engine.Frame();
		ControlsBar(m.transform);
		DataManager.Instance.ClearPlayingPlayers();
		Keyboard = MatchScene.AddPlayers(1)[0];
		// The signed-in user's storage, as GameUserDataLoader loads it: save data, high scores, first-start data.
		PlatformManager.Storage.LoadStorageForUser(Keyboard.User);
		Engine.Run(0.5f);
		ChallengesMenu(steamMenu);
	}

	static void ControlsBar(Transform parent)
	{
		var cv = Obj("ControlsVisual", parent);
		cv.SetActive(false);
		foreach (var n in new[] { "Cancel", "Confirm", "Refresh", "CreateLobby" }) { var g = Obj(n, cv.transform); Text("Text", g.transform); Sprite("Sprite", g.transform); }
		cv.AddComponent<ControlsVisual>();
		cv.SetActive(true);
	}

	// The skeletons creatures leave behind, as blank pooled placeholders.
	static void Pools(GameObject root)
	{
		if (root.GetComponentInChildren<SkeletonDispenser>() != null) return;
		var s = Obj("SkeletonDispenser", root.transform, typeof(SkeletonDispenser)).GetComponent<SkeletonDispenser>();
		s.skeletonPrefabs = new[] { Prefab("Skeleton") };
		s.horseSkeletonPrefab = Prefab("HorseSkeleton");
	}

	// Map objects as the level files name them ("Maps/<path>"): the challenge HUD and leaderboard, the nest level's managers and nests.
	static void MapPrefabs()
	{
		var hud = Prefab("ChallengeHud", typeof(BossHud));
		Text("txtTime", hud.transform);
		Engine.RegisterResource("Maps/ChallengeHud", hud);
		var data = Prefab("BossLeaderboardData", typeof(BossLeaderboardData));
		LeaderboardMenu(data.transform);
		Engine.RegisterResource("Maps/BossLeaderboardData", data);
		Engine.RegisterResource("Maps/NestLevel", Prefab("NestLevel", typeof(NestManager), typeof(CreatureManager)));
		var nest = Prefab("Nest", typeof(BoxCollider), typeof(Nest));
		foreach (var n in new[] { "SpawnPosition" }) Obj(n, nest.transform);
		foreach (var n in new[] { "SpawnFx", "FogFx" }) Obj(n, nest.transform, typeof(ParticleSystem));
		foreach (var n in new[] { "VisualOn", "VisualOff" }) Sprite(n, nest.transform);
		nest.GetComponent<Nest>().mEnemyPrefab = Creature();
		Engine.RegisterResource("Maps/Nest", nest);
	}

	// A skeleton: goals, sword, animation and pathfinding as the creature's Awake and Start ask for them.
	static GameObject Creature()
	{
		var c = Prefab("Skeleton", typeof(Rigidbody), typeof(SphereCollider));
		c.GetComponent<Rigidbody>().useGravity = false;
		c.layer = (int)ELayer.Player;
		Obj("Goals", c.transform, typeof(CreatureGoalInit), typeof(PGC_KillEnemy));
		Obj("FrontTrigger", c.transform, typeof(BoxCollider), typeof(FrontTrigger)).GetComponent<BoxCollider>().isTrigger = true;
		Obj("Visual", c.transform, typeof(Animation), typeof(SmoothMoves.BoneAnimation), typeof(CreatureAnimationHandler));
		Obj("Sword", c.transform, typeof(BoxCollider), typeof(CreatureSword)).GetComponent<BoxCollider>().isTrigger = true;
		Obj("WeaponController", c.transform, typeof(CreatureWeaponController));
		c.AddComponent<Creature>();
		c.AddComponent<CreatureGoalManager>();
		c.AddComponent<CreaturePathfinding>();
		return c;
	}

	// The score screen: titles, eight rows, the current-score row, the failure text and its controls bar.
	static void LeaderboardMenu(Transform parent)
	{
		var lb = Obj("BossLeaderboard", parent);
		lb.SetActive(false);
		var titles = Obj("Titles", lb.transform);
		for (int c = 0; c < 4; c++) Text("Col" + c, titles.transform);
		for (int r = 0; r < 8; r++)
		{
			var row = Obj("Row" + r, lb.transform, typeof(BoxCollider));
			for (int c = 0; c < 4; c++) Text("Col" + c, row.transform);
			row.AddComponent<LeaderboardVisualEntry>().orderIndex = r;
		}
		var current = Obj("Current", lb.transform);
		Text("Title", current.transform); Text("Col0", current.transform); Text("Col1", current.transform);
		Text("CannotConnect", lb.transform);
		ControlsBar(lb.transform);
		lb.AddComponent<BossLeaderboard>().secondColumnTitle = "leaderboard_kills";
		lb.SetActive(true);
	}

	// A challenge map: one spawn point, the challenge HUD and leaderboard, and the level's own objects.
	public static void AddMap(string scene, params SavedObject[] level)
	{
		MatchScene.AddMap(scene, EGameModes.Permadeath, false, 1);
		var content = new List<SavedObject> { Saved("ChallengeHud", Vector3.zero), Saved("BossLeaderboardData", Vector3.zero, "Level", "leaderboard_kills") };
		content.AddRange(level);
		AppendContent(scene, content);
	}

	public static SavedObject Saved(string path, Vector3 at, params object[] data)
	{
		var s = new SavedObject { ressourcePath = path, position = new SerializedVector3(at), additionalData = new Dictionary<string, object>() };
		for (int i = 0; i + 1 < data.Length; i += 2) s.additionalData[(string)data[i]] = data[i + 1];
		return s;
	}

#pragma warning disable SYSLIB0011
	static void AppendContent(string scene, List<SavedObject> extra)
	{
		var path = MatchScene.MapsFolder + "/MapData/" + scene + ".kmap";
		var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		List<SavedObject> content;
		using (var f = File.OpenRead(path)) content = (List<SavedObject>)bf.Deserialize(f);
		content.AddRange(extra);
		using (var f = File.Create(path)) bf.Serialize(f, content);
	}
#pragma warning restore SYSLIB0011

	// The challenge level select as the menus scene holds it: the carousel item with one sub-item per challenge, each with its
	// prerequisite (the previous challenge), inactive until ChallengeCharacterSelect moves on to it.
	static void ChallengesMenu(bool steam)
	{
		var menu = Obj("ChallengesMenu", null);
		menu.SetActive(false);
		var carousel = Obj("Carousel", menu.transform, typeof(BoxCollider));
		for (int i = 1; i <= 6; i++)
		{
			var item = Obj("Item" + i, carousel.transform);
			Text("Title", item.transform); Text("HighScore", item.transform); Sprite("Icon", item.transform);
			item.AddComponent<ChangeAllTk2dColor>();
			var sub = item.AddComponent<ChallengeSubItem>();
			sub.sceneName = "Permadeath_0" + i;
			sub.requiredChallengeComplete = i == 1 ? null : "Permadeath_0" + (i - 1);
		}
		carousel.AddComponent<ChallengesMenuItem>();
		if (steam) menu.AddComponent<SteamTemporaryChallengeMenuChanger>();
		Menu = menu.AddComponent<ChallengesMenu>();
		menu.SetActive(true);
		Engine.Frame();
	}

	// What ChallengeCharacterSelect's transition does once the knight is picked: the challenges menu shows.
	public static void ShowMenu()
	{
		DataManager.Instance.GetDataFromControls(Keyboard).characterType = 0;
		Transition.Instance.Show();
		Engine.Run(0.5f);
		Menu.Show();
		Engine.Run(1f);
	}

	// What ChallengesMenu does on confirm: the transition covers the screen, then the challenge's map through the network start; frames until the countdown ends.
	public static bool StartLevel(string scene)
	{
		DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapByName(scene);
		DataManager.Instance.AIDifficulty = EAiDifficulty.Easy;
		Transition.Instance.Show();
		Engine.Run(0.5f);
		KSNetworkUtils.StartGame();
		return MatchScene.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 30f);
	}

	public static string[] Row(Component row) { return row.GetComponentsInChildren<tk2dTextMesh>().OrderBy(t => t.name).Select(t => t.text).ToArray(); }

	public static void Press(KeyCode key)
	{
		Engine.SetKey(key, true); Engine.Frame();
		Engine.SetKey(key, false); Engine.Frame();
	}
}
