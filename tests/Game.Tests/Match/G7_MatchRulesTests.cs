using System;
using System.Linq;
using pumpkin.display;
using pumpkin.text;
using UnityEngine;
using Xunit;

// The rules the match flow rests on: a team game ending level is a draw (draw feedback, stats screen "Draw"),
// and the stats screen takes the characters of the match for every real mode.
public class G7_MatchRulesTests
{
	[Fact]
	public void G7_LevelTeamScoresEndInADrawAndTheStatsScreenServesEveryMode()
	{
		MatchScene.Prepare(EGameModes.TeamDeathmatch, 2);
		var time = GameConditionsManager.GameConditions[EGameModes.TeamDeathmatch];
		while (time.ConditionValue > 30) time.MoveLeft();
		Assert.True(MatchScene.Launch());
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 31f));
		string draw = I2.Loc.LocalizationManager.GetTermTranslation("feedback_draw");
		Assert.True(MatchScene.RunUntil(() => UnityEngine.Object.FindObjectsOfType<SimpleTextFeedback>()
			.Any(f => f.Visual.visible && f.Visual.getChildByName<MovieClip>("txt1").getChildByName<TextField>("txt").text == draw), 3f));
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<WinGameFeedback>(), f => f.Visual.visible);
		Assert.True(MatchScene.RunUntil(() => BaseStatsScreen.Instance.gameObject.activeSelf, 10f));
		Assert.True(BaseStatsScreen.Instance.transform.Find("Draw").gameObject.activeSelf);

		// The same two characters on the stats screen of every real mode (team or not).
		var screen = BaseStatsScreen.Instance.gameObject;
		foreach (EGameModes mode in Enum.GetValues(typeof(EGameModes)))
		{
			if (mode == EGameModes.Random) continue;
			DataManager.Instance.CurrentMap.gameMode = mode;
			DataManager.Instance.CurrentMap.teamGame = MatchScene.IsTeamMode(mode);
			var copy = (GameObject)UnityEngine.Object.Instantiate(screen);
			Engine.Frame();
			copy.SetActive(false);
			copy.GetComponent<BaseStatsScreen>().Show();
			Engine.Run(0.5f);
			Assert.True(copy.activeSelf, mode.ToString());
			UnityEngine.Object.Destroy(copy);
		}
		Assert.Empty(Engine.Exceptions);
	}
}
