/*
 * Lets the player pick a game mode from the unlocked offline modes and passes each choice to the
 * menu's description, condition selector and level selector. The first selection places those
 * parts instantly, and later selections animate them. ForceData sets a mode from outside, by value
 * or by name.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class GameModeSelector : LevelSelectItemSelector
{
    #region Constants

    private const string TEXT_PREFIX = "gameMode_";

    #endregion

    #region Members

    /// <summary>
    /// Taken from DataManager in Awake and again whenever ForceRefreshModes runs; ItemCount and
    /// every index follow this list.
    /// </summary>
    protected List<EGameModes> mGameModes;
    protected EGameModes mCurrentGameMode;
    public NewLevelSelectionMenu levelSelectMenu;

    /// <summary>
    /// True until the first SetSelectedIndex finishes. It selects the instant path in
    /// ChangeAccordingToGameMode and stops Start from overriding a selection forced earlier.
    /// </summary>
    protected bool mInitializing = true;

    #endregion

    #region ChainsawBehaviour

    protected override void Awake()
    {
        base.Awake();
        ForceRefreshModes();
    }

    public virtual void ForceRefreshModes()
    {        
        mGameModes = DataManager.Instance.UnlockedOfflineModes;
    }

    protected override void Start()
    {
        base.Start();
        if (mInitializing)
        {
            SetSelectedIndex(0);
        }
    }

    public override void OnMenuShown()
    {
        base.OnMenuShown();
    }

    public override void OnMenuHidden()
    {
        base.OnMenuHidden();
    }

    protected override void SetSelectedIndex(int aIndex)
    {
        base.SetSelectedIndex(aIndex);

        mCurrentGameMode = mGameModes[aIndex];
        mTextField.text = LocalizationManager.GetTermTranslation(TEXT_PREFIX + mCurrentGameMode.ToString(), false);
        mTextField.Commit();
        ChangeAccordingToGameMode();

        // Cleared only after ChangeAccordingToGameMode, so the first call still sees true.
        mInitializing = false;
    }

    protected virtual void ChangeAccordingToGameMode()
    {
        // When no description is assigned, none of the three parts is updated.
        if (levelSelectMenu.Description != null)
        {
            if (mInitializing)
            {
                levelSelectMenu.Description.ForceTo(mCurrentGameMode);
                // Passing false keeps the condition's existing value on this first placement.
                levelSelectMenu.ConditionSelector.ForceToGameMode(mCurrentGameMode, false);
                levelSelectMenu.LevelSelector.ForceToGameMode(mCurrentGameMode);
            }
            else
            {
                levelSelectMenu.Description.SwitchMode(mCurrentGameMode);
                levelSelectMenu.ConditionSelector.SwitchToGameMode(mCurrentGameMode);
                levelSelectMenu.LevelSelector.SetGameMode(mCurrentGameMode);
            }
        }
    }

    #endregion

    #region Methods

    private void OnDLCInstalled(GlobalEventObject obj)
    {
        ForceRefreshModes();
    }

    public void ForceData(EGameModes aMode)
    {
        SetSelectedIndex(mGameModes.IndexOf(aMode));
    }

    public void ForceData(string aModeString)
    {
        try
        {
            // Parses the enum member name, the same string CurrentSelectedText returns; an unknown
            // name throws, and the exception is only logged.
            var aMode = (EGameModes)System.Enum.Parse(typeof(EGameModes), aModeString);
            ForceData(aMode);
        }
        catch(Exception)
        {
            Debug.Log("Cannot parse game modes steam message");
        }
    }

    #endregion

    #region Properties

    protected override int ItemCount
    {
        get { return mGameModes.Count; }
    }

    public override string CurrentSelectedText
    {
        get { return mCurrentGameMode.ToString(); }
    }

    public EGameModes CurrentGameMode
    {
        get { return mCurrentGameMode; }
    }

    #endregion
}
