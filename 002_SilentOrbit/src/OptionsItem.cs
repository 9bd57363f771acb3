/*
 * On confirm, plays the base effect and sends the main menu to the options menu.
 */
using UnityEngine;

public class OptionsItem : MainMenuItem
{
	public override void OnConfirmSelection(AbstractControls aControls)
	{
		base.OnConfirmSelection(aControls);
		mMenu.TransitionToNextMenu(OptionsMenu.Instance);
	}
}
