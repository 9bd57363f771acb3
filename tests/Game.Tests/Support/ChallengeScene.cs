// ChallengeScene: the challenge levels on top of MatchScene (test scaffold for G13–G14).
//   Boot()             MatchScene.Boot + controls bar, the six challenge maps (Permadeath_01..06: dark knight
//                      waves, nests, -, trolls, -, crystalor) with their HUD and score screen, the keyboard signed in with its storage,
//                      and the ChallengesMenu (SteamTemporaryChallengeMenuChanger on it unless steamMenu is false).
//   ShowMenu(), StartLevel(scene), Row(row): the menu shown; a challenge started as the menu starts it; a score row's texts.
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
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
		var m = MatchScene.Managers;
		MapPrefabs();
		AddMap("Permadeath_03");
		AddMap("Permadeath_05");
		AddMap("Permadeath_01", Enumerable.Range(0, 3).Select(i => ModesScene.At("PermaEnemySpawn", new Vector3(8 + 3 * i, 0, -8), "PermaSpawnId", i)).ToArray());
		AddMap("Permadeath_02", ModesScene.At("NestLevel", Vector3.zero), ModesScene.At("Nest", new Vector3(-4, 0, -6)), ModesScene.At("Nest", new Vector3(40, 0, 10)));
		AddMap("Permadeath_04", ModesScene.At("TrollLevel", Vector3.zero));
		AddMap("Permadeath_06", ModesScene.At("Crystalor", new Vector3(20, 0, 0)));
		Engine.Frame();
		ControlsBar(m.transform);
		DataManager.Instance.ClearPlayingPlayers();
		Keyboard = MatchScene.AddPlayers(1)[0];
		// The signed-in user's storage, as GameUserDataLoader loads it: save data, high scores, first-start data.
		PlatformManager.Storage.LoadStorageForUser(Keyboard.User);
		Engine.Run(0.5f);
		ChallengesMenu(steamMenu);
	}

	// The controls bar (also OnlineScene's).
	public static GameObject ControlsBar(Transform parent)
	{
		var cv = Obj("ControlsVisual", parent);
		cv.SetActive(false);
		foreach (var n in new[] { "Cancel", "Confirm", "Refresh", "CreateLobby" }) { var g = Obj(n, cv.transform); Text("Text", g.transform); Sprite("Sprite", g.transform); }
		cv.AddComponent<ControlsVisual>();
		cv.SetActive(true);
		return cv;
	}

	// Map objects as the level files name them ("Maps/<path>"): the challenge HUD and leaderboard, the nest level's managers and nests.
	static void MapPrefabs()
	{
		var hud = Prefab("ChallengeHud", typeof(BossHud));
		Text("txtTime", hud.transform);
		Engine.RegisterResource("Maps/ChallengeHud", hud);
		var data = Prefab("BossLeaderboardData", typeof(BossLeaderboardData));
		LeaderboardMenu(data.transform, typeof(BossLeaderboard));
		Engine.RegisterResource("Maps/BossLeaderboardData", data);
		var waves = Prefab("PermadeathBoard");
		LeaderboardMenu(waves.transform, typeof(PermadeathLeaderboard));
		Engine.RegisterResource("Maps/PermadeathBoard", waves);
		hud = Prefab("PermadeathHud", typeof(PermadeathHUD));
		foreach (var n in new[] { "txtTime", "txtKills", "txtWave" }) Text(n, hud.transform);
		Engine.RegisterResource("Maps/PermadeathHud", hud);
		Engine.RegisterResource("Maps/PermaEnemySpawn", Prefab("PermaEnemySpawn", typeof(PermaEnemySpawn)));
		// The dark knight: a bot knight as the match scaffold makes it, with the permadeath AI.
		BoltNetwork.RegisterPrefab(BoltPrefabs.DarkKnight, MatchScene.Knight("DarkKnight", true, typeof(CharacterPathfinding), typeof(GoalManager), typeof(PowerUpControllerAI), typeof(PermadeathDKAI)));
		Engine.RegisterResource("Maps/NestLevel", Prefab("NestLevel", typeof(NestManager), typeof(CreatureManager)));
		var nest = Prefab("Nest", typeof(BoxCollider), typeof(Nest));
		foreach (var n in new[] { "SpawnPosition" }) Obj(n, nest.transform);
		foreach (var n in new[] { "SpawnFx", "FogFx" }) Obj(n, nest.transform, typeof(ParticleSystem));
		foreach (var n in new[] { "VisualOn", "VisualOff" }) Sprite(n, nest.transform);
		nest.GetComponent<Nest>().mEnemyPrefab = Creature();
		Engine.RegisterResource("Maps/Nest", nest);
		Engine.RegisterResource("Maps/TrollLevel", Trolls());
		Engine.RegisterResource("Maps/Crystalor", Crystalor());
	}

	static GameObject Bone(string name, Transform parent) { return Obj(name, parent, typeof(Animation), typeof(SmoothMoves.BoneAnimation)); }

	// Eight trolls placed under the manager's children "0".."7", each with its spike points, impact effect and skeleton.
	static GameObject Trolls()
	{
		var troll = Prefab("Troll", typeof(Rigidbody), typeof(BoxCollider));
		troll.GetComponent<Rigidbody>().useGravity = false;
		troll.tag = "Creature";
		for (int i = 1; i <= 5; i++) Obj("Pic" + i, troll.transform);
		Obj("TrollImpactFx", troll.transform, typeof(ParticleSystem)); Obj("Skeleton", troll.transform);
		troll.AddComponent<Troll>().mAnimationPrefab = Prefab("TrollAnimation", typeof(Animation), typeof(SmoothMoves.BoneAnimation));
		var level = Prefab("TrollLevel");
		for (int i = 0; i < 8; i++) Obj("" + i, level.transform).transform.localPosition = new Vector3(4 + 3 * (i % 4), 0, -6 + 6 * (i / 4));
		var manager = level.AddComponent<TrollManager>();
		manager.mTrollPrefab = troll;
		manager.mTrollPicPrefab = Prefab("TrollPic", typeof(Rigidbody), typeof(SphereCollider), typeof(TrollPic));
		return level;
	}

	// The crystal boss: body and shadow animations, shield effects, eight eyes around it, and its projectile.
	static GameObject Crystalor()
	{
		var c = Prefab("Crystalor", typeof(CharacterController), typeof(Oscillator));
		Bone("Animation_Center", c.transform); Bone("Shadow", c.transform);
		var shield = Obj("Shield", c.transform);
		Obj("Fx", Obj("ShieldFx", shield.transform).transform, typeof(ParticleSystem)); Obj("Fx", Obj("ShieldFx2", shield.transform).transform, typeof(ParticleSystem));
		shield.AddComponent<CrystalorShield>();
		for (int i = 0; i < 8; i++)
		{
			var eye = Obj("Eye" + i, c.transform, typeof(CharacterController));
			eye.transform.localPosition = Quaternion.Euler(0, 45 * i, 0) * new Vector3(4, 0, 0);
			Obj("Arc", eye.transform, typeof(ParticleEmitter), typeof(LightningArc)).GetComponent<LightningArc>().target = eye.transform;
			var stuff = Obj("Stuff2", Obj("Stuff", eye.transform).transform);
			Bone("PoissonAnimation", stuff.transform); Bone("Crystal", Obj("CrystalShield", stuff.transform).transform); Bone("Shadow", stuff.transform); Obj("Skeleton", stuff.transform);
			eye.AddComponent<CrystalorEye>();
		}
		var boss = c.AddComponent<global::Crystalor>();
		var shot = Prefab("CrystalorProjectile", typeof(Rigidbody), typeof(SphereCollider));
		shot.GetComponent<Rigidbody>().useGravity = false; shot.GetComponent<SphereCollider>().isTrigger = true;
		Obj("Sprite", shot.transform); shot.AddComponent<CrystalorProjectile>();
		boss.mProjectilePrefab = boss.mLaserPrefab = shot;
		return c;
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
	static void LeaderboardMenu(Transform parent, Type board)
	{
		var lb = Obj(board.Name, parent);
		int columns = board == typeof(PermadeathLeaderboard) ? 5 : 4;
		lb.SetActive(false);
		var titles = Obj("Titles", lb.transform);
		for (int c = 0; c < columns; c++) Text("Col" + c, titles.transform);
		for (int r = 0; r < 8; r++)
		{
			var row = Obj("Row" + r, lb.transform, typeof(BoxCollider));
			for (int c = 0; c < columns; c++) Text("Col" + c, row.transform);
			row.AddComponent<LeaderboardVisualEntry>().orderIndex = r;
		}
		var current = Obj("Current", lb.transform);
		Text("Title", current.transform);
		for (int c = 0; c < columns - 2; c++) Text("Col" + c, current.transform);
		Text("CannotConnect", lb.transform);
		ControlsBar(lb.transform);
		var menu = lb.AddComponent(board);
		if (menu is BossLeaderboard boss) boss.secondColumnTitle = "leaderboard_kills";
		lb.SetActive(true);
	}

	// A challenge map: one spawn point, the challenge HUD and leaderboard, and the level's own objects.
	public static void AddMap(string scene, params SavedObject[] level)
	{
		bool waves = scene == "Permadeath_01";
		var content = new List<SavedObject> { waves ? ModesScene.At("PermadeathHud", Vector3.zero) : ModesScene.At("ChallengeHud", Vector3.zero),
			waves ? ModesScene.At("PermadeathBoard", Vector3.zero) : ModesScene.At("BossLeaderboardData", Vector3.zero, "Level", "leaderboard_kills") };
		content.AddRange(level);
		MatchScene.AddMap(scene, EGameModes.Permadeath, false, 1, content.ToArray());
	}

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
		Obj("Main Camera", null, typeof(Camera)).tag = "MainCamera";
		var select = Obj("ChallengeCharacterSelect", null, typeof(MeshRenderer), typeof(MovieClipBehaviour));
		select.SetActive(false);
		select.GetComponent<MovieClipBehaviour>().symbolName = "CharacterSelect";
		Text("Text", Obj("Name1", select.transform, typeof(MeshRenderer), typeof(tk2dSprite), typeof(NameTagHandler)).transform);
		select.AddComponent<ChallengeCharacterSelect>().nbrSlots = 1;
		select.SetActive(true);
		if (steam) menu.AddComponent<SteamTemporaryChallengeMenuChanger>();
		Menu = menu.AddComponent<ChallengesMenu>();
		menu.SetActive(true);
		Engine.Frame();
	}

	// As the main menu's challenge item leads there: the challenge character select restores the first player, who picks
	// the knight by two confirms, and it moves on to the challenges menu.
	public static void ShowMenu()
	{
		Transition.Instance.Show();
		Engine.Run(0.5f);
		ChallengeCharacterSelect.ChallengeInstance.Show();
		Engine.Run(1f);
		MenuScene.Press(KeyCode.Return);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(1.5f);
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
}
