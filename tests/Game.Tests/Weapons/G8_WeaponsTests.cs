using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// Job G8: the weapons and map hazards in a running match: a hit kills, freezes or is warded off as each one's code says, and
// the kill is counted.
public class G8_WeaponsTests
{
	// The keyboard's knight first, then the others by team (the keyboard's team first).
	static CharacterPlayer[] Knights(int n)
	{
		var me = MatchScene.Players.Single(p => p.PlayerControls.Controls is KeyboardControls);
		var k = MatchScene.Players.OrderBy(p => p != me).ThenBy(p => p.TeamId != me.TeamId).ToArray();
		Assert.Equal(n, k.Length);
		Engine.Run(3.2f); // spawn invincibility over
		return k;
	}

	static void PadAttack(Character c)
	{
		var pad = ((GamepadControls)((CharacterPlayer)c).PlayerControls.Controls).Data.gamepadDevice;
		MenuScene.Press(pad, InputControlType.Action1, 0.2f, 0.2f);
	}

	// The keyboard's knight faces +x with the weapon forced on it (as arms race does; the sword's kill runs in G7) and attacks for `hold` seconds; the enemy
	// stands dx away on x (the minigun aims by the Weapon bone of the scaffold's skin, which points its bullets to -x).
	[Theory]
	[InlineData(EPowerUp.Bow, 3f, 0.1f)]
	[InlineData(EPowerUp.Crossbow, 3f, 0.1f)]
	[InlineData(EPowerUp.Boomerang, 2f, 0.1f)]
	[InlineData(EPowerUp.BombSpawner, 1.5f, 0.1f)]
	[InlineData(EPowerUp.Cannon, 3f, 0.1f)]
	[InlineData(EPowerUp.Minigun, -3f, 1f)]
	[InlineData(EPowerUp.RailGun, 5f, 0.1f)]
	[InlineData(EPowerUp.LightningStaff, 3f, 0.1f)]
	[InlineData(EPowerUp.Drill, 0.6f, 0.1f)]
	public void G8_EachWeaponKillsTheEnemyInItsLineOfFire(EPowerUp weapon, float dx, float hold)
	{
		Assert.True(WeaponsScene.Start(EGameModes.TeamDeathmatch, 2));
		var k = Knights(2);
		k[0].PowerUpController.ForcePowerup(weapon);
		Assert.Equal(weapon, k[0].PowerUpController.CurrentWeapon.WeaponType);
		WeaponsScene.Place(k[0], 0, 0); WeaponsScene.Place(k[1], dx, 0);
		WeaponsScene.Attack(hold);
		MatchScene.RunUntil(() => !k[1].IsAlive, 4f);
		Assert.False(k[1].IsAlive);
		Assert.Equal(k[0].Id, StatsManager.Instance.GetBestPlayerStat(EStats.Kill));
		Assert.Empty(Engine.Exceptions);
	}

	// The medic gun makes the closest teammate invincible while it is held; a sword then hits it in vain.
	[Fact]
	public void G8_MedicGunProtectsATeammateFromTheEnemySword()
	{
		Assert.True(WeaponsScene.Start(EGameModes.TeamDeathmatch, 3));
		var k = Knights(3); // the medic, its teammate, the enemy
		k[0].PowerUpController.ForcePowerup(EPowerUp.MedicGun);
		WeaponsScene.Place(k[0], -4, 0); WeaponsScene.Place(k[1], 0, 0); WeaponsScene.Place(k[2], -0.6f, 0);
		Engine.SetKey(KeyCode.Space, true);
		Engine.Run(0.3f);
		Assert.True(k[1].ProtectedByGun);
		PadAttack(k[2]);
		Assert.True(k[1].IsAlive);
		Engine.SetKey(KeyCode.Space, false);
		Engine.Run(1f);
		Assert.False(k[1].ProtectedByGun);
		PadAttack(k[2]);
		MatchScene.RunUntil(() => !k[1].IsAlive, 2f);
		Assert.False(k[1].IsAlive);
		Assert.Empty(Engine.Exceptions);
	}

	// A bomb thrown at a wall less than a unit ahead lies one unit in front of the thrower, at ground height, with only a small push.
	[Fact]
	public void G8_BombThrownAtACloseWallLiesOneUnitAhead()
	{
		Assert.True(WeaponsScene.Start(EGameModes.TeamDeathmatch, 2, m => m.Add(WeaponsScene.At("Edge", 5.4f, 2))));
		var k = Knights(2);
		k[0].PowerUpController.ForcePowerup(EPowerUp.BombSpawner);
		WeaponsScene.Place(k[0], 4, 2); WeaponsScene.Place(k[1], -8, -4);
		Engine.SetKey(KeyCode.Space, true);
		Assert.True(MatchScene.RunUntil(() => Object.FindObjectOfType<Bomb>() != null, 1f));
		Engine.SetKey(KeyCode.Space, false);
		Engine.Run(0.25f); // the fuse burns 1 s
		Assert.InRange(Vector3.Distance(new Vector3(5, 0, 2), Object.FindObjectOfType<Bomb>().transform.position), 0f, 0.3f);
		Assert.Empty(Engine.Exceptions);
	}

	// The keyboard knight's boomerang thrown at an indestructible wall stops there instead of flying on through it.
	[Fact]
	public void G8_BoomerangStopsAtAnIndestructibleWall()
	{
		Assert.True(WeaponsScene.Start(EGameModes.TeamDeathmatch, 2, m => m.Add(WeaponsScene.At("Edge", 3, 0))));
		var k = Knights(2);
		k[0].PowerUpController.ForcePowerup(EPowerUp.Boomerang);
		WeaponsScene.Place(k[0], 0, 0); WeaponsScene.Place(k[1], -8, -4);
		float farthest = float.MinValue;
		Engine.SetKey(KeyCode.Space, true);
		Engine.Frame();
		Engine.SetKey(KeyCode.Space, false);
		MatchScene.RunUntil(() => { var b = Object.FindObjectOfType<Boomerang>(); if (b != null) farthest = Mathf.Max(farthest, b.transform.position.x); return false; }, 1f);
		Assert.InRange(farthest, 1.5f, 2.5f); // reached the wall (its face at x = 2.5) and went no farther
		Assert.Empty(Engine.Exceptions);
	}

	// The map hazards: a flamethrower burns the knight in front of it, the ice ballista of team 1 freezes the enemy it aims at.
	[Fact]
	public void G8_FlamethrowerBurnsAndIceBallistaFreezes()
	{
		Assert.True(WeaponsScene.Start(EGameModes.TeamDeathmatch, 2, m =>
		{
			m.Add(WeaponsScene.At("Flamethrower", -10, 6));
			m.Add(WeaponsScene.At("IceBallista", 10, -8, "BallistaTeamId", 1));
			m.Add(WeaponsScene.At("Edge", 10, 0));
		}));
		var k = Knights(2);
		WeaponsScene.Place(k[0], -7, 6); WeaponsScene.Place(k[1], 10, -4);
		bool frozen = false, burnt = false;
		MatchScene.RunUntil(() => (frozen |= k[1].IsFrozen) & (burnt |= !k[0].IsAlive), 12f);
		Assert.True(burnt);
		Assert.True(frozen);
		Assert.Empty(Engine.Exceptions);
	}
}
