/*
 * Lets the player pick the bots' difficulty from one of two lists, chosen by how many characters
 * are playing. The one-player list has no None, while the multi-player list starts with it. Update
 * polls the player count every frame and swaps lists through ChangeList, which keeps the current
 * difficulty by value and maps None to Medium when only the one-player list applies. Every
 * selection path ends in SetSelectedIndex, which stores the difficulty and shows its localized
 * name. ForceData sets a value from outside, either as an enum or as its name.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class BotsDifficultySelector : LevelSelectItemSelector
{
    #region Constants

    private const string TEXT_PREFIX = "aiDifficulty_";

    #endregion

    #region Members

    /// <summary>
    /// Both lists are built once in the constructor, and mDifficulties always points at one of
    /// them; the reference comparisons in CheckForChangeList depend on that.
    /// </summary>
    private List<EAiDifficulty> mOnePlayerDiffs;
    private List<EAiDifficulty> mMultiplePlayerDiffs;

    private List<EAiDifficulty> mDifficulties;
    private EAiDifficulty mCurrentDiff;

    /// <summary>
    /// Lets Start skip its default when a value was already selected before Start ran, for example
    /// through ForceData.
    /// </summary>
    private bool mFirstSetDone;

    #endregion

    #region Constructor

    public BotsDifficultySelector()
    {
        mOnePlayerDiffs = new List<EAiDifficulty> { EAiDifficulty.Easy, EAiDifficulty.Medium, EAiDifficulty.Hard, EAiDifficulty.Extreme };
        mMultiplePlayerDiffs = new List<EAiDifficulty> { EAiDifficulty.None, EAiDifficulty.Easy, EAiDifficulty.Medium, EAiDifficulty.Hard, EAiDifficulty.Extreme };
    }

    #endregion

    #region New Methods

    protected override void Start()
    {
        base.Start();

        mDifficulties = mOnePlayerDiffs;
        if (!mFirstSetDone)
        {
            // Index 1 of the one-player list is Medium.
            SetSelectedIndex(1);
        }
    }

    protected override void SetSelectedIndex(int aIndex)
    {
        base.SetSelectedIndex(aIndex);

        mFirstSetDone = true;

        // The index must be valid for the list currently in mDifficulties, so callers switch lists
        // before calling this.
        mCurrentDiff = mDifficulties[aIndex];
        mTextField.text = LocalizationManager.GetTermTranslation(TEXT_PREFIX + mCurrentDiff.ToString(), false);
        mTextField.Commit();
    }

    public void ForceData(EAiDifficulty aDiff)
    {
        // None exists only in the multi-player list, so with one player it becomes Medium; without
        // this, IndexOf would find no entry.
        if (aDiff == EAiDifficulty.None && NumberPlayers <= 1)
        {
            aDiff = EAiDifficulty.Medium;
        }

        mDifficulties = NumberPlayers > 1 ? mMultiplePlayerDiffs : mOnePlayerDiffs;

        SetSelectedIndex(mDifficulties.IndexOf(aDiff));
    }

    public void ForceData(string aDiffString)
    {
        try
        {
            // Enum.Parse expects the enum member name, the same string CurrentSelectedText
            // returns; a name that doesn't match throws, and the exception is only logged, leaving
            // the selection unchanged.
            var aDiff = (EAiDifficulty)System.Enum.Parse(typeof(EAiDifficulty), aDiffString);
            ForceData(aDiff);
        }
        catch (System.Exception)
        {
            Debug.Log("Cannot parse ai difficulty steam message");
        }
    }

    private void Update()
    {
        CheckForChangeList();
    }

    protected virtual void CheckForChangeList()
    {
        // The lists are compared by reference, so a switch happens once per change in player count
        // rather than every frame.
        if (NumberPlayers > 1 && mDifficulties != mMultiplePlayerDiffs)
        {
            ChangeList(mMultiplePlayerDiffs);
        }
        else if (NumberPlayers <= 1 && mDifficulties != mOnePlayerDiffs)
        {
            ChangeList(mOnePlayerDiffs);
        }
    }

    protected void ChangeList(List<EAiDifficulty> aDiffList)
    {
        mDifficulties = aDiffList;

        // Example: with None selected in a two-player game, dropping to one player selects Medium,
        // which is index 1 of the one-player list.
        if (mCurrentDiff == EAiDifficulty.None && aDiffList == mOnePlayerDiffs)
        {
            mCurrentDiff = EAiDifficulty.Medium;
        }

        SetSelectedIndex(mDifficulties.IndexOf(mCurrentDiff));
    }

    #endregion

    #region Properties

    protected override int ItemCount
    {
        get { return mDifficulties.Count; }
    }

    public EAiDifficulty CurrentDiff
    {
        get { return mCurrentDiff; }
    }

    public override string CurrentSelectedText
    {
        get { return mCurrentDiff.ToString(); }
    }

    protected virtual int NumberPlayers
    {
        get
        {
            // Without the data manager or its character list, one player is assumed, which selects
            // the one-player list.
            if (DataManager.Instance == null || DataManager.Instance.PlayingCharacters == null)
            {
                return 1;
            }

            return DataManager.Instance.PlayingCharacters.Count;
        }
    }

    #endregion
}
