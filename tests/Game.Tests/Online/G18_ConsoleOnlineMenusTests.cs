/*
 * Three tests host a console online lobby and drive it with key presses and elapsed time. Lobby
 * starts the Bolt server and shows the transition and then the level select. The tests then read
 * the synced LevelMenuData and PlayerMenuData states, plus the countdowns shown in menu titles.
 * They check that the host owns and controls the level data, and that picks lead from level select
 * to character select to team select. They also check that each countdown running out picks for
 * the player, either a random map, a knight or a team. Each ends by requiring an empty engine
 * exception list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Job G18: the console-style online menus (level, character and team select) synced through the LevelMenuData and
// PlayerMenuData entities, the server arbitrating picks, countdowns, the random map and team balancing.
public class G18_ConsoleOnlineMenusTests
{
	// Bolt started as the matchmaking leaves it, then the level select shown behind the transition.
	static void Lobby()
	{
		// Half a second of frames runs before the transition is shown.
		BoltLauncher.StartServer();
		Engine.Run(0.5f);
		Transition.Instance.Show();
		Engine.Run(1f);
		XboxOneOnlineLevelSelect.OnlineLevelSelectInstance.Show();
		Engine.Run(2f);
	}

	/// <summary>
	/// Reads the Header movie clip's "title" text, whose trailing number is the running countdown.
	/// </summary>
	static string Title(Component menu)
	{
		return menu.gameObject.GetChildByName("Header").GetComponent<MovieClipBehaviour>().movieClip.getChildByName<pumpkin.text.TextField>("title").text;
	}

	/// <summary>
	/// A fresh array is built on every access, so indexing always reflects the current menu
	/// players.
	/// </summary>
	static PlayerMenuData[] Players { get { return PlayerMenuData.AllMenuPlayerData.ToArray(); } }

	[Fact]
	public void G18_HostPicksLevelAndKnightThenTheTeamCountdownBalancesAndStarts()
	{
		OnlineScene.Boot(true);
		Lobby();
		var uid = DataManager.Instance.PlayingCharacters[0].uid;
		// Single() requires exactly one menu player, and that player's UID must be the first
		// playing character's.
		Assert.Equal(uid, Players.Single().state.UID);
		Assert.Equal(uid, LevelMenuData.Instance.UIDInControl);
		Assert.True(LevelMenuData.Instance.entity.isOwner);
		// After Lobby's waits, the level countdown shown in the title is between 40 and 44. The
		// random-map test waits 46 s to pass it.
		Assert.Matches(@"\.\.\. 4[0-4]$", Title(XboxOneOnlineLevelSelect.OnlineLevelSelectInstance));

		// One step right followed by a confirm selects the map expected to be Test_CTF.
		MenuScene.Press(KeyCode.RightArrow);
		Engine.Run(0.5f);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
		Assert.Same(XboxOneOnlineCharacterSelectionMenu.ConsoleInstance, BaseTransitioningMenu.CurrentMenu);
		Assert.Equal("Test_CTF", LevelMenuData.Instance.state.mapScene);
		Assert.Equal((int)EConsoleMenus.CharacterSelect, LevelMenuData.Instance.state.currentMenu);

		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
		Assert.True(Players[0].state.characterSelected);
		Assert.Same(XboxOneOnlineTeamSelectionMenu.XboxOneInstance, BaseTransitioningMenu.CurrentMenu);

		// 33 s lets the team countdown run out, and the host lands in team 1 in both the synced
		// state and DataManager.
		Engine.Run(33f);
		Assert.Equal(1, Players[0].state.teamId);
		Assert.Equal(1, DataManager.Instance.PlayingCharacters[0].teamId);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G18_LevelCountdownRunsOutIntoARandomMap()
	{
		OnlineScene.Boot(true);
		Lobby();
		// 46 s exceeds the 40 to 44 s still on the level countdown, so a map is drawn at random.
		Engine.Run(46f);
		var state = LevelMenuData.Instance.state;
		Assert.Contains(state.mapScene, new[] { "Test_Grail", "Test_CTF" });
		// The synced map choice must also be the map DataManager will load.
		Assert.Equal(state.mapScene, DataManager.Instance.CurrentMap.mapScene);
		Assert.Same(XboxOneOnlineCharacterSelectionMenu.ConsoleInstance, BaseTransitioningMenu.CurrentMenu);
		// Back at the level select (as when the level data goes away), its countdown runs out into a random map again.
		XboxOneOnlineCharacterSelectionMenu.ConsoleInstance.TransitionToNextMenu(XboxOneOnlineLevelSelect.OnlineLevelSelectInstance);
		Engine.Run(2f);
		Assert.Same(XboxOneOnlineLevelSelect.OnlineLevelSelectInstance, BaseTransitioningMenu.CurrentMenu);
		// The restarted level countdown needs up to 48 s to run out again.
		Engine.Run(48f);
		Assert.Same(XboxOneOnlineCharacterSelectionMenu.ConsoleInstance, BaseTransitioningMenu.CurrentMenu);
		Assert.Empty(Engine.Exceptions);
	}

	[Fact]
	public void G18_KnightCountdownPicksForTheUndecidedAndTheServerGrantsATeamMove()
	{
		OnlineScene.Boot(true);
		Lobby();
		MenuScene.Press(KeyCode.RightArrow);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
		// The knight countdown shows 29 or 30 after the 2 s wait.
		Assert.Matches(@"\.\.\. (29|30)$", XboxOneOnlineCharacterSelectionMenu.ConsoleInstance.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<pumpkin.text.TextField>("title_txt").text);

		// 31 s outlasts that countdown, so a knight is picked for the undecided player.
		Engine.Run(31f);
		Assert.True(Players[0].state.characterSelected);
		Assert.Same(XboxOneOnlineTeamSelectionMenu.XboxOneInstance, BaseTransitioningMenu.CurrentMenu);

		// Moving right changes the synced teamId to 2 at once, but DataManager only follows after
		// the confirm.
		MenuScene.Press(KeyCode.RightArrow);
		Engine.Run(0.5f);
		Assert.Equal(2, Players[0].state.teamId);
		MenuScene.Press(KeyCode.Return);
		Engine.Run(2f);
		Assert.Equal(2, DataManager.Instance.PlayingCharacters[0].teamId);
		Assert.Empty(Engine.Exceptions);
	}
}
