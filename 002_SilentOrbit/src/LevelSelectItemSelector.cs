/*
 * Base class for the level-select menu's selectors: confirming any of them confirms the whole
 * menu, and setting Locked turns off horizontal input and hides both arrows.
 */
using UnityEngine;

public class LevelSelectItemSelector : SelectorMenuItem
{
    protected bool mLocked;

    public override void OnConfirmSelection(AbstractControls aControls)
    {
        base.OnConfirmSelection(aControls);
        NewLevelSelectionMenu.Instance.Confirm();
    }

    #region Properties

    public bool Locked
    {
        set
        {
            mLocked = value;
            mAllowHorizontalMove = !value;
            mLeftArrow.SetActive(!value);
            mRightArrow.SetActive(!value);
        }
    }

    /// <summary>
    /// Text that names the current choice; null in this base class.
    /// </summary>
    public virtual string CurrentSelectedText
    {
        get { return null; }
    }

    #endregion
}
