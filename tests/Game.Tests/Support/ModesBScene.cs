// ModesBScene: the map objects of jail break, soccer, soul hunter and moba on top of MatchScene (test scaffold for G11, second half).
//   ModesBScene.Start(mode, players, condition, build)  MatchScene.Prepare, the mode's condition forced (rounds, seconds, crystal life,
//                                                      kills), the map rewritten with the lines build() returns, MatchScene.Launch().
//   Builders (a prefab registered as "Maps/<name>", returning the map line): JailZone(team, at), JailDoor(team, at), JailButton(team, at),
//     JailZoneManager(), SoccerBall(at), SoccerGoal(team, at), Crystal(team, at). Soul (a build): the soul entity prefab and the SoulManager.
using System;
using Bolt;
using UnityEngine;

public static class ModesBScene
{
	static GameObject Prefab(string name, params Type[] c) { return Engine.NewPrefab(name, c); }
	static GameObject Child(GameObject p, string name, params Type[] c) { return MatchScene.Obj(name, p.transform, c); }
	static SavedObject Line(GameObject prefab, Vector3 at, params object[] data)
	{
		Engine.RegisterResource("Maps/" + prefab.name, prefab);
		return ModesScene.At(prefab.name, at, data);
	}
	static GameObject Box(GameObject g, Vector3 size, bool trigger)
	{
		var b = g.AddComponent<BoxCollider>(); b.size = size; b.isTrigger = trigger; return g;
	}

	// A match of that mode with the condition forced (as the online path does) and the map holding the objects that build() makes
	// (after the boot, which clears the resources); runs until the game has started.
	public static bool Start(EGameModes mode, int players, int condition, Func<SavedObject[]> build)
	{
		var map = MatchScene.Prepare(mode, players);
		GameConditionsManager.GameConditions[mode].ForceValue(condition);
		MatchScene.AddMap(map.mapScene, mode, map.teamGame, map.numberOfPlayers, build());
		return MatchScene.Launch();
	}

	// Jail break: a team's jail (trigger box), its door (two sliding halves), the button the other team pushes, the manager.
	public static SavedObject JailZone(int team, Vector3 at)
	{
		var z = Box(Prefab("JailZone"), Vector3.one, true);
		z.AddComponent<JailZone>();
		return Line(z, at, "JailZoneTeamId", team, "JailZoneScaleX", 4f, "JailZoneScaleZ", 4f);
	}
	public static SavedObject JailDoor(int team, Vector3 at)
	{
		var d = Prefab("JailDoor", typeof(JailDoor));
		Box(Child(d, "DoorPart1"), Vector3.one, false); Box(Child(d, "DoorPart2"), Vector3.one, false);
		return Line(d, at, "JailDoorTeamId", team);
	}
	public static SavedObject JailButton(int team, Vector3 at)
	{
		var b = Prefab("JailDoorButton" + team, typeof(BoltEntity));
		Child(b, "VisualOn"); Child(b, "VisualOff");
		b.AddComponent<JailDoorButton>().mTeamId = team;
		return Line(b, at);
	}
	public static SavedObject JailZoneManager() { return Line(Prefab("JailZoneManager", typeof(JailZoneManager)), Vector3.zero); }

	// Soccer: the networked ball (body, shadow, visual, teleport fx) and a team's goal (trigger).
	public static SavedObject SoccerBall(Vector3 at)
	{
		var b = Prefab("SoccerBall", typeof(BoltEntity));
		b.AddComponent<Rigidbody>().useGravity = false;
		b.AddComponent<SphereCollider>();
		Child(b, "teleportfx1", typeof(ParticleSystem));
		Child(b, "Shadow", typeof(MeshRenderer), typeof(tk2dSprite));
		Child(b, "Visual", typeof(MeshRenderer));
		b.AddComponent<SoccerBall>();
		return Line(b, at);
	}
	public static SavedObject SoccerGoal(int team, Vector3 at)
	{
		var g = Box(Prefab("SoccerGoal"), new Vector3(2, 2, 6), true);
		g.AddComponent<SoccerGoal>();
		return Line(g, at, "SoccerGoalId", team);
	}

	// Soul hunter: the soul entity (trail) and the manager that spawns it (a common object).
	public static SavedObject[] Soul()
	{
		var s = Prefab("Soul", typeof(BoltEntity));
		Child(s, "Trail", typeof(ParticleSystem));
		s.AddComponent<Soul>();
		BoltNetwork.RegisterPrefab(BoltPrefabs.Soul, s);
		MatchScene.ExtraCommonObjects += root => MatchScene.Obj("SoulManager", root.transform, typeof(SoulManager));
		return new SavedObject[0];
	}

	// Moba: a team's crystal (networked, hit by drills), with its fog and visual states.
	public static SavedObject Crystal(int team, Vector3 at)
	{
		var c = Box(Prefab("MobaCrystal" + team, typeof(BoltEntity)), new Vector3(2, 2, 2), false);
		Child(c, "Fog", typeof(ParticleSystem));
		Child(c, "Visual", typeof(MeshRenderer), typeof(tk2dSprite), typeof(tk2dSpriteAnimator));
		c.AddComponent<MobaCrystal>().mTeamId = team;
		return Line(c, at);
	}
}
