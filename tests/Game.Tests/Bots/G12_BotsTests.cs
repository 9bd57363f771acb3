using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class G12_BotsTests
{
	readonly ITestOutputHelper o;
	public G12_BotsTests(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void G12_Scratch()
	{
		bool ok = MatchScene.Start(EGameModes.TeamDeathmatch, 1, EAiDifficulty.Easy, 2);
		o.WriteLine("started " + ok + " bots " + MatchScene.Bots.Length);
		var bot = MatchScene.Bots.First();
		var p = MatchScene.Players.First();
		o.WriteLine("bot " + bot.transform.position + " p " + p.transform.position + " goal " + bot.GoalManager.CurrentPrimaryGoal + " active " + bot.GoalManager.IsActive);
		for (int i = 0; i < 10; i++) { Engine.Run(0.5f); o.WriteLine("bot " + bot.transform.position + " alive " + bot.IsAlive + " p " + p.transform.position + " alive " + p.IsAlive + " sec " + bot.GoalManager.CurrentSecondaryGoal); }
		foreach (var e in Engine.Exceptions.Take(5)) o.WriteLine(e.ToString());
		o.WriteLine("exc " + Engine.Exceptions.Count);
	}
}
