using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using static G6_MatchSetupTests;

// The rules the setup rests on: eight slots and eight base skins (the last player finds no other free skin),
// at most four a team, and bots filling the free places of a team match.
public class G6_MatchRulesTests
{
	[Fact]
	public void G6_EightPlayersTakeTheEightSkinsTheLastFindsNoOtherFreeOneAndANinthCannotJoin()
	{
		ToCharacterSelection();
		var pads = Enumerable.Range(1, 8).Select(i => Pad("Pad " + i)).ToArray();
		for (int i = 0; i < 7; i++) Press(pads[i], InputControlType.Action1);
		Press(KeyCode.Return);
		for (int i = 0; i < 6; i++) Press(pads[i], InputControlType.Action1);
		var last = Slot(7);
		int skin = Skin(last);
		Assert.DoesNotContain(skin, Enumerable.Range(0, 7).Select(i => Skin(Slot(i))));
		Press(pads[6], InputControlType.DPadRight);
		Press(pads[6], InputControlType.DPadLeft);
		Assert.Equal(skin, Skin(last));
		Press(pads[7], InputControlType.Action1);
		Assert.DoesNotContain(Enumerable.Range(0, 8).Select(Slot), s => s.Controls is GamepadControls g && g.Data.gamepadDevice == pads[7]);
		Press(pads[6], InputControlType.Action1);
		Assert.Equal(Enumerable.Range(0, 8), Enumerable.Range(0, 8).Select(i => Skin(Slot(i))).OrderBy(s => s));
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G6_AFifthPlayerCannotJoinAFullTeamAndBotsFillTheFreePlaces()
	{
		ToCharacterSelection();
		var pads = Enumerable.Range(1, 4).Select(i => Pad("Pad " + i)).ToArray();
		foreach (var p in pads) Press(p, InputControlType.Action1);
		Press(KeyCode.Return);
		foreach (var p in pads) Press(p, InputControlType.Action1);
		Press(KeyCode.Return); Engine.Run(2f);
		for (int i = 0; i < 5; i++) Press(KeyCode.D);
		Press(KeyCode.Return); Engine.Run(2f);
		Assert.Equal(EAiDifficulty.Medium, DataManager.Instance.AIDifficulty);

		// Four go left to team 1; the fifth is refused there and stays teamless, so the match cannot start yet.
		Press(KeyCode.A);
		for (int i = 0; i < 3; i++) Press(pads[i], InputControlType.DPadLeft);
		Press(pads[3], InputControlType.DPadLeft);
		var slots = Object.FindObjectsOfType<NewTeamSelectionSlot>();
		Assert.Equal(4, slots.Count(s => s.CurrentTeam == 1));
		Assert.Equal(5, slots.Count(s => s.User != null));
		Assert.Equal(3, slots.Count(s => s.IsAI));
		Press(KeyCode.Return); Engine.Run(2f);
		Assert.True(NewTeamSelectionMenu.Instance.gameObject.activeSelf);
		Press(pads[3], InputControlType.DPadRight);
		Press(KeyCode.Return);

		// In the map the three free places of eight get bots, all on the short team.
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 20f));
		Assert.Equal(new[] { 4, 1 }, new[] { 1, 2 }.Select(t => MatchScene.Players.Count(c => c.TeamId == t)).ToArray());
		Assert.Equal(new[] { 2, 2, 2 }, MatchScene.Bots.Select(c => c.TeamId).ToArray());
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G6_ARandomModeDrawsAnUnlockedMapAndTheSelectorsShowIt()
	{
		ToCharacterSelection();
		Press(KeyCode.Return); Press(KeyCode.Return); Engine.Run(2f);
		Press(KeyCode.A);
		var modes = NewLevelSelectionMenu.Instance.GetComponentInChildren<GameModeSelector>();
		Assert.Equal(EGameModes.Random, modes.CurrentGameMode);
		Press(KeyCode.Return);
		var map = DataManager.Instance.CurrentMap;
		Assert.True(DataManager.Instance.IsRandom);
		Assert.Same(map, MapsManager.Instance.GetMapByName(map.mapScene));
		Assert.True(DataManager.Instance.IsGameModeUnlocked(map.gameMode, false));
		Engine.Run(0.5f);
		Assert.Equal(map.gameMode, modes.CurrentGameMode);
		Assert.Same(map, NewLevelSelectionMenu.Instance.LevelSelector.CurrentData);
		Assert.True(MatchScene.RunUntil(() => map.teamGame ? NewTeamSelectionMenu.Instance.gameObject.activeSelf : Application.loadedLevelName == "MapLoader", 4f));
		Assert.Empty(Engine.Exceptions);
	}
}
