/*
 * Builds a two-player team deathmatch with walls at chosen points and checks how walls and the
 * pathfinding grid behave. Drill, bomb and rail gun hits deactivate walls and free their grid
 * cells, while other walls stay. A temporary wall blocks its cell until it expires, without
 * changing the destroyed-wall percent. Walls at the map's edge keep their cell ids.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job G10: destructible walls break under hits and explosions, temporary walls come and go, the pathfinding grid follows.
public class G10_WallsTests
{
	/// <summary>
	/// Floors the world position and shifts it onto the grid: (4.5, 0.5) gives cell (25, 11), and
	/// (20.5, 10.5) gives (41, 21).
	/// </summary>
	static Vector2 Cell(float x, float z) { return new Vector2(Mathf.Floor(x) + 21, Mathf.Floor(z) + 11); }
	static bool Walkable(float x, float z) { return Pathfinder2D.Instance.IsTileWalkable(Cell(x, z)); }
	/// <summary>
	/// Single throws unless exactly one wall has that cell id, so each placed point must hold one
	/// wall.
	/// </summary>
	static GameObject WallAt(float x, float z) { return Object.FindObjectsOfType<DestructibleWall>().Single(w => w.mId == Cell(x, z)).gameObject; }

	static CharacterPlayer Start(params SavedObject[] walls)
	{
		Assert.True(WeaponsScene.Start(EGameModes.TeamDeathmatch, 2, m => m.AddRange(walls)));
		// Lets spawn invincibility run out before the test acts.
		Engine.Run(3.2f);
		// The lowest-id knight is the one the test drives.
		return MatchScene.Players.OrderBy(p => p.Id).First();
	}

	[Fact]
	public void G10_WallsBreakUnderTheDrillAndABombAndTempWallsGo()
	{
		var k = Start(WeaponsScene.At("Wall", 4.5f, 0.5f), WeaponsScene.At("Wall", -4.5f, 0.5f), WeaponsScene.At("Wall", 4.5f, 5.5f));
		var drilled = WallAt(4.5f, 0.5f); var bombed = WallAt(-4.5f, 0.5f); var far = WallAt(4.5f, 5.5f);
		Assert.False(Walkable(4.5f, 0.5f));
		k.PowerUpController.ForcePowerup(EPowerUp.Drill);
		WeaponsScene.Place(k, 3.6f, 0.5f);
		WeaponsScene.Attack(0.1f);
		Engine.Run(0.3f);
		Assert.False(drilled.activeSelf);
		Assert.True(Walkable(4.5f, 0.5f));
		Assert.Equal(k.Id, StatsManager.Instance.GetBestPlayerStat(EStats.WallDestroyed));
		k.PowerUpController.ForcePowerup(EPowerUp.BombSpawner);
		WeaponsScene.Place(k, -7f, 0.5f);
		WeaponsScene.Attack(0.1f);
		Engine.Run(1.5f);
		Assert.False(bombed.activeSelf);
		Assert.True(Walkable(-4.5f, 0.5f));
		Assert.True(far.activeSelf);
		Assert.False(Walkable(4.5f, 5.5f));
		Assert.True(WallManager.Instance.DestroyedWallPercent > 0.5f);
		WeaponsScene.Place(k, 0.5f, -5.5f);
		float broken = WallManager.Instance.DestroyedWallPercent;
		// Searches inactive children too, since no pickup gives this item.
		Assert.True(k.GetComponentsInChildren<WallCreator>(true)[0].Use()); // no pickup gives it: bots' WC_WallCreator use it so
		Assert.False(Walkable(0.5f, -5.5f));
		var temp = Object.FindObjectOfType<TempWall>();
		// Long enough for the temporary wall to expire and be destroyed.
		Engine.Run(10.5f);
		Assert.True(Walkable(0.5f, -5.5f));
		Assert.True(temp == null);
		// Equal to three decimals, so an expiring temporary wall is not counted as destroyed.
		Assert.Equal(broken, WallManager.Instance.DestroyedWallPercent, 3);
		Assert.Empty(Engine.Exceptions);
	}

	// Ids are the grid cell under the wall, up to the last cell (41, 21) of the arena; a temporary wall takes the cell under the
	// knight, z included.
	[Fact]
	public void G10_WallsAtTheMapEdgeKeepTheirCell()
	{
		var k = Start(WeaponsScene.At("Wall", 20.5f, 10.5f), WeaponsScene.At("Wall", 20.5f, 9.5f));
		var edge = WallAt(20.5f, 10.5f);
		Assert.Equal(new Vector2(41, 21), edge.GetComponent<DestructibleWall>().mId);
		k.PowerUpController.ForcePowerup(EPowerUp.RailGun);
		WeaponsScene.Place(k, 17f, 10.5f);
		WeaponsScene.Attack(0.1f);
		Engine.Run(0.5f);
		Assert.False(edge.activeSelf);
		Assert.True(WallAt(20.5f, 9.5f).activeSelf);
		Assert.True(Walkable(20.5f, 10.5f));
		// Flooring z = -10.8 gives -11, which lands on grid row 0.
		WallManager.Instance.AddTempWall(new Vector3(20.7f, 0, -10.8f));
		Assert.False(Walkable(20.5f, -10.5f));
		Assert.Equal(new Vector2(41, 0), Object.FindObjectOfType<TempWall>().GetComponent<DestructibleWall>().mId);
		Assert.Empty(Engine.Exceptions);
	}
}
