using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Job G9: power-ups spawn from the weighted bags at their spawn points, a knight picks one up and it takes effect.
public class G9_PowerUpsTests
{
	static readonly Vector3[] Standard = { new Vector3(-6.5f, 0, 8.5f), new Vector3(-2.5f, 0, 8.5f), new Vector3(2.5f, 0, 8.5f), new Vector3(6.5f, 0, 8.5f) };
	static readonly Vector3[] Special = { new Vector3(-6.5f, 0, -9.5f), new Vector3(-2.5f, 0, -9.5f), new Vector3(2.5f, 0, -9.5f), new Vector3(6.5f, 0, -9.5f) };

	static CharacterPlayer[] Start(int players, params SavedObject[] extra) { return Start(players, EAiDifficulty.None, extra); }
	static CharacterPlayer[] Start(int players, EAiDifficulty bots, params SavedObject[] extra)
	{
		Assert.True(WeaponsScene.Start(EGameModes.TeamDeathmatch, players, m =>
		{
			m.AddRange(Standard.Select(p => WeaponsScene.At("PowerUpSpawn", p.x, p.z)));
			m.AddRange(Special.Select(p => WeaponsScene.At("PowerUpSpawnSpecial", p.x, p.z)));
			m.AddRange(extra);
		}, bots));
		Engine.Run(3.2f);
		return MatchScene.Players.OrderBy(p => p.Id).ToArray();
	}

	static PowerUp[] Live(EPowerUp type) { return Object.FindObjectsOfType<PowerUp>().Where(p => p.mType == type && !p.IsFixed && p.IsAvailable).ToArray(); }

	// The power-up manager puts one of the type on a free point; the knight walks onto it.
	static void Pick(Character c, EPowerUp type)
	{
		var before = Live(type);
		PowerUpManager.Instance.SpawnCustomPowerUp(type);
		var p = Live(type).Except(before).Single();
		WeaponsScene.Place(c, p.transform.position.x, p.transform.position.z);
		Engine.Run(0.1f);
		Assert.False(p.IsAvailable);
	}

	[Fact]
	public void G9_PowerUpsSpawnAtTheirPointsAndAKnightPicksOneUp()
	{
		var k = Start(2);
		Assert.True(MatchScene.RunUntil(() => Object.FindObjectsOfType<PowerUp>().Count(p => p.IsAvailable) >= 3, 14f));
		var spawned = Object.FindObjectsOfType<PowerUp>().Where(p => p.IsAvailable).ToArray();
		foreach (var p in spawned)
			Assert.Contains(p.transform.position, p.IsSpecial ? Special : Standard);
		Assert.All(spawned.Where(p => !p.IsSpecial), p => Assert.Contains(p.mType, new[] { EPowerUp.Boots, EPowerUp.Shield }));
		Assert.Contains(spawned, p => p.IsSpecial);
		var pick = spawned.First(p => !p.IsSpecial);
		WeaponsScene.Place(k[0], pick.transform.position.x, pick.transform.position.z);
		Engine.Run(1.2f);
		Assert.Contains(k[0].PowerUpController.PowerUps, p => p.mType == pick.mType);
		Assert.True(pick == null || !pick.gameObject.activeInHierarchy); // cleared a second after the pickup (pooled types go back to the pool)
		Assert.Empty(Engine.Exceptions);
	}

	// Sword, bow and shield pickups run in the tests below; the other weapons take the bow's or the crossbow's path (G8 fires each).
	[Theory]
	[InlineData(EPowerUp.Crossbow)] [InlineData(EPowerUp.Boots)] [InlineData(EPowerUp.Horse)] [InlineData(EPowerUp.Kamikaze)]
	[InlineData(EPowerUp.Ninja)] [InlineData(EPowerUp.FreezeAll)] [InlineData(EPowerUp.ResetAll)]
	public void G9_EachPowerUpTakesEffect(EPowerUp type)
	{
		var k = Start(2);
		var pc = k[0].PowerUpController;
		k[1].PowerUpController.ForcePowerup(EPowerUp.Shield);
		WeaponsScene.Place(k[1], 8, 0);
		float speed = k[0].PlayerControls.CurrentSpeed;
		Pick(k[0], type);
		Engine.Run(0.5f);
		switch (type)
		{
			case EPowerUp.Boots: Assert.Equal(1, pc.BootsCount); Assert.True(k[0].PlayerControls.CurrentSpeed > speed); break;
			case EPowerUp.Horse: Assert.True(pc.IsHorseActive); Assert.True(k[0].PlayerControls.CurrentSpeed > speed); break;
			case EPowerUp.Kamikaze: Assert.True(pc.IsKamikazeActive); MatchScene.RunUntil(() => !k[0].IsAlive, 4f); Assert.False(k[0].IsAlive); break;
			case EPowerUp.Ninja: Assert.Equal(4, Object.FindObjectsOfType<Ninja>().Count(n => n.IsAlive && n.Owner == k[0])); break;
			case EPowerUp.FreezeAll: Assert.True(k[1].IsFrozen); Assert.False(k[0].IsFrozen); break;
			case EPowerUp.ResetAll: Assert.False(k[1].PowerUpController.HasShield); break;
			default: Assert.Equal(type, pc.CurrentWeapon.WeaponType); Assert.Equal(1, pc.CurrentWeaponLevel); break;
		}
		Assert.Empty(Engine.Exceptions);
	}

	// Weapon levels: each sword pickup raises the sword to its cap of 3; a second bow makes it explosive; a second mount is the
	// unicorn; the endless stand gives the medium sword and stays.
	[Fact]
	public void G9_WeaponLevelsRiseToTheirCaps()
	{
		var k = Start(2, WeaponsScene.At("InfiniteSword2", 0.5f, 4.5f), WeaponsScene.At("Wall", 4.5f, 0.5f));
		var pc = k[0].PowerUpController;
		var levels = new List<int>();
		for (int i = 0; i < 3; i++) { Pick(k[0], EPowerUp.Sword); levels.Add(pc.CurrentWeaponLevel); }
		Assert.Equal(new[] { 2, 3, 3 }, levels);
		Pick(k[0], EPowerUp.Bow); Pick(k[0], EPowerUp.Bow);
		Assert.Equal(2, pc.CurrentWeaponLevel);
		WeaponsScene.Place(k[0], 1, 0.5f);
		WeaponsScene.Attack(0.1f);
		Engine.Run(1f);
		Assert.Equal(6f, pc.CurrentWeapon.Damage);
		Assert.False(Object.FindObjectsOfType<DestructibleWall>().Any());
		Pick(k[0], EPowerUp.Horse); Pick(k[0], EPowerUp.Horse);
		Assert.True(pc.state.hasUnicorn);
		WeaponsScene.Place(k[0], 0.5f, 4.5f);
		Engine.Run(0.2f);
		Assert.Equal(EPowerUp.Sword, pc.CurrentWeaponType);
		Assert.Equal(2, pc.CurrentWeaponLevel);
		Assert.True(Object.FindObjectOfType<InfiniteFixedPowerUp>().IsAvailable);
		Assert.Empty(Engine.Exceptions);
	}

	// A bot's ninjas count as its own until they die.
	[Fact]
	public void G9_ABotsNinjasLeaveItWhenTheyDie()
	{
		Start(1, EAiDifficulty.Easy);
		var bot = MatchScene.Bots.First();
		Pick(bot, EPowerUp.Ninja);
		Engine.Run(0.5f);
		Assert.Equal(4, bot.NinjasOwned.Count);
		bot.NinjasOwned[0].Kill(true);
		Engine.Run(0.2f);
		Assert.Equal(3, bot.NinjasOwned.Count);
		Assert.Empty(Engine.Exceptions);
	}

	// Two knights reach the same power-up in the same step: one gets it, the other nothing.
	[Fact]
	public void G9_TwoKnightsOnOnePowerUpOnlyOneGetsIt()
	{
		var k = Start(2);
		PowerUpManager.Instance.SpawnCustomPowerUp(EPowerUp.Shield);
		var p = Live(EPowerUp.Shield).Single();
		WeaponsScene.Place(k[0], p.transform.position.x - 0.3f, p.transform.position.z);
		WeaponsScene.Place(k[1], p.transform.position.x + 0.3f, p.transform.position.z);
		Engine.Run(0.5f);
		Assert.Equal(1, k.Count(c => c.PowerUpController.HasShield));
		Assert.Empty(Engine.Exceptions);
	}

	// A fixed stand goes off when taken and comes back after its respawn time (4.5 to 7.5 s, then 0.6 s of flashing).
	[Fact]
	public void G9_FixedPowerUpRespawns()
	{
		var k = Start(2, WeaponsScene.At("FixedShield", -4.5f, 2.5f));
		var stand = Object.FindObjectOfType<FixedPowerUp>();
		Assert.True(stand.IsAvailable);
		WeaponsScene.Place(k[0], -4.5f, 2.5f);
		Engine.Run(0.2f);
		Assert.True(k[0].PowerUpController.HasShield);
		Assert.False(stand.IsAvailable);
		WeaponsScene.Place(k[0], 0, 0);
		Engine.Run(4.3f);
		Assert.False(stand.IsAvailable);
		Assert.True(MatchScene.RunUntil(() => stand.IsAvailable, 4f));
		Assert.Empty(Engine.Exceptions);
	}
}
