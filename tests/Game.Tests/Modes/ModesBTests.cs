/*
 * Each test starts a local match through ModesBScene.Start, passing a mode, a player count, a
 * count whose meaning depends on the mode (rounds to win for jail break, seconds for soccer), and
 * a factory that supplies the map objects. It then moves knights with ModesScene.Put, kills them
 * through ModesB.Slay or calls OnHit directly, and reads the score HUD and the feedback texts.
 * ModesB.Winner is the common last step: it waits for the level to finish, asserts that the engine
 * logged no exceptions and returns the localized winner text.
 */
using System.Linq;
using I2.Loc;
using InControl;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using Xunit;

// Job G11 (second half): jail break, soccer, soul hunter, serial killer, arms race and moba played to their ends in a local match.
static class ModesB
{
	/// <summary>
	/// Returns the first character of team t; First throws if that team has nobody.
	/// </summary>
	public static Character Team(int t) { return MatchScene.Characters.First(c => c.TeamId == t); }
	/// <summary>
	/// Reads the Points text under the HUD child named "Slot" plus slot. Team modes pass the team
	/// id (Points(1)); free-for-all modes pass the character id (Points(k.Id)).
	/// </summary>
	public static string Points(int slot) { return ScoreUI.Instance.gameObject.GetChildByName("Slot" + slot).GetChildByName("Points").GetComponent<tk2dTextMesh>().text; }
	public static string Knight(Character c) { return LocalizationManager.GetTermTranslation(CharacterConsts.SKINS_NAME[c.SkinId]); }
	/// <summary>
	/// Waits up to 5 s for both knights to be alive, so a kill straight after an earlier kill sits
	/// out the respawn. The wait is not asserted, so Kill still runs if it times out.
	/// </summary>
	public static void Slay(Character victim, Character killer) { MatchScene.RunUntil(() => victim.IsAlive && killer.IsAlive, 5); ModesScene.Kill(victim, killer); }
	/// <summary>
	/// Only the 60 s wait for GameFinished is asserted. The 3 s wait for the winner text is not, so
	/// an empty string can come back if no feedback appeared.
	/// </summary>
	public static string Winner()
	{
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 60));
		MatchScene.RunUntil(() => ModesScene.WinnerText() != "", 3);
		Assert.Empty(Engine.Exceptions);
		return ModesScene.WinnerText();
	}
	/// <summary>
	/// Polls for up to 3 s for any feedback of type T whose visual holds clip "txt1" with text
	/// field "txt" showing exactly text.
	/// </summary>
	public static bool Shown<T>(string text) where T : MovieClipWrapperBehaviour
	{
		return MatchScene.RunUntil(() => Object.FindObjectsOfType<T>().Any(f => f.Visual.getChildByName<MovieClip>("txt1").getChildByName<TextField>("txt").text == text), 3);
	}
}

public class G11_JailBreakTests
{
	// Each team's jail, door and button, and a second team-1 button (the manager must still pick the team-2 one as red's).
	static bool Start()
	{
		return ModesBScene.Start(EGameModes.JailBreak, 2, 2, () => new[] { ModesBScene.JailZoneManager(), ModesBScene.JailZone(1, new Vector3(-8, 0, 6)),
			ModesBScene.JailZone(2, new Vector3(8, 0, 6)), ModesBScene.JailDoor(1, new Vector3(-8, 0, 3)), ModesBScene.JailDoor(2, new Vector3(8, 0, 3)),
			ModesBScene.JailButton(1, new Vector3(-4, 0, -2)), ModesBScene.JailButton(1, new Vector3(-4, 0, 2)), ModesBScene.JailButton(2, new Vector3(4, 0, -2)) });
	}

	[Fact]
	public void G11_JailBreak_JailedTeamLosesRoundsUntilTheMatch()
	{
		Assert.True(Start());
		Character blue = ModesB.Team(1), red = ModesB.Team(2);
		Assert.IsType<JailBreakScoring>(red.Scoring);
		// The spawn position is saved before the first kill so it can be compared after the round
		// restarts.
		Vector3 home = red.transform.position;
		ModesB.Slay(red, blue);
		Assert.True(MatchScene.RunUntil(() => red.IsAlive, 5));
		Assert.True(red.IsJailed);
		// The jail zone sits at (-8,0,6); the jailed respawn lands 0.5 further in z, at
		// (-8,0,6.5).
		Assert.Equal(new Vector3(-8, 0, 6.5f), red.transform.position);
		// Red has one knight, so jailing it gives blue the round. The HUD shows "1/2": one round
		// of the 2 passed to Start.
		Assert.True(MatchScene.RunUntil(() => blue.Scoring.TeamScore == 1, 3));
		Assert.Equal("1/2", ModesB.Points(1));
		// The round restarts: everyone killed, then back at the spawns, free.
		Assert.True(MatchScene.RunUntil(() => !red.IsAlive && !blue.IsAlive, 5));
		Assert.True(MatchScene.RunUntil(() => red.IsAlive && blue.IsAlive, 10));
		Assert.False(red.IsJailed);
		Assert.Equal(home, red.transform.position);
		// The second jailing makes it 2/2, which ends the match with the blue squad feedback.
		ModesB.Slay(red, blue);
		Assert.Equal(LocalizationManager.GetTermTranslation("feedback_blue_squad"), ModesB.Winner());
		Assert.Equal("2/2", ModesB.Points(1));
	}

	[Fact]
	public void G11_JailBreak_ButtonsOpenTheirTeamsDoorsAndABothJailedRoundIsAWipeout()
	{
		Assert.True(Start());
		Assert.Equal(2, JailZoneManager.Instance.RedDoorButton.mTeamId);
		Character blue = ModesB.Team(1), red = ModesB.Team(2);
		var door = Object.FindObjectsOfType<JailDoor>().First(d => d.mTeamId == 2);
		// This spot is 0.5 from the team-2 button at (4,0,-2), so blue standing there opens team
		// 2's door.
		ModesScene.Put(blue, new Vector3(4, 0, -2.5f));
		Assert.True(MatchScene.RunUntil(() => door.IsOpened, 1));
		// Moving far from every button lets the door close again within 1 s.
		ModesScene.Put(blue, new Vector3(-12, 0, -6));
		Assert.True(MatchScene.RunUntil(() => !door.IsOpened, 1));
		// Each frame, each living knight takes a sword hit from the other until both are dead,
		// which sets up the round in which both teams are jailed.
		MatchScene.RunUntil(() => { if (blue.IsAlive) blue.OnHit(red, EPowerUp.Sword, 1); if (red.IsAlive) red.OnHit(blue, EPowerUp.Sword, 1); return !red.IsAlive && !blue.IsAlive; }, 6);
		Assert.True(MatchScene.RunUntil(() => red.IsAlive, 5));
		// A prisoner swings his sword in the jail.
		MatchScene.Pad(1).SetControlValue(InputControlType.Action1, 1);
		Assert.True(ModesB.Shown<TwoTextsFeedback>(LocalizationManager.GetTermTranslation("feedbacks_complete")));
		MatchScene.Pad(1).SetControlValue(InputControlType.Action1, 0);
		Assert.True(MatchScene.RunUntil(() => !red.IsAlive, 5));
		Assert.True(MatchScene.RunUntil(() => red.IsAlive && blue.IsAlive, 10));
		Assert.False(red.IsJailed || blue.IsJailed);
		// That round restarts everyone free, and neither team scores (0 in total).
		Assert.Equal(0, blue.Scoring.TeamScore + red.Scoring.TeamScore);
		Assert.Empty(Engine.Exceptions);
	}
}

public class G11_SoccerTests
{
	static bool Start(int seconds)
	{
		return ModesBScene.Start(EGameModes.Soccer, 2, seconds, () => new[] { ModesBScene.SoccerBall(Vector3.zero),
			ModesBScene.SoccerGoal(1, new Vector3(-15, 0, 0)), ModesBScene.SoccerGoal(2, new Vector3(15, 0, 0)) });
	}

	[Fact]
	public void G11_Soccer_AGoalRestartsTheRoundAndTheTeamWithMoreGoalsWins()
	{
		Assert.True(Start(20));
		Character blue = ModesB.Team(1), red = ModesB.Team(2);
		Assert.IsType<SoccerScoring>(blue.Scoring);
		// Blue starts at x = -2, just behind the ball at the origin. Holding the right arrow (the
		// keyboard knight is blue) pushes the ball toward the team-2 goal at x = 15; the key is
		// released once the ball passes x = 8.
		ModesScene.Put(blue, new Vector3(-2, 0, 0));
		Engine.SetKey(KeyCode.RightArrow, true);
		MatchScene.RunUntil(() => SoccerBall.Instance.transform.position.x > 8, 5);
		Engine.SetKey(KeyCode.RightArrow, false);
		Assert.True(MatchScene.RunUntil(() => blue.Scoring.TeamScore == 1, 3));
		Assert.Equal("1 GOAL", ModesB.Points(1));
		// A goal restarts the round: both knights are killed, then respawn, and the ball is back
		// at the origin.
		Assert.True(MatchScene.RunUntil(() => !blue.IsAlive && !red.IsAlive, 3));
		Assert.True(MatchScene.RunUntil(() => blue.IsAlive && red.IsAlive, 10));
		Assert.Equal(Vector3.zero, SoccerBall.Instance.transform.position);
		Assert.Equal(LocalizationManager.GetTermTranslation("feedback_blue_squad"), ModesB.Winner());
	}

	// A goal for a team that never touched the ball and has nobody alive counts once one of them respawns.
	[Fact]
	public void G11_Soccer_AGoalForADeadTeamCountsOnceItRespawns()
	{
		Assert.True(Start(20));
		Character blue = ModesB.Team(1), red = ModesB.Team(2);
		// Red is dead when the ball is placed in the team-1 goal at x = -15. Red's score reaching
		// 1 is checked together with red being alive.
		ModesScene.Kill(red, blue);
		SoccerBall.Instance.transform.position = new Vector3(-15, 0, 0);
		Assert.True(MatchScene.RunUntil(() => red.Scoring.TeamScore == 1, 5));
		Assert.True(red.IsAlive);
		Assert.Equal(0, blue.Scoring.TeamScore);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G11_Soccer_NoGoalEndsInADraw()
	{
		// With 3 s and no goal, the match ends and shows the draw feedback.
		Assert.True(Start(3));
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 10));
		Assert.True(ModesB.Shown<SimpleTextFeedback>(LocalizationManager.GetTermTranslation("feedback_draw")));
		Assert.Empty(Engine.Exceptions);
	}
}

public class G11_SoulHunterTests
{
	[Fact]
	public void G11_SoulHunter_SoulsPassToTheKillerAndScoreAtHome()
	{
		Assert.True(ModesBScene.Start(EGameModes.SoulHunter, 2, 20, ModesBScene.Soul));
		Character a = MatchScene.Characters[0], b = MatchScene.Characters[1];
		Assert.IsType<SoulHunterScoring>(a.Scoring);
		// Puts a 2 units to the left of b before the kill.
		ModesScene.Put(a, b.transform.position - new Vector3(2, 0, 0));
		ModesB.Slay(b, a);
		Assert.True(MatchScene.RunUntil(() => a.SoulHunter.SoulCount > 0, 1));
		// b kills a before a is home: a's souls follow b, with a's own.
		ModesB.Slay(a, b);
		// Both souls, a's own and the one a took, are in the world after a's death.
		Assert.True(MatchScene.RunUntil(() => Object.FindObjectsOfType<Soul>().Length == 2, 1));
		// Bringing b to its own spawn position banks both souls: the score becomes 2 and the HUD
		// shows "2" with no unit.
		ModesScene.Put(b, SpawnPointManager.Instance.GetSpawnPosition(b.Id));
		Assert.True(MatchScene.RunUntil(() => b.Score == 2, 5));
		Assert.Equal("2", ModesB.Points(b.Id));
		Assert.Equal(0, a.Score);
		Assert.StartsWith(ModesB.Knight(b), ModesB.Winner());
	}
}

public class G11_SerialKillerTests
{
	[Fact]
	public void G11_SerialKiller_OnlyTheNextTargetCountsAndTheFirstToFinishWins()
	{
		Assert.True(ModesBScene.Start(EGameModes.SerialKiller, 3, 1, () => new SavedObject[0]));
		var list = (SerialKillerLevelObjective)LevelManager.Instance.Objective;
		Character k = MatchScene.Characters[0];
		Assert.IsType<SerialKillerScoring>(k.Scoring);
		// With 3 players, k starts with the two others to kill, so the HUD shows "2".
		Assert.Equal("2", ModesB.Points(k.Id));
		// Kills the character that is neither k nor k's current target; the count stays at 2.
		ModesB.Slay(MatchScene.Characters.First(c => c != k && c != list.GetTarget(k)), k);
		Assert.Equal("2", ModesB.Points(k.Id));
		Character first = list.GetTarget(k);
		ModesB.Slay(first, k);
		Assert.Equal("1", ModesB.Points(k.Id));
		// After the current target dies, GetTarget hands k the remaining character.
		Assert.NotEqual(first, list.GetTarget(k));
		ModesB.Slay(list.GetTarget(k), k);
		Assert.Equal("0", ModesB.Points(k.Id));
		Assert.StartsWith(ModesB.Knight(k), ModesB.Winner());
	}
}

public class G11_ArmsRaceTests
{
	[Fact]
	public void G11_ArmsRace_EachKillGivesTheNextWeaponAndTheLastWins()
	{
		Assert.True(ModesBScene.Start(EGameModes.ArmsRace, 3, 1, () => { WeaponsScene.AddAll(); return new SavedObject[0]; }));
		Character k = MatchScene.Characters[0];
		var others = MatchScene.Characters.Skip(1).ToArray();
		Assert.IsType<ArmsRaceScoring>(k.Scoring);
		// The weapon k holds after kill i. Bow appears twice.
		var order = new[] { EPowerUp.Bow, EPowerUp.Boomerang, EPowerUp.Crossbow, EPowerUp.Sword, EPowerUp.Bow, EPowerUp.BombSpawner, EPowerUp.RailGun,
			EPowerUp.Cannon, EPowerUp.LightningStaff, EPowerUp.Drill };
		for (int i = 0; i < order.Length; i++)
		{
			// Victims alternate between the two other knights.
			ModesB.Slay(others[i % 2], k);
			Assert.Equal(order[i], k.PowerUpController.CurrentWeaponType);
			// The HUD falls by one per kill: after the third kill (i = 2) k holds the Crossbow and
			// shows "8". After ten kills it shows "1", and the eleventh kill wins.
			Assert.Equal((10 - i).ToString(), ModesB.Points(k.Id));
			Engine.Run(1f);
		}
		ModesB.Slay(others[0], k);
		Assert.StartsWith(ModesB.Knight(k), ModesB.Winner());
	}
}

public class G11_MobaTests
{
	[Fact]
	public void G11_Moba_DrillsBreakTheCrystalAndItsBreakerWins()
	{
		Assert.True(ModesBScene.Start(EGameModes.Moba, 2, 5, () => new[] { ModesBScene.Crystal(1, new Vector3(-16, 0, 0)), ModesBScene.Crystal(2, new Vector3(16, 0, 0)) }));
		Character blue = ModesB.Team(1);
		Assert.IsType<MobaScoring>(blue.Scoring);
		var crystal = Object.FindObjectsOfType<MobaCrystal>().First(c => c.mTeamId == 2);
		// One sword hit and four drill hits leave the crystal alive, playing clip "State4". The
		// fifth drill hit breaks it.
		crystal.OnHit(blue, EPowerUp.Sword, 1);
		for (int i = 0; i < 4; i++) crystal.OnHit(blue, EPowerUp.Drill, 1);
		Engine.Frame();
		Assert.True(crystal.IsAlive);
		Assert.Equal("State4", crystal.GetComponentInChildren<tk2dSpriteAnimator>().playingClip);
		crystal.OnHit(blue, EPowerUp.Drill, 1);
		Assert.True(MatchScene.RunUntil(() => blue.Scoring.TeamScore == 1, 1));
		Assert.False(crystal.IsAlive);
		// Breaking the enemy crystal scores one team point, shown in the singular as "1 PT".
		Assert.Equal("1 PT", ModesB.Points(1));
		Assert.Equal(LocalizationManager.GetTermTranslation("feedback_blue_squad"), ModesB.Winner());
	}
}
