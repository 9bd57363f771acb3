using System.Linq;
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
		ChallengeScene.Press(KeyCode.RightArrow);
		Engine.Run(0.5f);
		ChallengeScene.Press(KeyCode.Return);
		Assert.True(AudioController.IsPlaying(ESound.SelectDisabled.ToString()));
		Assert.Null(DataManager.Instance.CurrentMap);
		// Once the save records the first challenge, the menu shown again unlocks the second and confirm picks its map.
		DataManager.Instance.SaveData.AddCompletedChallenge("Permadeath_01");
		DataManager.Instance.SaveGameData();
		ChallengeScene.ShowMenu();
		Assert.False(Item("Permadeath_02").Locked);
		Assert.True(Item("Permadeath_03").Locked);
		ChallengeScene.Press(KeyCode.Return);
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
		// On Steam every challenge is open and the sixth is left out of the carousel.
		Assert.DoesNotContain(Items, i => i.Locked);
		Assert.False(Item("Permadeath_06").gameObject.activeSelf);
		ChallengeScene.Press(KeyCode.RightArrow);
		Engine.Run(0.5f);
		ChallengeScene.Press(KeyCode.Return);
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 30f));
		var objective = Assert.IsType<BossLevelObjective>(LevelManager.Instance.Objective);
		Character knight = MatchScene.Players[0];
		// The near nest sends out a skeleton; the far one waits for the knight.
		Assert.True(MatchScene.RunUntil(() => CreatureManager.Instance.ActiveCreatureCount > 0, 10f));
		Hit(knight, false);
		Assert.Equal(0, CreatureManager.Instance.ActiveCreatureCount);
		Hit(knight, true);
		Assert.Equal(0, NestManager.Instance.ActiveNestCount);
		Assert.True(MatchScene.RunUntil(() => { Hit(knight, false); return LevelManager.Instance.GameFinished; }, 10f));
		Assert.True(objective.Won);
		Assert.True(SteamUserStats.GetAchievement("NestsCompleted", out bool got) && got);
		Assert.True(DataManager.Instance.SaveData.ChallengeWasCompleted("Permadeath_02"));
		Assert.Equal(2, BossLeaderboardData.Instance.GetData(ELeaderboardData.Kills));
		Assert.Empty(Engine.Exceptions);
	}
}
