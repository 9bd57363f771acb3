using System.Linq;
using I2.Loc;
using UnityEngine;
using Xunit;

// Job G11 (first half): each mode played to its end in a running match through its level objective, scoring and map objects;
// the score HUD and the win feedback name the winner. Knight(0) is the keyboard player (skin 0, team 1), Knight(1) a pad (skin 1, team 2).
public class G11_ModesTests
{
	static string Term(string t) { return LocalizationManager.GetTermTranslation(t); }
	static string Blue { get { return Term(CharacterConsts.TEAMS_COLOR_TEXT[0]); } }
	static string KnightName(int skin) { return Term(CharacterConsts.SKINS_NAME[skin]); }
	static void PlayToEnd()
	{
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 40f));
		MatchScene.RunUntil(() => ModesScene.WinnerText() != "", 5f);
	}
	static void NoExceptions() { Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Take(2))); }
	static readonly Vector3 Home1 = new Vector3(-16, 0, 6), Home2 = new Vector3(16, 0, 6);

	// The stolen flag only scores at the thief's capture point while the thief's own flag is at home; touching the own flag where it
	// was dropped returns it home.
	[Fact]
	public void G11_CaptureTheFlag_CaptureWaitsForTheOwnFlagToBeHome()
	{
		Assert.True(ModesScene.Start(EGameModes.CaptureTheFlag, 2, 30,
			ModesScene.At("Flag1", new Vector3(-16, 0, 0)), ModesScene.At("Flag2", new Vector3(16, 0, 0)),
			ModesScene.At("CapturePointFlag", Home1, "CapturePointId", 1), ModesScene.At("CapturePointFlag", Home2, "CapturePointId", 2)));
		Character blue = ModesScene.Knight(0), red = ModesScene.Knight(1);
		Flag blueFlag = Object.FindObjectsOfType<Flag>().Single(f => f.mTeamId == 1), redFlag = Object.FindObjectsOfType<Flag>().Single(f => f.mTeamId == 2);
		Assert.IsType<TeamFlagScoring>(blue.Scoring);
		ModesScene.Put(red, blueFlag.transform.position);
		Assert.True(MatchScene.RunUntil(() => red.HasCapturable, 2f));
		ModesScene.Put(blue, redFlag.transform.position);
		Assert.True(MatchScene.RunUntil(() => blue.HasCapturable, 2f));
		ModesScene.Put(blue, Home1);
		Engine.Run(1f);
		Assert.True(blue.HasCapturable);
		Assert.Equal("0 FLAG", ModesScene.Shown(1));

		ModesScene.Put(red, new Vector3(0, 0, 6));
		ModesScene.Kill(red, blue);
		Assert.False(blueFlag.IsAtBase);
		ModesScene.Put(blue, blueFlag.transform.position);
		Assert.True(MatchScene.RunUntil(() => blueFlag.IsAtBase, 2f));
		Assert.Equal(new Vector3(-16, 0, 0), blueFlag.transform.position);
		ModesScene.Put(blue, Home1);
		Assert.True(MatchScene.RunUntil(() => !blue.HasCapturable, 2f));
		PlayToEnd();
		Assert.Equal(new[] { "1 FLAG", "0 FLAG" }, new[] { ModesScene.Shown(1), ModesScene.Shown(2) });
		Assert.Equal(new Vector3(16, 0, 0), redFlag.transform.position);
		Assert.Equal(Blue, ModesScene.WinnerText());
		NoExceptions();
	}

	[Fact]
	public void G11_Grail_CarriedHomeScores75()
	{
		Assert.True(ModesScene.Start(EGameModes.Grail, 2, 30, ModesScene.At("Graal", Vector3.zero),
			ModesScene.At("CapturePoint", Home1, "CapturePointId", 1), ModesScene.At("CapturePoint", Home2, "CapturePointId", 2)));
		Character k = ModesScene.Knight(1), other = ModesScene.Knight(0);
		Assert.IsType<FFAGrailScoring>(k.Scoring);
		ModesScene.Put(k, Vector3.zero);
		Assert.True(MatchScene.RunUntil(() => k.HasCapturable, 2f));
		ModesScene.Put(k, k.Id == 1 ? Home1 : Home2);
		Assert.True(MatchScene.RunUntil(() => !k.HasCapturable, 2f));
		PlayToEnd();
		Assert.Equal(new[] { "75 PTS", "0 PT" }, new[] { ModesScene.Shown(k.Id), ModesScene.Shown(other.Id) });
		Assert.Equal(k.Id, ModesScene.Leader());
		Assert.Equal(KnightName(1), ModesScene.WinnerText());
		NoExceptions();
	}

	// The keyboard knight walks into the zone swinging its sword (the zone is taken by the knight, not by its sword); the zone
	// scores for its team until a knight of the other team walks in, and the first team keeps what it had.
	[Fact]
	public void G11_Domination_ZoneScoresForTheTeamHoldingIt()
	{
		Assert.True(ModesScene.Start(EGameModes.Domination, 2, 30, ModesScene.At("DominationZone", Vector3.zero)));
		Character blue = ModesScene.Knight(0), red = ModesScene.Knight(1);
		Assert.IsType<DominationScoring>(blue.Scoring);
		ModesScene.Put(blue, Vector3.zero);
		Engine.SetKey(KeyCode.Space, true); Engine.Frame();
		Engine.SetKey(KeyCode.Space, false); Engine.Run(1f);
		ModesScene.Put(blue, Home1);
		Engine.Run(1f);
		ModesScene.Put(red, Vector3.zero);
		Engine.Run(0.1f);
		int held = blue.Score;
		Assert.True(held >= 6 && held % 3 == 0);
		PlayToEnd();
		Assert.Equal(held, blue.Score);
		Assert.True(red.Score > held);
		Assert.Equal(new[] { held + " PTS", red.Score + " PTS" }, new[] { ModesScene.Shown(1), ModesScene.Shown(2) });
		Assert.Equal(Term(CharacterConsts.TEAMS_COLOR_TEXT[1]), ModesScene.WinnerText());
		NoExceptions();
	}

	[Fact]
	public void G11_Gladiator_TimeInTheArenaScores()
	{
		Assert.True(ModesScene.Start(EGameModes.Gladiator, 2, 30, ModesScene.At("GladiatorArena", Vector3.zero)));
		Character k = ModesScene.Knight(0);
		Assert.IsType<GladiatorScoring>(k.Scoring);
		ModesScene.Put(k, Vector3.zero);
		Engine.Run(1f);
		ModesScene.Put(k, Home1);
		Engine.Run(1f);
		PlayToEnd();
		Assert.Equal(new[] { "9 PTS", "0 PT" }, new[] { ModesScene.Shown(k.Id), ModesScene.Shown(ModesScene.Knight(1).Id) });
		Assert.Equal(KnightName(0), ModesScene.WinnerText());
		NoExceptions();
	}

	// Two rounds to win: the first round's end restarts the round with everyone back, the second ends the game.
	[Fact]
	public void G11_LastManStanding_RoundRestartsUntilTheRoundsAreWon()
	{
		Assert.True(ModesScene.Start(EGameModes.LastManStanding, 2, 2));
		Character a = ModesScene.Knight(0), b = ModesScene.Knight(1);
		Assert.IsType<LastManStandingScoring>(a.Scoring);
		ModesScene.Kill(b, a);
		Assert.True(MatchScene.RunUntil(() => ModesScene.Shown(a.Id) == "1/2", 2f));
		Assert.True(MatchScene.RunUntil(() => b.IsAlive && a.IsAlive, 10f));
		Assert.False(LevelManager.Instance.GameFinished);
		ModesScene.Kill(b, a);
		PlayToEnd();
		Assert.Equal(new[] { "2/2", "0/2" }, new[] { ModesScene.Shown(a.Id), ModesScene.Shown(b.Id) });
		Assert.Equal(KnightName(0), ModesScene.WinnerText());
		NoExceptions();
	}

	// The juggernaut is taken, drops with its holder's death and goes to the killer; kills score as in grail.
	[Fact]
	public void G11_KillThemAll_JuggernautPassesToItsKiller()
	{
		Assert.True(ModesScene.Start(EGameModes.KillThemAll, 2, 30, ModesScene.At("JuggernautPower", Vector3.zero)));
		Character a = ModesScene.Knight(0), b = ModesScene.Knight(1);
		Assert.IsType<FFAGrailScoring>(b.Scoring);
		ModesScene.Put(b, Vector3.zero);
		Assert.True(MatchScene.RunUntil(() => b.IsJuggernautActive, 2f));
		ModesScene.Kill(a, b);
		ModesScene.Kill(b, a);
		Assert.False(b.IsJuggernautActive);
		ModesScene.Put(a, JuggernautPower.Instance.transform.position);
		Assert.True(MatchScene.RunUntil(() => a.IsJuggernautActive, 2f));
		ModesScene.Kill(b, a);
		PlayToEnd();
		Assert.Equal(new[] { "10 PTS", "5 PTS" }, new[] { ModesScene.Shown(a.Id), ModesScene.Shown(b.Id) });
		Assert.Equal(KnightName(0), ModesScene.WinnerText());
		NoExceptions();
	}

	// A timed team match on a tower map: the tower spawn manager keeps the spawn points' height, for the first spawn and the respawn.
	[Fact]
	public void G11_TowerMap_KnightsSpawnAndRespawnOnTheTowers()
	{
		Assert.True(ModesScene.StartOnTowers(EGameModes.TeamDeathmatch, 2, 30, 3f));
		Character blue = ModesScene.Knight(0), red = ModesScene.Knight(1);
		Assert.IsType<SpawnPointManagerTower>(SpawnPointManager.Instance);
		Assert.IsType<TeamDeathmatchScoring>(red.Scoring);
		Assert.Equal(new[] { 3f, 3f }, new[] { blue.transform.position.y, red.transform.position.y });
		ModesScene.Put(red, new Vector3(0, 0, 6));
		ModesScene.Kill(red, blue);
		Assert.True(MatchScene.RunUntil(() => red.IsAlive, 5f));
		Assert.Equal(new Vector3(12, 3, -6), red.transform.position);
		PlayToEnd();
		Assert.Equal(Blue, ModesScene.WinnerText());
		NoExceptions();
	}
}
