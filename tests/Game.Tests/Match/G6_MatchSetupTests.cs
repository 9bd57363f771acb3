using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// Job G6: a local match is set up through the menus (players join and pick skins, mode, map, bots, condition, teams)
// and started through KSNetworkUtils.StartGame and the Bolt stand-in.
public class G6_MatchSetupTests
{
	internal static void Press(KeyCode key) { Engine.SetKey(key, true); Engine.Frame(); Engine.SetKey(key, false); Engine.Run(0.3f); }
	internal static void Press(InputDevice pad, InputControlType control) { MenuScene.Press(pad, control, 2f / 60f, 0.3f); }
	internal static InputDevice Pad(string name) { var pad = new InputDevice(name); InputManager.AttachDevice(pad); return pad; }
	// Runs the steps on another thread so that a hang fails the test after 10 s instead of stalling the run.
	static void WithinTenSeconds(System.Action steps) { Assert.True(System.Threading.Tasks.Task.Run(steps).Wait(10000)); }

	// Boot, menus, the keyboard signs in and opens local versus; the character selection is shown.
	internal static void ToCharacterSelection()
	{
		MatchScene.Boot();
		MatchScene.Menus();
		Engine.Run(0.5f); Press(KeyCode.Return); Engine.Run(2f);
		Press(KeyCode.UpArrow); Press(KeyCode.Return); Engine.Run(2f);
		Assert.True(CharacterSelectionMenu.Instance.gameObject.activeSelf);
	}

	internal static CharacterSelectionSlot Slot(int i)
	{
		return (CharacterSelectionSlot)((System.Collections.Generic.List<BaseSelectionSlot>)typeof(BaseCharacterSelectionMenu)
			.GetField("mSlots", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(CharacterSelectionMenu.Instance))[i];
	}
	internal static int Skin(CharacterSelectionSlot slot) { return slot.SlotData.characterType; }

	[Fact]
	public void G6_TwoPlayersPickSkinsTeamDeathmatchMapBotsAndTimeThenTeamsAndTheMatchStarts()
	{
		ToCharacterSelection();
		// The keyboard joined first; the pad joins by a button; each shows an unlocked skin nobody else holds.
		var pad = Pad("Pad 1");
		Press(pad, InputControlType.Action1);
		CharacterSelectionSlot keys = Slot(0), joined = Slot(1);
		Assert.Same(pad, ((GamepadControls)joined.Controls).Data.gamepadDevice);
		Press(KeyCode.Return);
		Assert.True(keys.IsSelected);
		// Browsing the skins, the pad never lands on the keyboard's selected skin nor on a locked one (8..13).
		for (int i = 0; i < 9; i++)
		{
			Press(pad, InputControlType.DPadRight);
			Assert.NotEqual(Skin(keys), Skin(joined));
			Assert.InRange(Skin(joined), 0, 7);
		}
		Press(pad, InputControlType.Action1);
		int keySkin = Skin(keys), padSkin = Skin(joined);
		Press(KeyCode.Return); Engine.Run(2f);
		Assert.True(NewLevelSelectionMenu.Instance.gameObject.activeSelf);

		// Level select: mode (Grail, CTF, Soccer, Gladiator, LMS, TDM), map, 30 s, bots off; a team mode goes to team select.
		for (int i = 0; i < 5; i++) Press(KeyCode.D);
		Press(KeyCode.S); Press(KeyCode.S);
		for (int i = 0; i < 10; i++) Press(KeyCode.A);
		Press(KeyCode.S); Press(KeyCode.A); Press(KeyCode.A);
		Press(KeyCode.Return); Engine.Run(2f);
		Assert.Equal("Map_TeamDeathmatch", DataManager.Instance.CurrentMap.mapScene);
		Assert.Equal(EAiDifficulty.None, DataManager.Instance.AIDifficulty);
		Assert.Equal(30, GameConditionsManager.GameConditions[EGameModes.TeamDeathmatch].ConditionValue);
		Assert.True(NewTeamSelectionMenu.Instance.gameObject.activeSelf);

		// Teams: the keyboard goes left (team 1), the pad right (team 2); the keyboard starts the match.
		Press(KeyCode.A); Press(pad, InputControlType.DPadRight);
		Press(KeyCode.Return); Engine.Run(3f);
		Assert.Equal(new[] { keySkin + "/1", padSkin + "/2" }, DataManager.Instance.PlayingCharacters.Select(p => p.characterType + "/" + p.teamId).ToArray());
		Assert.True(BoltNetwork.isServer);
		Assert.Equal("MapLoader", Application.loadedLevelName);
		Assert.True(MatchScene.RunUntil(() => LevelManager.Instance != null && LevelManager.Instance.GameStarted, 20f));
		Assert.Equal(new[] { keySkin, padSkin }, MatchScene.Characters.Select(c => c.SkinId).OrderBy(s => s != keySkin).ToArray());
		Assert.Empty(Engine.Exceptions);
	}

	// With two skins unlocked: the keyboard takes skin 1, and the pad still showing skin 0 when the other pad takes it finds
	// no free skin; the menu goes on.
	[Fact]
	public void G6_APickThatLeavesNoFreeSkinDoesNotHangTheMenu()
	{
		ToCharacterSelection();
		DataManager.Instance.UnlockedSkins.RemoveAll(s => s > 1);
		InputDevice pad1 = Pad("Pad 1"), pad2 = Pad("Pad 2");
		Press(pad1, InputControlType.Action1);
		Press(pad2, InputControlType.Action1);
		Press(KeyCode.RightArrow); Press(KeyCode.RightArrow); Press(KeyCode.Return);
		Press(pad1, InputControlType.DPadRight);
		WithinTenSeconds(() => Press(pad1, InputControlType.Action1));
		Assert.Equal(new[] { 1, 0 }, new[] { Skin(Slot(0)), Skin(Slot(1)) });
		Assert.True(Slot(1).IsSelected);
		Assert.Empty(Engine.Exceptions);
	}

	// The team select, first shown to two players with bots off, gives a slot to a third who joined since, and starts with all three.
	[Fact]
	public void G6_APlayerWhoJoinsAfterAFirstVisitToTheTeamsGetsASlot()
	{
		ToCharacterSelection();
		InputDevice pad1 = Pad("Pad 1"), pad2 = Pad("Pad 2");
		Press(pad1, InputControlType.Action1); Press(pad1, InputControlType.Action1);
		Press(KeyCode.Return); Press(KeyCode.Return); Engine.Run(2f);
		for (int i = 0; i < 5; i++) Press(KeyCode.D);
		Press(KeyCode.S); Press(KeyCode.S); Press(KeyCode.S); Press(KeyCode.A); Press(KeyCode.A);
		Press(KeyCode.Return); Engine.Run(2f);
		// Back to the knights, where everyone picks again and a second pad joins.
		Press(KeyCode.Escape); Engine.Run(2f);
		Press(KeyCode.Escape); Engine.Run(2f);
		Press(pad2, InputControlType.Action1); Press(pad2, InputControlType.Action1);
		Press(pad1, InputControlType.Action1);
		Press(KeyCode.Return);
		Press(KeyCode.Return); Engine.Run(2f);
		Press(KeyCode.Return); Engine.Run(2f);
		Assert.True(NewTeamSelectionMenu.Instance.gameObject.activeSelf);
		Press(KeyCode.A); Press(pad1, InputControlType.DPadRight); Press(pad2, InputControlType.DPadLeft);
		Press(KeyCode.Return); Engine.Run(3f);
		Assert.Equal(new[] { 1, 2, 1 }, DataManager.Instance.PlayingCharacters.Select(p => p.teamId).ToArray());
		Assert.Equal("MapLoader", Application.loadedLevelName);
		Assert.Empty(Engine.Exceptions);
	}

	// With team deathmatch the only mode unlocked, the random mode after a first pick still finds a map.
	[Fact]
	public void G6_TheRandomModeFindsAMapWhenOneModeIsUnlocked()
	{
		ToCharacterSelection();
		foreach (EGameModes mode in DataManager.Instance.AllGameModes) if (mode != EGameModes.TeamDeathmatch) DataManager.Instance.LockGameMode(mode);
		Press(KeyCode.Return); Press(KeyCode.Return); Engine.Run(2f);
		// Team deathmatch first, then back at the level select the random mode.
		Press(KeyCode.Return); Engine.Run(2f);
		Press(KeyCode.Escape); Engine.Run(2f);
		Press(KeyCode.D);
		WithinTenSeconds(() => { Press(KeyCode.Return); Engine.Run(5f); });
		Assert.True(NewTeamSelectionMenu.Instance.gameObject.activeSelf);
		Assert.Equal("Map_TeamDeathmatch", DataManager.Instance.CurrentMap.mapScene);
		Assert.Empty(Engine.Exceptions);
	}
}
