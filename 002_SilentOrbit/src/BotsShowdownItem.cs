/*
 * Main menu entry that starts a game with only bots. Confirming it sets the AllBots flag, clears
 * the player list and moves the menu on to level selection.
 */
using System.Collections.Generic;

/// <summary>
/// Sets data for an all bots game
/// </summary>
public class BotsShowdownItem : MainMenuItem
{
    /* ------------------------------------------------- */

    public BotsShowdownItem()
        : base()
    {

    }

    /* ------------------------------------------------- */

    override public void OnConfirmSelection(AbstractControls aControls)
    {
        base.OnConfirmSelection(aControls);

        DataManager.Instance.AllBots = true;
        // Passing an empty list means no human players carry over into level selection.
        DataManager.Instance.SetPlayers(new List<PlayingCharacterData>());
        mMenu.TransitionToNextMenu(NewLevelSelectionMenu.Instance);
    }
}
