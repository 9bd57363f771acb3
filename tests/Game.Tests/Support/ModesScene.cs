// ModesScene: the game modes' map objects on top of MatchScene (test scaffold for G11, shared by the mode tests).
//   Builders (each makes the prefab a map file names and registers it as the resource "Maps/<name>", returning the name):
//     Flag(team), CapturePointFlag(), CapturePoint(), Graal(), DominationZone(), GladiatorArena(), Juggernaut().
//   ModesScene.At(name, position, key, value, ...)  a map content line (SavedObject) with its additional data.
//   ModesScene.Start(mode, players, condition, objects...)  MatchScene.Prepare, the mode's condition forced (seconds, rounds),
//                                                   every builder below run, the map rewritten with those objects, MatchScene.Launch.
//   ModesScene.StartOnTowers(mode, players, condition, height)  the same on a tower map (raised spawns, SpawnPointManagerTower).
//   ModesScene.Kill(victim, killer)                 a hit as a weapon deals it (Character.OnHit), once both are alive and the
//                                                   victim's spawn invincibility is over; Put(character, position) moves a knight.
//   ModesScene.Knight(i)                            player i's knight (skin i); Shown(slot): the score HUD text of a slot;
//                                                   Leader(): the slot the HUD marks as leading (0 for none).
//   ModesScene.WinnerText()                         the first text of the shown win feedback ("" when none).
using System;
using System.Collections.Generic;
using System.Linq;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;

public static class ModesScene
{
	static GameObject Prefab(string name, params Type[] c) { return Engine.NewPrefab(name, c); }
	static GameObject Child(GameObject p, string name, params Type[] c) { return MatchScene.Obj(name, p.transform, c); }
	static GameObject Sprite(GameObject p, string name) { return Child(p, name, typeof(MeshRenderer), typeof(tk2dSprite)); }
	static string Register(GameObject prefab) { Engine.RegisterResource("Maps/" + prefab.name, prefab); return prefab.name; }
	static GameObject Trigger(GameObject g, Vector3 size)
	{
		var box = g.GetComponent<BoxCollider>() ?? g.AddComponent<BoxCollider>();
		box.size = size; box.isTrigger = true;
		return g;
	}
	static readonly Color Blue = new Color(0, 0, 1), Red = new Color(1, 0, 0);

	public static SavedObject At(string name, Vector3 position, params object[] data)
	{
		var s = new SavedObject { ressourcePath = name, position = new SerializedVector3(position), additionalData = new Dictionary<string, object>() };
		for (int i = 0; i + 1 < data.Length; i += 2) s.additionalData[(string)data[i]] = data[i + 1];
		return s;
	}

	// Every mode object a map may name (registered after the boot, which clears the resources).
	public static void Objects()
	{
		Flag(1); Flag(2); CapturePointFlag(); CapturePoint(); Graal(); DominationZone(); GladiatorArena(); Juggernaut();
	}

	// Capture the flag: a team's flag (networked), its blocker and glow.
	public static string Flag(int team)
	{
		var f = Trigger(Prefab("Flag" + team, typeof(BoltEntity)), new Vector3(2, 2, 2));
		Sprite(f, "Sprite");
		Trigger(Child(f, "Blocker"), Vector3.one);
		Child(f, "Glow", typeof(MeshRenderer));
		f.AddComponent<Flag>().mTeamId = team;
		return Register(f);
	}

	// The flag's capture point; its team comes from the map line ("CapturePointId").
	public static string CapturePointFlag()
	{
		var c = Trigger(Prefab("CapturePointFlag"), new Vector3(2, 2, 2));
		Child(c, "Waves", typeof(ParticleSystem));
		Sprite(c, "VisualInactive"); Sprite(c, "VisualActive");
		var p = c.AddComponent<CapturePointFlag>();
		p.blueWavesColor = Blue; p.redWavesColor = Red;
		return Register(c);
	}

	// The grail's capture point (a player's base in free-for-all: "CapturePointId" is the player id).
	public static string CapturePoint()
	{
		var c = Trigger(Prefab("CapturePoint"), new Vector3(2, 2, 2));
		c.AddComponent<CapturePoint>();
		return Register(c);
	}

	public static string Graal()
	{
		var g = Trigger(Prefab("Graal", typeof(BoltEntity)), new Vector3(2, 2, 2));
		Child(g, "GlowFx", typeof(ParticleSystem), typeof(MeshRenderer));
		Child(g, "Rotated", typeof(MeshRenderer));
		Child(g, "Glow", typeof(MeshRenderer));
		g.AddComponent<Graal>();
		return Register(g);
	}

	public static string DominationZone()
	{
		var z = Trigger(Prefab("DominationZone", typeof(BoltEntity)), new Vector3(4, 2, 4));
		Child(z, "Waves", typeof(ParticleSystem));
		foreach (var n in new[] { "VisualInactive", "VisualTeam1", "VisualTeam2" }) Sprite(z, n);
		var d = z.AddComponent<DominationZone>();
		d.blueWavesColor = Blue; d.redWavesColor = Red;
		return Register(z);
	}

	public static string GladiatorArena()
	{
		var a = Trigger(Prefab("GladiatorArena", typeof(BoltEntity)), new Vector3(6, 4, 6));
		a.AddComponent<GladiatorArena>();
		return Register(a);
	}

	// Kill them all: the juggernaut power, and the minigun it hands the player knights.
	public static string Juggernaut()
	{
		var gun = MatchScene.AddWeapon(MatchScene.Prefabs[BoltPrefabs.Player.Value], typeof(Minigun));
		Child(gun, "MinigunShootFx1", typeof(ParticleSystem)); Child(gun, "MinigunShootFx2", typeof(ParticleSystem));
		var j = Trigger(Prefab("JuggernautPower", typeof(BoltEntity)), new Vector3(2, 2, 2));
		Sprite(j, "Sprite");
		Child(j, "GlowFx", typeof(ParticleSystem));
		j.AddComponent<JuggernautPower>();
		return Register(j);
	}

	// A match of that mode with its condition forced (seconds, rounds; as the online path does) and the map holding the mode's
	// objects; runs until the game has started.
	public static bool Start(EGameModes mode, int players, int condition, params SavedObject[] objects)
	{
		return Start(mode, players, condition, false, objects);
	}

	// The same on a tower map: spawn points raised to that height, and the level's SpawnPointManagerTower in place of SpawnPointManager.
	public static bool StartOnTowers(EGameModes mode, int players, int condition, float height)
	{
		return Start(mode, players, condition, true, Enumerable.Range(1, Math.Max(players, 2))
			.Select(i => At("SpawnPoint", new Vector3(i % 2 == 1 ? -12 : 12, height, -6), "SpawnId", i)).ToArray());
	}

	static bool Start(EGameModes mode, int players, int condition, bool towers, SavedObject[] objects)
	{
		var map = MatchScene.Prepare(mode, players);
		GameConditionsManager.GameConditions[mode].ForceValue(condition);
		Objects();
		if (towers) MatchScene.ExtraCommonObjects += root =>
		{
			var lm = root.GetComponentsInChildren<LevelManager>(true)[0].gameObject;
			UnityEngine.Object.DestroyImmediate(lm.GetComponent<SpawnPointManager>());
			lm.AddComponent<SpawnPointManagerTower>();
		};
		MatchScene.AddMap(map.mapScene, mode, map.teamGame, towers ? 0 : Math.Max(players, 2), objects);
		return MatchScene.Launch();
	}

	// ---- driving a match ----
	public static void Put(Character c, Vector3 at) { c.transform.position = at; }
	// The knight of player i (skin i as the setup leaves it; free-for-all ids are shuffled).
	public static Character Knight(int i) { return MatchScene.Characters.First(c => c.SkinId == i); }
	// What the score HUD shows in a slot (a player's id in free-for-all, a team's id in team modes).
	public static string Shown(int slot) { return GameObject.Find("Slot" + slot).GetChildByName("Points").GetComponent<tk2dTextMesh>().text; }
	// The slot the score HUD marks as leader (0 when none is).
	public static int Leader() { return Enumerable.Range(1, DataManager.Instance.CurrentMap.teamGame ? 2 : 8).FirstOrDefault(i => GameObject.Find("Slot" + i).GetChildByName("LeaderBG").activeSelf); }

	public static void Kill(Character victim, Character killer)
	{
		MatchScene.RunUntil(() => victim.IsAlive && (killer == null || killer.IsAlive), 5f);
		MatchScene.RunUntil(() => { if (victim.IsAlive) victim.OnHit(killer, EPowerUp.Sword, 1); return !victim.IsAlive; }, 6f);
	}

	// The first text of the shown win feedback ("" when none shows).
	public static string WinnerText()
	{
		var f = UnityEngine.Object.FindObjectsOfType<MovieClipWrapperBehaviour>().FirstOrDefault(w => w.name.StartsWith("WinGameFeedback") && w.Visual != null && w.Visual.visible);
		return f == null ? "" : f.Visual.getChildByName<MovieClip>("txt1").getChildByName<TextField>("txt").text;
	}
}
