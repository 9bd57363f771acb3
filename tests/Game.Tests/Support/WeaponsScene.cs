// WeaponsScene: weapons, projectiles, power-ups, walls and map hazards on top of MatchScene (test scaffold, jobs G8–G10).
//   Start(mode, players, map, bots)  MatchScene.Prepare (4 spawn points when bots come) + AddAll + the map's extra content from
//                                    map(list) (objects made with At(resource, x, z[, key, value...])) + MatchScene.Launch.
//   AddAll()                         after MatchScene.Prepare: AllWeapons on the player knight, the projectile prefabs, the weapon
//                                    managers, wall explosions and the temp wall, power-up prefabs (MatchScene.PowerUps), map resources:
//                                    "Wall" (destructible), "Edge" (indestructible), "PowerUpSpawn", "PowerUpSpawnSpecial", "FixedShield",
//                                    "InfiniteSword2", "Flamethrower", "IceBallista" (team in data "BallistaTeamId").
//   AllWeapons(knightPrefab)         a child per weapon a player knight can be given (all but the sword, which MatchScene adds).
//   Place(c, x, z)                   puts a knight there facing +x;  Attack(seconds) holds the keyboard's attack (player 0).
using System;
using System.Collections.Generic;
using System.Linq;
using Bolt;
using UnityEngine;

/// <summary>
/// Builds every weapon, projectile, map-piece and power-up prefab a match needs, then starts the
/// match around them. MatchScene.Prepare must run first, because AddAll reads the player knight and
/// the network FX requester from MatchScene.Prefabs. Each prefab is filed where its users look for
/// it: MatchScene.Prefabs together with BoltNetwork.RegisterPrefab for networked entities, "Maps/"
/// resources for map pieces, and MatchScene.PowerUps for the power-up list. The managers, the temp
/// wall and the wall explosions need the common-objects root, so AddAll only subscribes Managers to
/// MatchScene.ExtraCommonObjects and MatchScene creates them when it raises that event. Fx is the
/// shared trail prefab, and AddAll sets it before any projectile refers to it.
/// </summary>
public static class WeaponsScene
{
	/// <summary>
	/// Particle prefab used as the trail of arrows, boomerangs, cannon balls, lightning bolts and
	/// ice arrows; it stays null until AddAll runs.
	/// </summary>
	public static GameObject Fx;

	public static bool Start(EGameModes mode, int players, Action<List<SavedObject>> map = null, EAiDifficulty bots = EAiDifficulty.None)
	{
		// Spawn points are only asked for when bots play: any difficulty other than None gives 4,
		// None gives 0.
		var meta = MatchScene.Prepare(mode, players, bots, bots == EAiDifficulty.None ? 0 : 4);
		Time.fixedDeltaTime = 1f / 60f; // the project's physics step: one per frame (the ice arrow's end check needs it to move every Update)
		AddAll();
		var extra = new List<SavedObject>();
		// With no map callback the extra list stays empty, so AddMap gets an empty array and the
		// map has no added content.
		map?.Invoke(extra);
		// Runs after AddAll so the resources that At names, such as "Maps/Wall", are already
		// registered when the map is built.
		MatchScene.AddMap(meta.mapScene, mode, meta.teamGame, meta.numberOfPlayers, extra.ToArray());
		// The result is MatchScene.Launch's success flag, passed through unchanged for the test to
		// assert.
		return MatchScene.Launch();
	}

	/// <summary>
	/// Every object is placed on the ground plane (y = 0); data is passed through as the key, value
	/// pairs described above.
	/// </summary>
	public static SavedObject At(string resource, float x, float z, params object[] data) { return ModesScene.At(resource, new Vector3(x, 0, z), data); }

	/// <summary>
	/// The knight needs a Rigidbody, or GetComponent returns null and the velocity write throws.
	/// </summary>
	public static void Place(Character c, float x, float z)
	{
		c.transform.position = new Vector3(x, 0, z);
		c.transform.rotation = Quaternion.identity;
		// Clearing velocity stops earlier movement from carrying the knight off the spot just set.
		c.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}

	/// <summary>
	/// The key is held for the given engine time, and one extra frame after the release lets the
	/// game read the key-up.
	/// </summary>
	public static void Attack(float seconds)
	{
		Engine.SetKey(KeyCode.Space, true);
		Engine.Run(seconds);
		Engine.SetKey(KeyCode.Space, false);
		Engine.Frame();
	}

	static GameObject Prefab(string name, params Type[] components) { return Engine.NewPrefab(name, components); }
	static GameObject Child(GameObject parent, string name, params Type[] components) { return MatchScene.Obj(name, parent.transform, components); }
	static GameObject Sprite(GameObject parent) { return Child(parent, "Sprite", typeof(MeshRenderer), typeof(tk2dSprite)); }
	/// <summary>
	/// Size means radius for a sphere and the edge length on all three axes for a box, so 1.2 gives
	/// a 1.2 × 1.2 × 1.2 box; any other collider type only becomes a trigger.
	/// </summary>
	static T Trigger<T>(GameObject g, float size) where T : Collider
	{
		var c = g.AddComponent<T>();
		c.isTrigger = true;
		if (c is SphereCollider s) s.radius = size;
		if (c is BoxCollider b) b.size = Vector3.one * size;
		return c;
	}
	/// <summary>
	/// Projectiles fly flat, so their body ignores gravity.
	/// </summary>
	static GameObject Body(GameObject g) { g.AddComponent<Rigidbody>().useGravity = false; return g; }
	/// <summary>
	/// BoltEntity is put first in the component list, and the same object is stored both in
	/// MatchScene.Prefabs under id.Value and in Bolt's registry, so either lookup finds it.
	/// </summary>
	static GameObject Entity(PrefabId id, string name, params Type[] components)
	{
		var g = Prefab(name, components.Prepend(typeof(BoltEntity)).ToArray());
		MatchScene.Prefabs[id.Value] = g;
		BoltNetwork.RegisterPrefab(id, g);
		return g;
	}

	public static void AddAll()
	{
		// Created before Projectiles, which copies this reference into the trail fields.
		Fx = Prefab("Fx", typeof(ParticleSystem));
		var fxRequester = MatchScene.Prefabs[BoltPrefabs.NetworkFXRequester.Value];
		// A RemoteFXTriggerer is added only when the requester prefab lacks one, so a second
		// AddAll does not add another.
		if (fxRequester.GetComponent<RemoteFXTriggerer>() == null) fxRequester.AddComponent<RemoteFXTriggerer>();
		AllWeapons(MatchScene.Prefabs[BoltPrefabs.Player.Value]);
		Projectiles();
		MapPieces();
		PowerUps();
		// Each AddAll call adds another subscription; the managers are built only when MatchScene
		// raises the event.
		MatchScene.ExtraCommonObjects += Managers;
	}

	// Every weapon as a child of the knight, as PowerUpControllerPlayer collects them at its first reset.
	public static void AllWeapons(GameObject k)
	{
		// These eight weapons get nothing beyond what MatchScene.AddWeapon creates; the three
		// below need extra colliders or children.
		foreach (var t in new[] { typeof(Bow), typeof(Crossbow), typeof(BoomerangThrower), typeof(BombSpawner), typeof(Cannon), typeof(RailGun),
			typeof(LightningStaff), typeof(WallCreator) })
			MatchScene.AddWeapon(k, t);
		// The drill reaches through a 1.2-unit trigger box on its own weapon object.
		Trigger<BoxCollider>(MatchScene.AddWeapon(k, typeof(Drill)), 1.2f);
		var minigun = MatchScene.AddWeapon(k, typeof(Minigun));
		Child(minigun, "MinigunShootFx1", typeof(ParticleSystem)); Child(minigun, "MinigunShootFx2", typeof(ParticleSystem));
		var beam = Child(MatchScene.AddWeapon(k, typeof(MedicGun)), "Beam", typeof(MedicGunBeam));
		// With playOnAwake off, the beam's particles do not start just because the knight is
		// spawned.
		Child(beam, "Particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>().playOnAwake = false;
	}

	static void Projectiles()
	{
		// Both arrow kinds share one setup; only the prefab name follows the id.
		foreach (var id in new[] { BoltPrefabs.Arrow, BoltPrefabs.CrossbowArrow })
		{
			var a = Body(Entity(id, id == BoltPrefabs.Arrow ? "Arrow" : "CrossbowArrow", typeof(Arrow)));
			Trigger<SphereCollider>(a, 0.2f); Sprite(a);
			a.GetComponent<Arrow>().mTrailFxPrefab = Fx;
		}
		var boomerang = Body(Entity(BoltPrefabs.Boomerang, "Boomerang", typeof(Boomerang)));
		Trigger<SphereCollider>(boomerang, 0.4f); Sprite(boomerang);
		boomerang.GetComponent<Boomerang>().mTrailFxPrefab = Fx;
		// Bombs and cannon balls move through a CharacterController, so they get no free body and
		// no trigger sphere.
		var bomb = Entity(BoltPrefabs.Bomb, "Bomb", typeof(CharacterController), typeof(Bomb));
		Sprite(bomb); Child(bomb, "Spark");
		var ball = Entity(BoltPrefabs.CannonBall, "CannonBall", typeof(CharacterController), typeof(CannonBall));
		Sprite(ball);
		ball.GetComponent<CannonBall>().trailPrefab = Fx;
		var bullet = Body(Entity(BoltPrefabs.MinigunBullet, "MinigunBullet", typeof(MinigunBullet)));
		Trigger<SphereCollider>(bullet, 0.15f); Sprite(bullet);
		var bolt = Body(Entity(BoltPrefabs.LightningBolt, "LightningBolt", typeof(LightningBolt)));
		Trigger<SphereCollider>(bolt, 0.3f);
		bolt.GetComponent<LightningBolt>().boltTrailFx = Fx;
		var ice = Body(Entity(BoltPrefabs.IceArrow, "IceArrow", typeof(IceArrow)));
		Trigger<SphereCollider>(ice, 0.2f); Sprite(ice); Child(ice, "Glow", typeof(ParticleSystem));
		ice.GetComponent<IceArrow>().mTrailFxPrefab = Fx;
	}

	// What a map's content names (MapLoader loads "Maps/" + name).
	static void MapPieces()
	{
		// The collider, layer and "Wall" tag sit on the Block child, not on the root the map
		// instantiates.
		var wall = Prefab("Wall");
		var block = Child(wall, "Block", typeof(BoxCollider), typeof(DestructibleWall));
		block.layer = (int)ELayer.DestructibleWall; block.tag = "Wall";
		Child(wall, "Shadow");
		Engine.RegisterResource("Maps/Wall", wall);
		var edge = Prefab("Edge", typeof(BoxCollider));
		edge.layer = (int)ELayer.IndestructibleWall;
		Engine.RegisterResource("Maps/Edge", edge);
		Engine.RegisterResource("Maps/PowerUpSpawn", Prefab("PowerUpSpawn", typeof(PowerUpSpawnPoint)));
		var special = Prefab("PowerUpSpawnSpecial", typeof(PowerUpSpawnPoint));
		// The flag is the only difference between the two spawn-point resources.
		special.GetComponent<PowerUpSpawnPoint>().mIsSpecial = true;
		Engine.RegisterResource("Maps/PowerUpSpawnSpecial", special);
		Engine.RegisterResource("Maps/FixedShield", Stand<FixedPowerUp>("FixedShield", EPowerUp.Shield));
		var infinite = Stand<InfiniteFixedPowerUp>("InfiniteSword2", EPowerUp.Sword);
		infinite.GetComponent<InfiniteFixedPowerUp>().mLevel = 2;
		Engine.RegisterResource("Maps/InfiniteSword2", infinite);
		// Unlike the projectiles, the flamethrower and the ballista carry a BoltEntity but are
		// registered only as map resources, not in MatchScene.Prefabs or with Bolt.
		var flame = Prefab("Flamethrower", typeof(BoltEntity), typeof(BoxCollider), typeof(Flamethrower));
		flame.GetComponent<BoxCollider>().isTrigger = true;
		Child(Child(flame, "FireFx"), "Fire", typeof(ParticleSystem)); Child(Child(flame, "SmokeFx"), "Smoke", typeof(ParticleSystem));
		Child(flame, "Eyes", typeof(MeshRenderer), typeof(tk2dSprite)); Child(flame, "Anim", typeof(Animation), typeof(SmoothMoves.BoneAnimation));
		Engine.RegisterResource("Maps/Flamethrower", flame);
		var ballista = Prefab("IceBallista", typeof(BoltEntity), typeof(IceBallista));
		Child(ballista, "Anim", typeof(Animation), typeof(SmoothMoves.BoneAnimation)); Child(ballista, "IceFx", typeof(ParticleSystem));
		Engine.RegisterResource("Maps/IceBallista", ballista);
	}

	/// <summary>
	/// Shared by the shield and sword stands: a 0.8-radius trigger, the power-up type, and the on,
	/// off and visual children.
	/// </summary>
	static GameObject Stand<T>(string name, EPowerUp type) where T : FixedPowerUp
	{
		var g = Prefab(name, typeof(BoltEntity), typeof(T));
		Trigger<SphereCollider>(g, 0.8f);
		g.GetComponent<T>().mType = type;
		Child(g, "StandOn"); Child(g, "StandOff"); Child(g, "PowerUpVisual");
		return g;
	}

	// One prefab per power-up type the bags draw from (PowerUpManager.mPowerUpPrefabsList).
	static void PowerUps()
	{
		foreach (EPowerUp type in Enum.GetValues(typeof(EPowerUp)))
		{
			// Wall creator and minigun get no power-up prefab, so the bags never receive them.
			if (type == EPowerUp.WallCreator || type == EPowerUp.Minigun) continue;
			// Freeze-all and reset-all get their own classes; every other type uses the plain
			// PowerUp.
			var c = type == EPowerUp.FreezeAll ? typeof(FreezeAllPowerUp) : type == EPowerUp.ResetAll ? typeof(ResetAllPowerUp) : typeof(PowerUp);
			// Names follow the enum member, so Boots becomes "PowerUp_Boots", except that
			// BombSpawner becomes "PowerUp_Bomb".
			var g = Prefab("PowerUp_" + (type == EPowerUp.BombSpawner ? "Bomb" : type.ToString()), typeof(BoltEntity), c);
			Trigger<SphereCollider>(g, 0.8f);
			g.GetComponent<PowerUp>().mType = type;
			Child(g, "Visual"); Child(g, "arcaneFlash");
			MatchScene.PowerUps.Add(g);
			// Only bomb, boomerang, boots, cannon and crossbow have a Bolt prefab id; every other
			// type keeps the default.
			var id = type == EPowerUp.BombSpawner ? BoltPrefabs.PowerUp_Bomb : type == EPowerUp.Boomerang ? BoltPrefabs.PowerUp_Boomerang : type == EPowerUp.Boots ?
				BoltPrefabs.PowerUp_Boots : type == EPowerUp.Cannon ? BoltPrefabs.PowerUp_Cannon : type == EPowerUp.Crossbow ? BoltPrefabs.PowerUp_Crossbow : default(PrefabId);
			// Types left with a zero id stay only in MatchScene.PowerUps; the five with ids are
			// also reachable by Bolt.
			if (id.Value != 0) { MatchScene.Prefabs[id.Value] = g; BoltNetwork.RegisterPrefab(id, g); }
		}
	}

	/// <summary>
	/// Receives the common-objects root when MatchScene raises ExtraCommonObjects.
	/// </summary>
	static void Managers(GameObject root)
	{
		var rail = Prefab("Rail", typeof(Rail));
		Body(rail); Trigger<BoxCollider>(rail, 0.5f); Child(rail, "TracerFx", typeof(ParticleSystem));
		// The search includes inactive children, so an existing shaker, even a disabled one,
		// prevents a second.
		if (root.GetComponentsInChildren<CameraShaker>(true).Length == 0) MatchScene.Obj("CameraShaker", root.transform, typeof(CameraShaker));
		var w = MatchScene.Obj("WeaponManagers", root.transform, typeof(BombManager), typeof(CannonBallManager), typeof(RailManager),
			typeof(LightningBoltManager), typeof(BoomerangManager), typeof(FlamethrowerManager));
		w.GetComponent<RailManager>().mRailPrefab = rail;
		// Takes the first WallManager under the root, inactive ones included; without one the
		// indexing throws.
		var walls = root.GetComponentsInChildren<WallManager>(true)[0];
		var temp = Prefab("TempWall", typeof(BoxCollider), typeof(DestructibleWall), typeof(TempWall));
		temp.layer = (int)ELayer.DestructibleWall; temp.tag = ETag.TempWall.ToString();
		walls.mTempWallTemplate = temp;
		// Four WallExplosion objects are made under the wall manager, each a 1-radius sphere
		// trigger on the WallExplosion layer.
		for (int i = 0; i < 4; i++)
		{
			var e = MatchScene.Obj("WallExplosion", walls.transform, typeof(WallExplosion));
			// The kinematic body lets the trigger take part in contacts without forces or gravity
			// moving it.
			Trigger<SphereCollider>(e, 1f); e.AddComponent<Rigidbody>().isKinematic = true;
			e.layer = (int)ELayer.WallExplosion;
		}
	}
}
