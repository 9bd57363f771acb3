using System.Linq;
using Object = UnityEngine.Object;
using Steamworks;
using UnityEngine;
using Xunit;

// G13: the challenges menu with its locks, and challenge levels run to their win or loss through LevelManager and their objectives.
public class G13_ChallengesTests
{
	static ChallengeSubItem[] Items { get { return ChallengeScene.Menu.GetComponentsInChildren<ChallengeSubItem>(true); } }
	static ChallengeSubItem Item(string scene) { return Items.First(i => i.sceneName == scene); }

	[Fact]
	public void G13_AChallengeStaysLockedUntilItsPrerequisiteIsCompleted()
	{
		ChallengeScene.Boot(steamMenu: false);
		ChallengeScene.ShowMenu();
		Assert.False(Item("Permadeath_01").Locked);
		Assert.True(Item("Permadeath_02").Locked);
		MenuScene.Press(KeyCode.RightArrow);
		Engine.Run(0.5f);
		MenuScene.Press(KeyCode.Return);
		Assert.True(AudioController.IsPlaying(ESound.SelectDisabled.ToString()));
		Assert.Null(DataManager.Instance.CurrentMap);
		// Once the save records the first challenge, the menu shown again unlocks the second and confirm picks its map.
		DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_01");
		DataManager.Instance.SaveGameData();
		ChallengeScene.ShowMenu();
		Assert.False(Item("Permadeath_02").Locked);
		Assert.True(Item("Permadeath_03").Locked);
		MenuScene.Press(KeyCode.Return);
		Assert.Equal("Permadeath_02", DataManager.Instance.CurrentMap.mapScene);
		Assert.Empty(Engine.Exceptions);
	}

	// The knight's hits as its sword deals them, on every creature out and on the nests.
	static void Hit(Character knight, bool nests)
	{
		foreach (Creature c in CreatureManager.Instance.ActiveCreatures.ToArray()) c.OnHit(knight, EPowerUp.Sword, 1);
		if (nests) foreach (Nest n in ChallengeScene.Nests) n.OnHit(knight, EPowerUp.Sword, 5);
	}

	[Fact]
	public void G13_TheNestChallengeRunsFromTheSteamMenuToItsWin()
	{
		ChallengeScene.Boot();
		ChallengeScene.ShowMenu();
		// The challenge character select kept the first player's pick and moved on to the challenges.
		Assert.False(ChallengeCharacterSelect.ChallengeInstance.gameObject.activeSelf);
		Assert.True(ChallengeScene.Menu.gameObject.activeSelf);
		Assert.Equal(ChallengeScene.Keyboard.GetInstanceID(), Assert.Single(DataManager.Instance.PlayingCharacters).inputInstanceId);
		// On Steam every challenge is open and the sixth is left out of the carousel.
		Assert.DoesNotContain(Items, i => i.Locked);
		Assert.False(Item("Permadeath_06").gameObject.activeSelf);
		MenuScene.Press(KeyCode.RightArrow);
		Engine.Run(0.5f);
		MenuScene.Press(KeyCode.Return);
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 30f));
		Character knight = MatchScene.Players[0];
		// The near nest sends out a skeleton; the far one waits for the knight.
		Assert.True(MatchScene.RunUntil(() => CreatureManager.Instance.ActiveCreatureCount > 0, 10f));
		Hit(knight, false);
		Assert.Equal(0, CreatureManager.Instance.ActiveCreatureCount);
		Hit(knight, true);
		Assert.Equal(0, NestManager.Instance.ActiveNestCount);
		Assert.True(MatchScene.RunUntil(() => { Hit(knight, false); return LevelManager.Instance.GameFinished; }, 10f));
		AssertWon("NestsCompleted", 2);
		Assert.True(DataManager.Instance.SaveData.ChallengeWasCompleted("Permadeath_02"));
		// The challenge HUD's clock stopped at the end and shows that time.
		float time = BossHud.Instance.CurrentTime;
		Engine.Run(1f);
		Assert.Equal(time, BossHud.Instance.CurrentTime);
		Assert.InRange(time, 1f, 10f);
		Assert.Matches(@"^0:0\d\.\d\d\d$", BossHud.Instance.GetComponentInChildren<tk2dTextMesh>().text);
	}

	static int Kills { get { return BossLeaderboardData.Instance.GetData(ELeaderboardData.Kills); } }

	static void AssertWon(string achievement, int kills)
	{
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 6f));
		Assert.True(((BossLevelObjective)LevelManager.Instance.Objective).Won);
		Assert.True(SteamUserStats.GetAchievement(achievement, out bool got) && got);
		Assert.Equal(kills, Kills);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G13_TrollsTakeDamageOnlyFromBehindEachCountsOneKillAndTheLastWins()
	{
		ChallengeScene.Boot();
		Assert.True(ChallengeScene.StartLevel("Permadeath_04"));
		Character knight = MatchScene.Players[0];
		Troll[] trolls = Object.FindObjectsOfType<Troll>();
		Assert.Equal(8, trolls.Length);
		// Where the knight's sword lands decides: in front of a troll it only sparks on the shield, behind it three hits kill.
		knight.transform.position = trolls[0].transform.position + trolls[0].transform.right * 2;
		for (int i = 0; i < 3; i++) trolls[0].OnHit(knight, EPowerUp.Sword, 1);
		Assert.Equal(0, Kills);
		for (int t = 0; t < trolls.Length; t++)
		{
			knight.transform.position = trolls[t].transform.position - trolls[t].transform.right * 2;
			for (int i = 0; i < 3; i++) trolls[t].OnHit(knight, EPowerUp.Sword, 1);
			// A hit while it is dying does nothing more.
			trolls[t].OnHit(knight, EPowerUp.Sword, 1);
			Assert.Equal(t + 1, Kills);
		}
		knight.transform.position = new Vector3(-12, 0, -6);
		AssertWon("TrollsCompleted", 8);
	}

	[Fact]
	public void G13_TheCrystalorFallsOnceItsEyesAreBrokenAndItsDeathWinsTheChallenge()
	{
		ChallengeScene.Boot();
		Assert.True(ChallengeScene.StartLevel("Permadeath_06"));
		Character knight = MatchScene.Players[0];
		var boss = Object.FindObjectOfType<Crystalor>();
		CrystalorEye[] eyes = boss.GetComponentsInChildren<CrystalorEye>();
		// A shielded eye shrugs off the sword; 32 drill hits break its crystal, then the sword hurts it and it goes back to idle.
		eyes[0].OnHit(knight, EPowerUp.Sword, 1);
		for (int i = 0; i < 32; i++) eyes[0].OnHit(knight, EPowerUp.Drill, 1);
		Assert.False(eyes[0].IsShieldActive);
		eyes[0].OnHit(knight, EPowerUp.Sword, 1);
		var poisson = eyes[0].GetComponentsInChildren<SmoothMoves.BoneAnimation>().First(b => b.name == "PoissonAnimation");
		Assert.True(poisson.IsPlaying("Hit"));
		Engine.Run(0.5f);
		Assert.True(poisson.IsPlaying("Idle"));
		foreach (CrystalorEye eye in eyes)
		{
			for (int i = 0; i < 32; i++) eye.OnHit(knight, EPowerUp.Drill, 1);
			for (int i = eye == eyes[0] ? 1 : 0; i < 3; i++) eye.OnHit(knight, EPowerUp.Sword, 1);
		}
		Assert.Equal(8, Kills);
		// Without its eyes the boss starts roaming; the knight steps out of the laser's way, then four hits kill the boss.
		Engine.Run(0.7f);
		Engine.SetKey(KeyCode.UpArrow, true);
		Engine.Run(0.6f);
		Engine.SetKey(KeyCode.UpArrow, false);
		for (int i = 0; i < 4; i++) boss.OnHit(knight, EPowerUp.Sword, 1);
		AssertWon("CrystalorComplete", 9);
	}

	[Fact]
	public void G13_DarkKnightWavesGrowUntilTheKnightFallsAndTheBoardAndSteamGetTheKills()
	{
		ChallengeScene.Boot();
		Assert.True(ChallengeScene.StartLevel("Permadeath_01"));
		var objective = Assert.IsType<PermadeathLevelObjective>(LevelManager.Instance.Objective);
		Character knight = MatchScene.Players[0];
		Engine.Run(0.5f);
		// One dark knight per spawn point waits in the pool; the first wave sends one.
		PermadeathDKAI[] dks = Object.FindObjectsOfType<PermadeathDKAI>();
		Assert.Equal(3, dks.Length);
		PermadeathDKAI first = Assert.Single(dks, d => d.IsAlive);
		first.OnHit(knight, EPowerUp.Sword, 1);
		Assert.True(MatchScene.RunUntil(() => PermadeathHUD.Instance.NbrWaves == 2 && dks.Count(d => d.IsAlive) == 2, 6f));
		Assert.Equal(1, PermadeathHUD.Instance.NbrKills);
		knight.OnHit(dks.First(d => d.IsAlive), EPowerUp.Sword, 1);
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 2f));
		Assert.False(objective.Won);
		// The score screen flushes the stats and uploads kills, time and wave.
		var board = Assert.IsType<PermadeathLeaderboard>(AbstractLeaderboardMenu.Instance);
		Assert.True(MatchScene.RunUntil(() => board.gameObject.activeSelf && !board.Locked, 10f));
		string[] row = ChallengeScene.Row(board.GetComponentsInChildren<LeaderboardVisualEntry>().First(r => r.orderIndex == 0));
		Assert.Equal(new[] { "1", SteamFriends.GetPersonaName(), "2", "1" }, new[] { row[0], row[1], row[3], row[4] });
		Assert.True(SteamUserStats.GetStat("DarkKnightsKilled", out int stat) && stat == 1);
		Assert.Empty(Engine.Exceptions);
	}
}
