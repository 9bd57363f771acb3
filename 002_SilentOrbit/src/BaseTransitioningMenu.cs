/*
 * Coordinates menu switches around a shared Transition. Leaving a menu locks it and shows the
 * transition. When TransitionIdleReached fires, the old menu hides and the next menu is shown. The
 * new menu dispatches MENU_LOADED, hides the transition and unlocks once TransitionEndReached
 * fires. A variant waits for a caller's condition, polling every 0.2 seconds, before the swap, and
 * can be cancelled. Static fields track the current and previous menus so that
 * ForceTransitionToMenu can start from whichever menu is active. Each handler removes itself from
 * the event it joined.
 */
using System;
using UnityEngine;
using System.Collections;

public class BaseTransitioningMenu : ChainsawBehaviour {
    #region Variables
    private const string WAIT_FOR_CONDITION = "WaitForCondition";

    /// <summary>
    /// Set in TransitionShown to the menu that was just hidden.
    /// </summary>
    protected static BaseTransitioningMenu mLastActiveMenu;
    /// <summary>
    /// Updated by Show and TransitionShown; ForceTransitionToMenu starts from this menu.
    /// </summary>
    protected static BaseTransitioningMenu mCurrentActiveMenu;
    #endregion

    #region Instance variables
    protected BaseTransitioningMenu mNextMenu;

    /// <summary>
    /// Condition polled by WaitForCondition. Setting it to null, on success or cancel, also ends
    /// the polling loop.
    /// </summary>
    private Func <bool> mCondition;

    protected bool mConnecting;

    /// <summary>
    /// Starts locked and is unlocked only when the transition has finished hiding, either after
    /// Show or after a cancelled conditional transition.
    /// </summary>
    protected bool mLocked = true;

    protected ERichPresenceIDs mRichPresenceType = ERichPresenceIDs.Menus;
    #endregion

    #region Public methods
    /// <summary>
    /// Swaps menus at once if the transition is already shown. Otherwise it waits for
    /// TransitionIdleReached, and OnTransitionShown unsubscribes itself.
    /// </summary>
    public void TransitionToNextMenu(BaseTransitioningMenu aMenuToTransition)
    {
        Locked = true;

        mNextMenu = aMenuToTransition;

        if (Transition.Instance.IsShown)
            OnTransitionShown();
        else
        {
            Transition.Instance.TransitionIdleReached += OnTransitionShown;
            Transition.Instance.Show();
        }
    }

    public void TransitionToNextMenuWithCondition(BaseTransitioningMenu aMenuToTransition, Func<bool> aCondition)
    {
        Locked = true;

        mCondition = aCondition;

        mNextMenu = aMenuToTransition;

        if (Transition.Instance.IsShown)
            OnTransitionShownCondition();
        else
        {
            Transition.Instance.TransitionIdleReached += OnTransitionShownCondition;
            Transition.Instance.Show();
        }
    }

    /// <summary>
    /// Clearing mCondition and mNextMenu ends any wait without showing a menu. The menu unlocks
    /// only after the transition has finished hiding.
    /// </summary>
    public void CancelTransitionWithCondition()
    {
        StopCoroutine(WAIT_FOR_CONDITION);
        Transition.Instance.TransitionIdleReached -= OnTransitionShownCondition;

        mCondition = null;
        mNextMenu = null;

        Transition.Instance.TransitionEndReached += OnTransitionHiddenConditionCancel;
        Transition.Instance.Hide();
    }

    protected void OnTransitionHiddenConditionCancel()
    {
        Locked = false;
    }

    protected void OnTransitionShownCondition()
    {
        Transition.Instance.TransitionIdleReached -= OnTransitionShownCondition;

        StartCoroutine(WaitForCondition());
    }

    /// <summary>
    /// Checks the condition immediately, then again after each 0.2-second wait. For example, a
    /// condition that becomes true at 0.5 seconds is seen at the third check, around 0.6 seconds.
    /// The null check after each wait lets a cancel end the loop without calling a null delegate.
    /// </summary>
    protected IEnumerator WaitForCondition()
    {
        while(!mCondition())
        {
            yield return new WaitForSeconds(0.2f);

            if(mCondition == null)
            {
                yield break;
            }
        }

        mCondition = null;

        TransitionShown();
    }

    /// <summary>
    /// Passes mConnecting to the transition. Subclasses override OnTransitionShownForGame to act
    /// once the transition is shown.
    /// </summary>
    public void ShowTransitionToGame()
    {
        Locked = true;

        Transition.Instance.TransitionIdleReached += OnTransitionShownForGame;
        Transition.Instance.Show(mConnecting);
    }

    protected virtual void OnTransitionShownForGame()
    {
        Transition.Instance.TransitionIdleReached -= OnTransitionShownForGame;
    }

    protected virtual void OnTransitionShown()
    {
        Transition.Instance.TransitionIdleReached -= OnTransitionShown;

        TransitionShown();
    }

    /// <summary>
    /// Hides this menu, records it as the last menu and shows mNextMenu if one is set. If
    /// ForceClearNextMenu emptied it, only the hide happens.
    /// </summary>
    protected void TransitionShown()
    {
        Hide();

        mLastActiveMenu = this;

        if (mNextMenu != null)
        {
            mCurrentActiveMenu = mNextMenu;

            mNextMenu.Show();
        }
    }

    public virtual void WaitForTransitionToHide()
    {
        Locked = true;

        Transition.Instance.TransitionIdleReached += OnTransitionDoneToHide;
    }

    void OnTransitionDoneToHide()
    {
        Transition.Instance.TransitionIdleReached -= OnTransitionDoneToHide;

        Hide();
    }

    /// <summary>
    /// Removes every idle-reached handler that this class adds elsewhere, so a hidden menu is not
    /// swapped later. Unity's overloaded equality makes a destroyed object compare equal to null,
    /// and the check skips that case.
    /// </summary>
    public virtual void Hide()
    {
        Transition.Instance.TransitionIdleReached -= OnTransitionShownForGame;
        Transition.Instance.TransitionIdleReached -= OnTransitionShown;
        Transition.Instance.TransitionIdleReached -= OnTransitionDoneToHide;

        if (this != null && gameObject != null)
        {
            gameObject.SetActive(false);

            Locked = true;
        }
    }

    public virtual void OnQuit()
    {

    }

    /// <summary>
    /// When IsHideBlocked is set, no hide is started and the menu stays locked.
    /// </summary>
    protected void TransitionToThisMenu()
    {
        Locked = true;

        GlobalEvents.Dispatch("MENU_LOADED", this);

        if (!Transition.Instance.IsHideBlocked)
        {
            Transition.Instance.TransitionEndReached += OnTransitionHidden;
            Transition.Instance.Hide();
        }
    }

    protected virtual void OnTransitionHidden()
    {
        Transition.Instance.TransitionEndReached -= OnTransitionHidden;

        Locked = false;

        GlobalEvents.Dispatch("MenuShownEvent", this);
    }

    /// <summary>
    /// Locked stays true from here until OnTransitionHidden runs.
    /// </summary>
    public virtual void Show()
    {
        mCurrentActiveMenu = this;

        PlatformManager.RichPresence.SetRichPresence(mRichPresenceType);

        gameObject.SetActive(true);

        TransitionToThisMenu();
    }

    public void ForceClearNextMenu()
    {
        mNextMenu = null;
    }

    #endregion

    #region Properties

    #region Public properties
    public virtual bool Locked
    {
        get{ return mLocked; }
        set{ mLocked = value; }
    }
    #endregion

    #region Public static properties
    /// This shows an unexpected behaviour, in case the current menu is a result
    /// of a loading screen with default value (MainMenu). Should not happen often.
    public static void ForceTransitionToMenu(BaseTransitioningMenu aMenuToTransition)
    {
        // With no menu shown yet, MainMenu.Instance performs the transition.
        if (mCurrentActiveMenu == null)
            mCurrentActiveMenu = MainMenu.Instance;

        mCurrentActiveMenu.TransitionToNextMenu(aMenuToTransition);
    }

    public static BaseTransitioningMenu CurrentMenu
    {
        get{ return mCurrentActiveMenu; }
    }
    #endregion
    #endregion
}
