using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

// G14: a finished challenge uploads its score to the Steam leaderboard and the score screen shows and navigates the rows.
public class G14_LeaderboardTests
{
	static readonly CSteamID Rival = new CSteamID(0x0110000100000002UL);

	// The nest challenge lost after one nest: a skeleton's sword (no attacker, one damage) kills the knight.
	static BossLeaderboard LoseTheNestChallengeAfterOneNest()
	{
		Assert.True(ChallengeScene.StartLevel("Permadeath_02"));
		Character knight = MatchScene.Players[0];
		ChallengeScene.Nests.OrderBy(n => (n.transform.position - knight.transform.position).sqrMagnitude).First().OnHit(knight, EPowerUp.Sword, 5);
		Engine.Run(1f);
		knight.OnHit(null, EPowerUp.Sword, 1);
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 2f));
		Assert.False(((BossLevelObjective)LevelManager.Instance.Objective).Won);
		BossLeaderboard board = ChallengeScene.Leaderboard;
		Assert.True(MatchScene.RunUntil(() => board.gameObject.activeSelf && !board.Locked, 10f));
		return board;
	}

	[Fact]
	public void G14_ALostChallengeUploadsItsScoreAndTheBoardShowsNavigatesAndRestarts()
	{
		ChallengeScene.Boot();
		SteamFriends.Host_SetPersonaName(Rival, "Rival");
		SteamUserStats.Host_SetLeaderboardScore("NEST_CHALLENGE", Rival, new ChallengeBossScore(2, 90000).Score, new[] { 90000, 2 });
		BossLeaderboard board = LoseTheNestChallengeAfterOneNest();
		var rows = board.GetComponentsInChildren<LeaderboardVisualEntry>(true).OrderBy(r => r.orderIndex).ToArray();
		Assert.Equal(new[] { "1", "Rival", "1:30", "2" }, ChallengeScene.Row(rows[0]));
		string[] mine = ChallengeScene.Row(rows[1]);
		Assert.Equal(new[] { "2", SteamFriends.GetPersonaName(), "1" }, new[] { mine[0], mine[1], mine[3] });
		Assert.All(ChallengeScene.Row(rows[2]), t => Assert.Equal("", t));
		// The player's row is this run's score, saved as the map's first local best.
		Assert.Equal(1, (int)DataManager.Instance.GetHighScoreForMap("Permadeath_02").GetDataForDataName("Kills").Score);
		// Down selects the next row; confirm on a row starts the challenge again.
		MenuScene.Press(KeyCode.DownArrow);
		Assert.Same(rows[1], board.CurrentItem);
		MenuScene.Press(KeyCode.Return);
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 30f));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G14_ARunThatDoesNotBeatTheSavedBestLeavesTheLocalBest()
	{
		ChallengeScene.Boot();
		var best = new KnightSquadData.ChallengeHighScores.ChallengeScore("Permadeath_02");
		best.SetData("Time", 60000);
		best.SetData("Kills", 2);
		best.SetData("Score", new ChallengeBossScore(2, 60000).Score);
		DataManager.Instance.AddChallengeHighScore(best);
		LoseTheNestChallengeAfterOneNest();
		Assert.Same(best, DataManager.Instance.GetHighScoreForMap("Permadeath_02"));
		Assert.Equal(2, (int)best.GetDataForDataName("Kills").Score);
		Assert.Equal(60000, (int)best.GetDataForDataName("Time").Score);
		Assert.Empty(Engine.Exceptions);
	}
}
