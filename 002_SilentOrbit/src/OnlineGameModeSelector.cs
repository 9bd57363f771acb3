/*
 * A game mode selector limited to the unlocked online modes that drives the owning menu's level
 * and condition selectors on each change.
 */
using UnityEngine;

public class OnlineGameModeSelector : GameModeSelector
{
	/// <summary>
	/// mGameModes is assigned before base Awake so that base setup sees the online list.
	/// </summary>
	protected override void Awake ()
    {
        mGameModes = DataManager.Instance.UnlockedOnlineModes;

        base.Awake ();
	}

    /// <summary>
    /// During initialization the dependent selectors are forced. Later changes go through the
    /// switch methods and then AdditionalSwitchGameModeLogic.
    /// </summary>
    protected override void ChangeAccordingToGameMode()
    {
        if(mInitializing)
        {
            levelSelectMenu.LevelSelector.ForceToGameMode(mCurrentGameMode);
            levelSelectMenu.ConditionSelector.ForceToGameMode(mCurrentGameMode, false);
        }
        else
        {
            levelSelectMenu.LevelSelector.SetGameMode(mCurrentGameMode);
            levelSelectMenu.ConditionSelector.SwitchToGameMode(mCurrentGameMode);

            AdditionalSwitchGameModeLogic();
        }
    }

    protected virtual void AdditionalSwitchGameModeLogic()
    {
        
    }
}
