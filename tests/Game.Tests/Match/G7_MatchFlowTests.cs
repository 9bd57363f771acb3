using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// Job G7: a local match's flow in the map, through the game's own start path, to the stats screen and back to the menus.
public class G7_MatchFlowTests
{
	static string Text(string path) { return GameObject.Find(path).GetComponent<tk2dTextMesh>().text; }

	static void Press(KeyCode key, InputDevice pad)
	{
		Engine.SetKey(key, true); pad.SetControlValue(InputControlType.Action1, 1f); Engine.Frame();
		Engine.SetKey(key, false); pad.SetControlValue(InputControlType.Action1, 0f); Engine.Frame();
	}

	[Fact]
	public void G7_TwoPlayerTeamDeathmatchFromStartToStatsScreenAndBackToMenus()
	{
		MatchScene.Prepare(EGameModes.TeamDeathmatch, 2);
		var time = GameConditionsManager.GameConditions[EGameModes.TeamDeathmatch];
		while (time.ConditionValue > 30) time.MoveLeft();
		Assert.True(MatchScene.Launch());

		// Spawned through ServerGlobalEvents/PlayerGlobalEvents at their spawn points, one a team.
		var blue = MatchScene.Players.Single(c => c.SkinId == 0);
		var red = MatchScene.Players.Single(c => c.SkinId == 1);
		Assert.Equal(new[] { 1, 2 }, new[] { blue.TeamId, red.TeamId });
		Assert.Equal(SpawnPointManager.Instance.GetSpawnPosition(red.Id), red.transform.position);

		// The keyboard and the pad walk the knights to each other; the blue one's sword swing kills the red one; it respawns at its spawn point.
		Engine.SetKey(KeyCode.D, true); MatchScene.Pad(1).SetControlValue(InputControlType.LeftStickX, -1f);
		Assert.True(MatchScene.RunUntil(() => red.transform.position.x - blue.transform.position.x < 1.2f, 5f));
		Engine.SetKey(KeyCode.D, false); MatchScene.Pad(1).SetControlValue(InputControlType.LeftStickX, 0f);
		Assert.True(blue.transform.position.x > -10f && red.transform.position.x < 10f);
		Engine.SetKey(KeyCode.Space, true); Engine.Frame(); Engine.SetKey(KeyCode.Space, false);
		Assert.True(MatchScene.RunUntil(() => !red.IsAlive, 0.5f));
		Assert.Equal("5 PTS", Text("ScoreUI/Slot1/Points"));
		Assert.True(MatchScene.RunUntil(() => red.IsAlive, 5f));
		Assert.Equal(SpawnPointManager.Instance.GetSpawnPosition(red.Id), red.transform.position);

		// The 30 s timer ends the game; the blue team's win feedback plays, then the stats screen shows the kill.
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance.GameFinished, 30f));
		Assert.True(MatchScene.RunUntil(() => Object.FindObjectsOfType<WinGameFeedback>().Any(f => f.Visual.visible), 3f));
		Assert.True(MatchScene.RunUntil(() => BaseStatsScreen.Instance.gameObject.activeSelf, 10f));
		MatchScene.RunUntil(() => !Transition.Instance.IsShown, 3f);
		Assert.Equal("1", Text("StatsScreen/slot_text_1/slot_txt_2"));

		// Both players confirm: back to the menus before the screen's own 30 s countdown.
		float shown = Time.time;
		Press(KeyCode.Space, MatchScene.Pad(1));
		Assert.True(MatchScene.RunUntil(() => Application.loadedLevelName == "StartMenus", 5f));
		Assert.True(Time.time - shown < 10f);
		Assert.True(MatchScene.RunUntil(() => NewLevelSelectionMenu.Instance.gameObject.activeSelf && !Transition.Instance.IsShown, 5f));
		Assert.Equal(EGameModes.TeamDeathmatch, NewLevelSelectionMenu.Instance.GetComponentInChildren<GameModeSelector>().CurrentGameMode);

		// On to the team select: each player's slot (skin id = skin + 1) is back on the team it played for.
		MenuScene.Press(KeyCode.Return);
		Assert.True(MatchScene.RunUntil(() => NewTeamSelectionMenu.Instance.gameObject.activeSelf && !Transition.Instance.IsShown, 5f));
		Assert.Equal(new[] { "1/1", "2/2" }, NewTeamSelectionMenu.Instance.GetComponentsInChildren<NewTeamSelectionSlot>()
			.Select(s => s.SkinId + "/" + s.CurrentTeam).ToArray());
		Assert.Empty(Engine.Exceptions);
	}
}
