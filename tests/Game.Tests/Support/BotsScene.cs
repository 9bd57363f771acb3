// BotsScene: a local match of one keyboard player (at (-12, 0, -6)) against one bot (at (12, 0, -6)), with map content
// for the bots' job (helper "bots", G12). Start(mode, difficulty, extra map objects) = MatchScene.Prepare + the map rewritten
// with the extra objects + Launch. Map objects: PowerUpPoint(x, z[, special]); Wall(x, z0, z1) = one 1x1 block (layer
// IndestructibleWall) per tile from z0 to z1 at x. Power-up prefabs (Boots; Ninja and Sword upgrade, both on special points) are in the manager's list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BotsScene
{
	public static bool Start(EGameModes mode, EAiDifficulty bots, params SavedObject[] extra)
	{
		var map = MatchScene.Prepare(mode, 1, bots, 2);
		MatchScene.AddMap(map.mapScene, mode, map.teamGame, 2, extra);
		var point = Engine.NewPrefab("PowerUpPoint", typeof(PowerUpSpawnPoint));
		Engine.RegisterResource("Maps/PowerUpPoint", point);
		var special = Engine.NewPrefab("SpecialPowerUpPoint", typeof(PowerUpSpawnPoint));
		special.GetComponent<PowerUpSpawnPoint>().mIsSpecial = true;
		Engine.RegisterResource("Maps/SpecialPowerUpPoint", special);
		var block = Engine.NewPrefab("Block", typeof(BoxCollider));
		block.layer = (int)ELayer.IndestructibleWall;
		Engine.RegisterResource("Maps/Block", block);
		MatchScene.PowerUps.Add(PowerUp(EPowerUp.Boots));
		MatchScene.PowerUps.Add(PowerUp(EPowerUp.Ninja));
		MatchScene.PowerUps.Add(PowerUp(EPowerUp.Sword));
		if (!MatchScene.Launch()) return false;
		// Free-for-all modes shuffle the spawn points: the bot is put on the right, the player on the left.
		var bot = MatchScene.Bots.Single().transform;
		var player = MatchScene.Players.Single().transform;
		if (bot.position.x < 0) { var p = bot.position; bot.position = player.position; player.position = p; }
		return true;
	}

	static GameObject PowerUp(EPowerUp type)
	{
		var p = Engine.NewPrefab(type + "PowerUp", typeof(BoltEntity), typeof(SphereCollider), typeof(PowerUp));
		p.GetComponent<SphereCollider>().isTrigger = true;
		p.GetComponent<PowerUp>().mType = type;
		var visual = new GameObject("Visual");
		visual.transform.SetParent(p.transform, false);
		return p;
	}

	static SavedObject At(string resource, float x, float z) { return ModesScene.At(resource, new Vector3(x, 0, z)); }

	public static SavedObject PowerUpPoint(float x, float z, bool special = false) { return At(special ? "SpecialPowerUpPoint" : "PowerUpPoint", x, z); }

	public static SavedObject[] Wall(float x, int z0, int z1) { return Enumerable.Range(z0, z1 - z0 + 1).Select(z => At("Block", x, z + 0.5f)).ToArray(); }

	public static SavedObject[] Map(params IEnumerable<SavedObject>[] parts) { return parts.SelectMany(p => p).ToArray(); }
}
