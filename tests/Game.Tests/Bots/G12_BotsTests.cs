using System.Linq;
using UnityEngine;
using Xunit;

// Job G12: bots in a running match: goals per mode, secondary goals, weapon use by difficulty, paths on the 2D grid.
public class G12_BotsTests
{
	static bool InWall(Vector3 p, float x, float z0, float z1) { return Mathf.Abs(p.x - x) < 0.5f && p.z > z0 && p.z < z1; }

	[Fact]
	public void G12_LastManStandingBotTakesTheNearerPowerUpThenItsNinjasAndItKillTheKnight()
	{
		Assert.True(BotsScene.Start(EGameModes.LastManStanding, EAiDifficulty.Medium, BotsScene.PowerUpPoint(12, 0), BotsScene.PowerUpPoint(12, 4, true)));
		var bot = MatchScene.Bots.Single();
		var knight = MatchScene.Players.Single();
		Assert.IsType<PG_LastManStanding>(bot.GoalManager.CurrentPrimaryGoal);
		Assert.IsType<SGC_LMS>(bot.GoalManager.SecondaryGoalController);

		// Boots 6 units away, a ninja power-up 10 units away: the picker sends the bot to the nearer one, which it picks up.
		PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Boots);
		PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Ninja);
		Assert.True(MatchScene.RunUntil(() => bot.GoalManager.CurrentSecondaryGoal is SG_FindPowerUp, 2f));
		Assert.True(MatchScene.RunUntil(() => bot.PowerUpController.BootsCount == 1, 5f));

		// Then the ninjas: its four ninjas run their own goal; the knight is hunted down and killed.
		Assert.True(MatchScene.RunUntil(() => bot.NinjasOwned.Count == 4, 15f));
		Assert.All(bot.NinjasOwned, n => Assert.IsType<PG_Ninja>(n.GoalManager.CurrentPrimaryGoal));
		Assert.True(MatchScene.RunUntil(() => !knight.IsAlive, 20f));
		Assert.True(bot.IsAlive);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G12_PickerChoosesTheNearerOfAWeaponAndAPowerUpBothInReach()
	{
		// Off the way to the knight: a sword upgrade 10 units away, boots 6 units away (both within the pickers' reach of ~17 units, not tied).
		Assert.True(BotsScene.Start(EGameModes.LastManStanding, EAiDifficulty.Medium, BotsScene.PowerUpPoint(12, 0), BotsScene.PowerUpPoint(12, 4, true)));
		var bot = MatchScene.Bots.Single();
		PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Sword);
		PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Boots);
		Assert.True(MatchScene.RunUntil(() => bot.GoalManager.CurrentSecondaryGoal != null, 2f));
		Assert.IsType<SG_FindPowerUp>(bot.GoalManager.CurrentSecondaryGoal);
		Assert.Equal(EPowerUp.Boots, bot.GoalManager.SecondaryGoalController.ClosestPowerUp.mType);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G12_SwordReactionTimeAndReachFollowTheDifficulty()
	{
		// The bot stands still (its legs stopped); a knight steps in front of it.
		void StepIn(CharacterAI bot, float distance)
		{
			bot.Pathfinding.Deactivate();
			MatchScene.Players.Single().transform.position = bot.transform.position + bot.transform.right * distance;
		}
		// Seconds until the sword swings, -1 if it does not within 3 s.
		float Swing(EAiDifficulty difficulty, float distance)
		{
			BotsScene.Start(EGameModes.TeamDeathmatch, difficulty);
			var bot = MatchScene.Bots.Single();
			StepIn(bot, distance);
			float t = Time.time;
			bool swung = MatchScene.RunUntil(() => bot.PowerUpController.CurrentWeapon.IsBeingUsed, 3f);
			Assert.Empty(Engine.Exceptions);
			return swung ? Time.time - t : -1f;
		}
		// Reaction: (value^2 / 10) x 0.65..1.3 +- half; reach: 3.5 - (0.2 + 0.5 x value) x 0.67..1.
		Assert.InRange(Swing(EAiDifficulty.Extreme, 1f), 0.5f, 3f);
		Assert.InRange(Swing(EAiDifficulty.Easy, 2.6f), 0f, 0.35f);
		Assert.Equal(-1f, Swing(EAiDifficulty.Extreme, 2.6f));

		// Killed while its swing waits (0.6 s at least at Extreme), the bot swings again once it is back.
		BotsScene.Start(EGameModes.TeamDeathmatch, EAiDifficulty.Extreme);
		var bot = MatchScene.Bots.Single();
		StepIn(bot, 1f);
		Engine.Run(0.3f);
		Assert.False(bot.PowerUpController.CurrentWeapon.IsBeingUsed);
		bot.Kill(false);
		Assert.True(MatchScene.RunUntil(() => bot.IsAlive, 10f));
		StepIn(bot, 1f);
		Assert.True(MatchScene.RunUntil(() => bot.PowerUpController.CurrentWeapon.IsBeingUsed, 4f));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G12_PathGoesAroundAWallAndNoneLeadsIntoAClosedRoom()
	{
		// A wall at x = 9.5 from z = -11 to -1 between the bot and (6, -6); a closed room of walls around (-6, 6).
		var room = BotsScene.Map(BotsScene.Wall(-8.5f, 3, 8), BotsScene.Wall(-3.5f, 3, 8),
			Enumerable.Range(-8, 5).Select(x => BotsScene.Wall(x + 0.5f, 3, 3)[0]), Enumerable.Range(-8, 5).Select(x => BotsScene.Wall(x + 0.5f, 8, 8)[0]));
		Assert.True(BotsScene.Start(EGameModes.TeamDeathmatch, EAiDifficulty.Medium, BotsScene.Map(BotsScene.Wall(9.5f, -11, -2), room)));
		var bot = MatchScene.Bots.Single();
		bot.GoalManager.Deactivate();
		var path = bot.Pathfinding;

		path.MoveTo(new Vector3(6, 0, -6));
		Assert.NotEmpty(path.Path);
		Assert.True(MatchScene.RunUntil(() => { Assert.False(InWall(bot.transform.position, 9.5f, -11, -1)); return (bot.transform.position - new Vector3(6, 0, -6)).magnitude < 0.6f; }, 5f));

		path.MoveTo(new Vector3(-6, 0, 6));
		Assert.Empty(path.Path);
		Engine.Run(2f);
		Assert.True(bot.transform.position.x > 0);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G12_AKamikazeBotKeepsHeadingForItsTargetPastTheTwoSecondStuckCheck()
	{
		// A kamikaze bot running straight at a knight 34 units away closes in every frame: the 2 s stuck samples see it moving and it never backs off.
		Assert.True(BotsScene.Start(EGameModes.LastManStanding, EAiDifficulty.Medium));
		var bot = MatchScene.Bots.Single();
		var knight = MatchScene.Players.Single();
		bot.transform.position = new Vector3(17, 0, 0);
		knight.transform.position = new Vector3(-17, 0, 0);
		Engine.Frame();
		bot.PowerUpController.ForcePowerup(EPowerUp.Kamikaze);
		float distance = float.MaxValue;
		for (int i = 0; i < 156; i++)
		{
			Engine.Frame();
			float now = (bot.transform.position - knight.transform.position).magnitude;
			Assert.True(now <= distance + 0.001f, "backed off at " + i / 60f + " s: " + distance + " -> " + now);
			Assert.Equal(knight.transform.position, bot.Pathfinding.Path.Last());
			distance = now;
		}
		Assert.InRange(distance, 8f, 12f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G12_ABotCorneredAtTheMapEdgeFleesToASpotBesideIt()
	{
		// Pressed against the right edge by a knight on its left (the straight flee point off the map), the bot flees 5 units sideways, not to the far origin.
		Assert.True(BotsScene.Start(EGameModes.TeamDeathmatch, EAiDifficulty.Medium));
		var bot = MatchScene.Bots.Single();
		var knight = MatchScene.Players.Single();
		knight.HitByMedicGun(); // outlives the bot's sword
		bot.transform.position = new Vector3(20, 0, -6);
		knight.transform.position = new Vector3(16, 0, -6);
		var path = bot.Pathfinding.Path;
		Assert.True(MatchScene.RunUntil(() => path.Count > 0 && (path.Last() - knight.transform.position).magnitude < 0.1f, 1f));
		// It goes at the knight, then (after 1-2 s at its side) flees: the first move ending over 4.5 units off (its unstuck step is 4).
		Assert.True(MatchScene.RunUntil(() => path.Count > 0 && (path.Last() - bot.transform.position).magnitude > 4.5f, 5f));
		Assert.InRange((path.Last() - bot.transform.position).magnitude, 4.5f, 5.5f);
		Assert.InRange(path.Last().x - bot.transform.position.x, -1f, 1f);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G12_HardBotsTakeNoKillEnemyGoalAgainstAFarKnight()
	{
		// On Hard (no defence check) with no pickups, the picker sees the knight is over 5 units away and never adds KillEnemy.
		Assert.True(BotsScene.Start(EGameModes.LastManStanding, EAiDifficulty.Hard));
		var bot = MatchScene.Bots.Single();
		var knight = MatchScene.Players.Single();
		Assert.False(MatchScene.RunUntil(() => bot.GoalManager.CurrentSecondaryGoal is SG_KillEnemy, 2f));
		Assert.True((bot.transform.position - knight.transform.position).magnitude > 6f);
		Assert.Empty(Engine.Exceptions);
	}
}
