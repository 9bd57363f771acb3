/*
 * Menu item base that starts a conditional transition to the lobby level menu; the default
 * condition is false, so without an override it never completes.
 */
using UnityEngine;
using I2.Loc;
using Steamworks;

public class SteamLobbyItems : AbstractMenuItem
{
	protected bool mTransitionShown;
	protected bool mLobbyJoined;
	
	protected void ShowLobbyMenu()
	{
		Debug.Log("SHOW LOBBY");
		
		mMenu.TransitionToNextMenuWithCondition(LobbyLevelSelectMenu.LobbyInstance, TransitionCondition);
	}
	
	protected virtual bool TransitionCondition()
	{
		return false;
	}
}
