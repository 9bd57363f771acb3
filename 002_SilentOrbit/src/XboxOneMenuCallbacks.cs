/*
 * A Bolt global listener that runs on every peer. Once Bolt has started, it spawns one networked
 * menu entity for each local player. When a player it owns is named, it builds the shared level
 * entity. It also passes the server's response and notification events to the console menu
 * singletons. Only BoltStartDone checks that the menus exist; the event handlers use the menu
 * instances directly, so those instances must already be set when the events arrive.
 */
using UnityEngine;
using Bolt;

/// <summary>
/// Every peer's side of the console online menus: makes the PlayerMenuData of its local players and,
/// when the server names one of them, the LevelMenuData; then applies the server's answers to the menus.
/// </summary>
[BoltGlobalBehaviour]
public class XboxOneMenuCallbacks : GlobalEventListener
{
	public override void BoltStartDone()
	{
		// Only where the console menus are loaded.
		if (XboxOneOnlineLevelSelect.OnlineLevelSelectInstance == null)
		{
			return;
		}

		foreach (PlayingCharacterData lPlayer in DataManager.Instance.PlayingCharacters)
		{
			// The token gives peers the uid and name when the entity attaches, and the same values
			// are also written into the replicated state below.
			PlayerMenuDataAttachedToken lToken = new PlayerMenuDataAttachedToken() { UID = lPlayer.uid, gamerName = lPlayer.userName };
			IMenuPlayerData lState = BoltNetwork.Instantiate(BoltPrefabs.PlayerMenuData, lToken).GetState<IMenuPlayerData>();
			lState.UID = lPlayer.uid;
			lState.gamerName = lPlayer.userName;
			// A negative characterType is clamped to skin 0.
			lState.skinId = Mathf.Max(lPlayer.characterType, 0);
		}
	}

	public override void OnEvent(CreateLevelDataForUID evnt)
	{
		PlayerMenuData lPlayer = PlayerMenuData.GetDataForPlayer(evnt.uid);
		// Only one level entity is made. It is skipped when one already exists, when the uid has
		// no menu data, or when this peer does not own that player's entity, so only the owning
		// peer answers.
		if (LevelMenuData.Instance != null || lPlayer == null || !lPlayer.entity.isOwner)
		{
			return;
		}

		if (DataManager.Instance.CurrentMap == null)
		{
			// With no map chosen, the first map that GetMapsOfType returns for Grail and 8 is
			// used.
			DataManager.Instance.CurrentMap = MapsManager.Instance.GetMapsOfType(EGameModes.Grail, 8)[0];
		}

		MapInfosProtocolToken lToken = new MapInfosProtocolToken();
		lToken.gameMode = DataManager.Instance.CurrentMap.gameMode;
		lToken.difficulty = DataManager.Instance.AIDifficulty;
		lToken.mapScene = DataManager.Instance.CurrentMap.mapScene;
		// The condition value for the chosen mode travels in the token as additionalInfo.
		lToken.additionalInfo = GameConditionsManager.GameConditions[lToken.gameMode].ConditionValue;
		lToken.ownerUID = evnt.uid;
		// The mode is also written to the entity state as its int value.
		BoltNetwork.Instantiate(BoltPrefabs.LevelMenuData, lToken).GetState<IMenuLevelData>().gameMode = (int)lToken.gameMode;
	}

	public override void OnEvent(CharacterSelectionResponse evnt)
	{
		if (evnt.success)
		{
			XboxOneOnlineCharacterSelectionMenu.ConsoleInstance.ConfirmSelectionForUID(evnt.uid, evnt.skinId);
		}
		else
		{
			XboxOneOnlineCharacterSelectionMenu.ConsoleInstance.SelectionFailedForUID(evnt.uid);
		}
	}

	public override void OnEvent(TeamChangeResponse evnt)
	{
		if (evnt.success)
		{
			// The last argument is false for a move the player asked for;
			// RandomizeTeamNotification passes true.
			XboxOneOnlineTeamSelectionMenu.XboxOneInstance.ConfirmMoveForUID(evnt.UID, evnt.teamId, false);
		}
		else
		{
			XboxOneOnlineTeamSelectionMenu.XboxOneInstance.MoveFailedForUID(evnt.UID);
		}
	}

	public override void OnEvent(RandomizeTeamNotification evnt)
	{
		// The countdown is over: the team is final.
		XboxOneOnlineTeamSelectionMenu.XboxOneInstance.ConfirmMoveForUID(evnt.uid, evnt.teamId, true);
	}

	public override void OnEvent(RandomizeMapNotification evnt)
	{
		XboxOneOnlineLevelSelect.OnlineLevelSelectInstance.ForceRandomizeMap(evnt.mapName);
	}

	public override void OnEvent(ConsoleOnlineMenuConfirm evnt)
	{
		// confirmingMenu arrives as an int and is compared with EConsoleMenus values; any other
		// menu is ignored.
		if (evnt.confirmingMenu == (int)EConsoleMenus.LevelSelect)
		{
			XboxOneOnlineLevelSelect.OnlineLevelSelectInstance.Confirm();
		}
		else if (evnt.confirmingMenu == (int)EConsoleMenus.TeamSelection)
		{
			XboxOneOnlineTeamSelectionMenu.XboxOneInstance.DoConfirm();
		}
	}
}
