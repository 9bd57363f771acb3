using System;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class G11B_Scratch
{
	readonly ITestOutputHelper o;
	public G11B_Scratch(ITestOutputHelper o) { this.o = o; }
	static string Pts(int slot) { return GameObject.Find("Slot" + slot).GetChildByName("Points").GetComponent<tk2dTextMesh>().text; }
	static Character Team(int t) { return MatchScene.Characters.First(c => c.TeamId == t); }
	void Dump(string what)
	{
		o.WriteLine("== " + what + " t=" + Time.time + " ball " + (SoccerBall.Instance != null ? SoccerBall.Instance.transform.position.ToString() : "-"));
		foreach (var c in MatchScene.Characters) o.WriteLine(c.name + " team " + c.TeamId + " id " + c.Id + " score " + c.Scoring.Score + " " + c.Scoring.GetType().Name + " alive " + c.IsAlive + " pos " + c.transform.position);
		foreach (var e in Engine.Exceptions.Select(e => e.Message + e.StackTrace.Split((char)10)[0]).Distinct()) o.WriteLine(e);
	}
	[Fact]
	public void G11B_Explore()
	{
		var ok = ModesBScene.Start(EGameModes.Moba, 2, 5, () => new[] { ModesBScene.Crystal(1, new Vector3(-16, 0, 0)), ModesBScene.Crystal(2, new Vector3(16, 0, 0)) });
		o.WriteLine("launched " + ok);
		Character blue = Team(1), red = Team(2);
		var c2 = UnityEngine.Object.FindObjectsOfType<MobaCrystal>().First(c => c.mTeamId == 2);
		Dump("start hits " + c2.state.hitsLeft);
		c2.OnHit(blue, EPowerUp.Sword, 1);
		Engine.Run(0.1f);
		Dump("sword hit " + c2.state.hitsLeft);
		for (int i = 0; i < 5; i++) { c2.OnHit(blue, EPowerUp.Drill, 1); Engine.Run(0.2f); Dump("drill " + c2.state.hitsLeft + " alive " + c2.IsAlive + " ui " + Pts(1) + "/" + Pts(2) + " anim " + c2.GetComponentInChildren<tk2dSpriteAnimator>().playingClip); }
		MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 5);
		Dump("finished " + LevelManager.Instance.GameFinished);
		MatchScene.RunUntil(() => ModesScene.WinnerText() != "", 3);
		o.WriteLine("winner " + ModesScene.WinnerText());
		foreach (var l in Engine.Log.Where(l => !l.StartsWith("Log") && !l.Contains("no prefab")).Take(20)) o.WriteLine(l);
	}
}
