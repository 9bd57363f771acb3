/*
 * Tests drive the debug console by passing command lines to ConsoleCommandsRepository.Instance,
 * then check the text each command returns and what it did to the menus, popups, Steam stats or a
 * running match. Menus() builds the signed-in menus, a knight unlock screen and the console
 * actions. The startmap test instead prepares a match map itself before adding the console. The
 * first test also configures log4net and checks that each logged line reaches Engine.Log exactly
 * once. Dispose resets the engine after every test, since xUnit disposes each test's instance.
 */
using System;
using System.Linq;
using log4net;
using Steamworks;
using UnityEngine;
using Xunit;

// Job G22: the debug console's commands (KSConsoleActions through ConsoleCommandsRepository) and log4net reaching the engine's log.
public class G22_ConsoleAndLoggingTests : IDisposable
{
	public void Dispose() { Engine.Reset(); }

	/// <summary>
	/// Named Console, this property hides System.Console inside this class, and it reads Instance
	/// on each use.
	/// </summary>
	static ConsoleCommandsRepository Console { get { return ConsoleCommandsRepository.Instance; } }

	// The menus after sign-in, the knight unlock screen (blank clips) and the console's actions.
	static void Menus()
	{
		MenuScene.Reset();
		pumpkin.display.MovieClip.RegisterPlaceholder("menus.swf:KnightUnlock/box", "start@1", "playSelected@20", "end@40!");
		MenuScene.SignedIn();
		var unlock = MenuScene.Go("KnightUnlockMenu", null);
		// The unlock screen stays inactive until its clip settings and KnightUnlockMenu are added,
		// so the menu wakes with the clip already configured.
		unlock.SetActive(false);
		var clip = unlock.AddComponent<MovieClipBehaviour>();
		clip.swf = "menus.swf"; clip.symbolName = "KnightUnlock";
		unlock.AddComponent<KnightUnlockMenu>();
		unlock.SetActive(true);
		new GameObject("Console").AddComponent<KSConsoleActions>();
		Engine.Frame();
	}

	[Fact]
	public void G22_ConsoleCommandsActOnTheMenusAndPlatformAndLog4netReachesTheEngineLog()
	{
		Menus();

		// Only the unlockable knights' ids (9 to 14) are taken; the screen shows each, then goes back to the main menu.
		Assert.Equal("TO UNLOCK VALUE NOT VALID", Console.ExecuteCommand("unlock 3 15 x"));
		Assert.Equal("SHOWING UNLOCK SCREEN FOR KNIGHT 9, 14", Console.ExecuteCommand("unlock 3 9 14"));
		Assert.Equal(new[] { 9, 14 }, KnightUnlockMenu.Instance.unlockedKnights);
		Assert.True(MatchScene.RunUntil(() => BaseTransitioningMenu.CurrentMenu == KnightUnlockMenu.Instance, 5f));
		// Allows up to 20 seconds for the screen to play both knights and return; the list has
		// been emptied by then.
		Assert.True(MatchScene.RunUntil(() => BaseTransitioningMenu.CurrentMenu == MainMenu.Instance, 20f));
		Assert.Empty(KnightUnlockMenu.Instance.unlockedKnights);
		Assert.Contains("Log: SHOWING UNLOCK FOR KNIGHT 14", Engine.Log);
		Assert.Contains("Log: SHOWING UNLOCK FOR KNIGHT 9", Engine.Log);

		Assert.Equal("Showed Error Popup!", Console.ExecuteCommand("errorpop"));
		Assert.NotNull(PopupSpawner.Instance.GetActivePopupOfType<ErrorPopup>(EPopupTypes.ERROR));
		Assert.Equal("Showed Waiting Popup!", Console.ExecuteCommand("waiting"));
		Assert.NotNull(PopupSpawner.Instance.GetActivePopupOfType<WaitingPopup>(EPopupTypes.WAITING_STORAGE));
		Console.ExecuteCommand("shownotif Hello");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<tk2dTextMesh>(), t => t.text == "Hello");
		SteamUserStats.SetStat("Kills", 12);
		// Kills is set to 12 first, so the reset can be seen to change it.
		Console.ExecuteCommand("resetstats");
		SteamUserStats.GetStat("Kills", out int kills);
		Assert.Equal(0, kills);
		Assert.Equal("ERROR : Please add a map name as parameter", Console.ExecuteCommand("startmap"));

		// log4net, configured as the platform starts, writes through UnityAppender at the engine's levels, once a line.
		Logger.ConfigureAllLogging();
		ILog log = LogManager.GetLogger("Lobby");
		log.Info("joined");
		log.Warn("slow");
		log.Error("lost");
		// Assert.Single with a value fails on zero copies or on two, so each call must be logged
		// exactly once, prefixed with the logger name Lobby.
		Assert.Single(Engine.Log, "Log: Lobby - joined");
		Assert.Single(Engine.Log, "Warning: Lobby - slow");
		Assert.Single(Engine.Log, "Error: Lobby - lost");
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G22_AnUnknownOrEmptyConsoleLineRunsNothing()
	{
		Menus();
		Assert.Equal("Unknown command: fly 3", Console.ExecuteCommand("fly 3"));
		// The whole line is echoed after the prefix, so a single space gives two spaces in the
		// reply.
		Assert.Equal("Unknown command:  ", Console.ExecuteCommand(" "));
		Assert.Empty(KnightUnlockMenu.Instance.unlockedKnights);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G22_StartmapStartsTheMatchWherePowerUpAndBotCommandsAct()
	{
		// A map with five special power-up points and a kamikaze power-up in the game's list; a pad and the keyboard connected.
		MatchScene.Prepare(EGameModes.TeamDeathmatch, 2);
		var kamikaze = Engine.NewPrefab("Kamikaze", typeof(BoltEntity), typeof(SphereCollider), typeof(PowerUp));
		kamikaze.GetComponent<PowerUp>().mType = EPowerUp.Kamikaze;
		MatchScene.Obj("Visual", kamikaze.transform); MatchScene.Obj("Glow", kamikaze.transform);
		// Added to MatchScene.PowerUps, so the match has a Kamikaze power-up prefab to spawn.
		MatchScene.PowerUps.Add(kamikaze);
		var point = Engine.NewPrefab("SpecialSpawn", typeof(PowerUpSpawnPoint));
		point.GetComponent<PowerUpSpawnPoint>().mIsSpecial = true;
		// Registered under Maps/ so that the map lines' ressourcePath "SpecialSpawn" resolves to
		// this prefab.
		Engine.RegisterResource("Maps/SpecialSpawn", point);
		// Five special points at x = -4 + 2i, that is -4, -2, 0, 2 and 4, all at z = 4.
		MatchScene.AddMap("Test_TeamDeathmatch", EGameModes.TeamDeathmatch, true, 2,
			Enumerable.Range(0, 5).Select(i => new SavedObject { ressourcePath = "SpecialSpawn", position = new SerializedVector3(new Vector3(-4 + 2 * i, 0, 4)) }).ToArray());
		new GameObject("Console").AddComponent<KSConsoleActions>();
		Engine.Frame();

		// One knight on the first connected pad against medium bots.
		Assert.Equal("Map Test_TeamDeathmatch loaded properly!", Console.ExecuteCommand("startmap Test_TeamDeathmatch"));
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 30f));
		Assert.Same(MatchScene.Pad(1), ((GamepadControls)MatchScene.Players.Single().GetComponent<PlayerControls>().Controls).Data.gamepadDevice);
		Assert.Equal(EAiDifficulty.Medium, DataManager.Instance.AIDifficulty);
		Assert.NotEmpty(MatchScene.Bots);

		Console.ExecuteCommand("kamikaze");
		Engine.Run(0.5f);
		// One kamikaze per special point, so five points give five.
		Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<PowerUp>().Count(p => p.mType == EPowerUp.Kamikaze));
		Console.ExecuteCommand("disbots");
		Engine.Run(0.5f);
		// Each bot must have its pathfinding disabled and its goal manager inactive.
		Assert.All(MatchScene.Bots, b => Assert.False(b.GetComponent<CharacterPathfinding>().enabled || b.GetComponent<GoalManager>().IsActive));
		Assert.Empty(Engine.Exceptions);
	}
}
