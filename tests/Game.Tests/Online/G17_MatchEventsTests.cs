/*
 * Two tests send match gameplay events through Bolt's event API and check how they change the
 * running match. The first starts a two-player Grail match and sends a forced move, a spawn-point
 * shuffle, a spawn removal, a weapon swing and a freeze, then a death and a respawn, then a final
 * score and a server-only ninja request. Each batch of events is delivered by frames before its
 * effects are asserted. The second sends one round-won event per Last Man Standing round and
 * follows the restarts until the game ends. Both tests require that no engine exception was
 * raised.
 */
using System.Linq;
using Bolt;
using UnityEngine;
using Xunit;

// Job G17: the match's gameplay events, sent through the Bolt stand-in as the server raises them, are handled by
// PlayerGlobalEvents / ServerGlobalEvents and change the match as their handlers say.
public class G17_MatchEventsTests
{
	/// <summary>
	/// Each batch of events is sent first and asserted only after these two frames.
	/// </summary>
	static void Deliver() { Engine.Frame(); Engine.Frame(); }

	[Fact]
	public void G17_GameplayEventsThroughBoltMoveFreezeSwingKillRespawnScoreAndSpawnNinjas()
	{
		// Four spawn points are requested so that the map holds SpawnId 1 to 4, which means the
		// shuffle of id 3 and the removal of id 4 both have a target.
		Assert.True(MatchScene.Start(EGameModes.Grail, 2, EAiDifficulty.None, 4));
		// Prepare sets characterType to the player index, so skin 0 is the keyboard player and
		// skin 1 is the first pad.
		var blue = MatchScene.Players.Single(c => c.SkinId == 0);
		var red = MatchScene.Players.Single(c => c.SkinId == 1);

		var move = ForceEntityPosition.Create(GlobalTargets.Everyone);
		move.entity = red.entity; move.position = new Vector3(3, 0, 2);
		move.Send();
		var shuffle = ShuffleSpawnPositionNotification.Create(GlobalTargets.Everyone);
		shuffle.spawnPointId = 3; shuffle.newPosition = new Vector3(5, 9, -4); shuffle.newRotation = new Vector3(0, 90, 0);
		shuffle.Send();
		var empty = RemoveEmptySpawnsNotification.Create(GlobalTargets.Everyone);
		empty.spawnId = 4;
		empty.Send();
		var swing = StartWeaponUseResponse.Create(GlobalTargets.Everyone);
		swing.character = red.entity;
		swing.Send();
		var freeze = FreezePlayerNotification.Create(GlobalTargets.Everyone);
		freeze.player = blue.entity;
		freeze.Send();
		Deliver();
		Assert.Equal(new Vector3(3, 0, 2), red.transform.position);
		var spawn3 = SpawnPointManager.Instance.GetSpawnTransform(3);
		// The height is dropped: the sent (5, 9, -4) is expected back as (5, 0, -4).
		Assert.Equal(new Vector3(5, 0, -4), spawn3.position);
		Assert.Equal(90f, spawn3.rotation.eulerAngles.y, 3);
		// The removed spawn point stays in the manager but its object is deactivated.
		Assert.False(SpawnPointManager.Instance.GetSpawnTransform(4).gameObject.activeSelf);
		Assert.True(blue.IsFrozen);
		Assert.True(red.PowerUpController.CurrentWeapon.IsBeingUsed);

		var death = PlayerDeathResponse.Create(GlobalTargets.Everyone);
		death.dead = red.entity; death.killer = blue.entity; death.timestamp = BoltNetwork.serverTime;
		death.Send();
		Deliver();
		Assert.False(red.IsAlive);
		var respawn = PlayerRespawnResponse.Create(GlobalTargets.Everyone);
		respawn.respawningPlayer = red.entity;
		respawn.Send();
		Deliver();
		Assert.True(red.IsAlive);

		var final = FinalScoreNotification.Create(GlobalTargets.Everyone);
		final.character = red.entity; final.score = 7;
		final.Send();
		// Unlike the other events, this one is addressed only to the server.
		var ninjas = NinjaSpawnRequest.Create(GlobalTargets.OnlyServer);
		ninjas.ninjasOwner = red.entity; ninjas.spawnPosition = Vector3.zero;
		ninjas.Send();
		// A full second of frames is run here, not just two, so the four ninjas have time to
		// appear.
		Engine.Run(1f);
		Assert.Equal(7, red.Score);
		Assert.Contains(CharacterManager.Instance.GetCharactersOrderedByScore(), d => d.score == 7);
		Assert.Equal(4, Object.FindObjectsOfType<Ninja>().Count(n => n.Owner == red));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G17_LastManStandingRoundEventsScoreTheWinnerRestartTheRoundAndEndTheGame()
	{
		Assert.True(MatchScene.Start(EGameModes.LastManStanding, 2));
		var blue = MatchScene.Players.Single(c => c.SkinId == 0);
		var red = MatchScene.Players.Single(c => c.SkinId == 1);
		// The round count is read from the level objective, so the loop covers every round.
		var rounds = ((LastManStandingLevelObjective)LevelManager.Instance.Objective).numberOfRounds;
		for (int round = 1; round <= rounds; round++)
		{
			var won = RoundFinishedNotification.Create(GlobalTargets.Everyone);
			won.winner = blue.entity;
			won.Send();
			Deliver();
			// The score equals the round number, so each RoundFinished event adds exactly one
			// point to the winner.
			Assert.Equal(round, blue.Score);
			// After the last round no restart is expected, and the test goes straight to waiting
			// for the game to finish.
			if (round < rounds)
			{
				// The server restarts the round: the winner is put down and both knights play on.
				Assert.True(MatchScene.RunUntil(() => !blue.IsAlive, 3f));
				Assert.True(MatchScene.RunUntil(() => blue.IsAlive && red.IsAlive, 8f));
			}
		}
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 3f));
		Assert.Empty(Engine.Exceptions);
	}
}
