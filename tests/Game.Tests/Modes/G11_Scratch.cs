using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class G11_Scratch
{
	readonly ITestOutputHelper o;
	public G11_Scratch(ITestOutputHelper o) { this.o = o; }
	void Dump()
	{
		foreach (var e in Engine.Exceptions.Take(4)) o.WriteLine(e.ToString());
		foreach (var l in Engine.Log.Where(l => !l.StartsWith("Log")).Distinct().Take(30)) o.WriteLine(l);
	}
	static string Pts(int slot) { return GameObject.Find("Slot" + slot).GetChildByName("Points").GetComponent<tk2dTextMesh>().text; }
	[Fact]
	public void G11_ProbeCtf()
	{
		bool started = ModesScene.Start(EGameModes.CaptureTheFlag, 2,
			ModesScene.At("Flag1", new Vector3(-16, 0, 0)), ModesScene.At("Flag2", new Vector3(16, 0, 0)),
			ModesScene.At("CapturePointFlag", new Vector3(-16, 0, 6), "CapturePointId", 1), ModesScene.At("CapturePointFlag", new Vector3(16, 0, 6), "CapturePointId", 2));
		o.WriteLine("started " + started); if (!started) { Dump(); return; }
		var p = MatchScene.Characters.OrderBy(c => c.Id).ToArray();
		var flags = Object.FindObjectsOfType<Flag>().OrderBy(f => f.mTeamId).ToArray();
		o.WriteLine("flags " + flags.Length + " " + string.Join(",", flags.Select(f => f.transform.position)));
		ModesScene.Put(p[0], new Vector3(16, 0, 0));
		MatchScene.RunUntil(() => p[0].HasCapturable, 2);
		o.WriteLine("has " + p[0].HasCapturable + " flag2 at " + flags[1].transform.position + " base " + flags[1].IsAtBase);
		ModesScene.Put(p[0], new Vector3(-16, 0, 6));
		MatchScene.RunUntil(() => !p[0].HasCapturable, 2);
		Engine.Run(0.5f);
		o.WriteLine("has " + p[0].HasCapturable + " score " + p[0].Score + " team " + p[0].Scoring.TeamScore + " ui " + Pts(1) + " / " + Pts(2) + " flag2 " + flags[1].transform.position + flags[1].IsAtBase);
		bool end = MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 40);
		MatchScene.RunUntil(() => ModesScene.WinnerText() != "", 5);
		o.WriteLine("end " + end + " winner '" + ModesScene.WinnerText() + "'");
		Dump();
	}
	Character[] P() { return MatchScene.Characters.OrderBy(c => c.SkinId).ToArray(); }
	void End()
	{
		bool end = MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 40);
		MatchScene.RunUntil(() => ModesScene.WinnerText() != "", 5);
		o.WriteLine("end " + end + " winner '" + ModesScene.WinnerText() + "' ui " + Pts(1) + " / " + Pts(2));
		foreach (var c in P()) o.WriteLine(c.Id + " skin " + c.SkinId + " pts " + StatsManager.Instance.GetPlayerStats(c.Id).GetStat(EStats.Points) + " kills " + StatsManager.Instance.GetPlayerStats(c.Id).GetStat(EStats.Kill) + " score " + c.Score);
		foreach (var d in CharacterManager.Instance.GetCharactersOrderedByScore()) o.WriteLine("ordered " + d.id + " " + d.score);
		foreach (var w in Object.FindObjectsOfType<WinGameFeedback>()) o.WriteLine("fb " + w.name + " vis " + w.Visual.visible + " color " + typeof(WinGameFeedback).GetField("mWinnerColorId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(w));
		o.WriteLine("offline " + string.Join(",", CharacterManager.Instance.OfflineCharacters.Select(d => d.id + ":" + d.score)));
		o.WriteLine("winner " + CharacterManager.Instance.GetWinningCharacter().Id + " list " + string.Join(",", CharacterManager.Instance.CharactersWithoutNinjas.Select(c => c.Id)));
		Dump();
	}
	[Fact]
	public void G11_ProbeGrail()
	{
		bool started = ModesScene.Start(EGameModes.Grail, 2, ModesScene.At("Graal", Vector3.zero),
			ModesScene.At("CapturePoint", new Vector3(-16, 0, 6), "CapturePointId", 1), ModesScene.At("CapturePoint", new Vector3(16, 0, 6), "CapturePointId", 2));
		o.WriteLine("started " + started); if (!started) { Dump(); return; }
		var p = P();
		ModesScene.Put(p[1], Vector3.zero);
		MatchScene.RunUntil(() => p[1].HasCapturable, 2);
		ModesScene.Put(p[1], new Vector3(16, 0, 6));
		MatchScene.RunUntil(() => !p[1].HasCapturable, 2);
		Engine.Run(0.5f);
		o.WriteLine("score " + p[1].Score + " " + p[1].Scoring);
		End();
	}
	[Fact]
	public void G11_ProbeDomination()
	{
		bool started = ModesScene.Start(EGameModes.Domination, 2, ModesScene.At("DominationZone", Vector3.zero));
		o.WriteLine("started " + started); if (!started) { Dump(); return; }
		var p = P();
		ModesScene.Put(p[1], Vector3.zero);
		Engine.Run(2f);
		o.WriteLine("score " + p[1].Score + " " + p[1].Scoring + " ex " + Engine.Exceptions.Count);
		End();
	}
	[Fact]
	public void G11_ProbeGladiator()
	{
		bool started = ModesScene.Start(EGameModes.Gladiator, 2, ModesScene.At("GladiatorArena", Vector3.zero));
		o.WriteLine("started " + started); if (!started) { Dump(); return; }
		var p = P();
		ModesScene.Put(p[0], Vector3.zero);
		Engine.Run(1f);
		ModesScene.Put(p[0], new Vector3(-12, 0, -6));
		Engine.Run(1f);
		o.WriteLine("score " + p[0].Score + " " + p[0].Scoring + " ex " + Engine.Exceptions.Count);
		End();
	}
	[Fact]
	public void G11_ProbeLms()
	{
		bool started = ModesScene.Start(EGameModes.LastManStanding, 2);
		o.WriteLine("started " + started); if (!started) { Dump(); return; }
		var p = P();
		ModesScene.Kill(p[1], p[0]);
		o.WriteLine("score " + p[0].Score + " " + p[0].Scoring + " ex " + Engine.Exceptions.Count);
		End();
	}
	[Fact]
	public void G11_ProbeKta()
	{
		bool started = ModesScene.Start(EGameModes.KillThemAll, 2, ModesScene.At("JuggernautPower", Vector3.zero));
		o.WriteLine("started " + started); if (!started) { Dump(); return; }
		var p = P();
		ModesScene.Put(p[1], Vector3.zero);
		MatchScene.RunUntil(() => p[1].IsJuggernautActive, 2);
		o.WriteLine("jugg " + p[1].IsJuggernautActive);
		ModesScene.Kill(p[0], p[1]);
		o.WriteLine("score " + p[1].Score + " " + p[1].Scoring + " ex " + Engine.Exceptions.Count);
		End();
	}
}
