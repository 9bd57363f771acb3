/*
 * On confirm, turns off all-bots mode and sends the main menu to character selection.
 */
using UnityEngine;

public class MultiplayerVersusItem : MainMenuItem
{
	public override void OnConfirmSelection(AbstractControls aControls)
	{
		base.OnConfirmSelection(aControls);
		DataManager.Instance.AllBots = false;
		mMenu.TransitionToNextMenu(CharacterSelectionMenu.Instance);
	}
}
