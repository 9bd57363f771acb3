/*
 * Shows and edits the end condition of the chosen game mode, such as a time limit or a number of
 * rounds, and moves out of view for modes whose condition is NoGameCondition. SetGameMode fetches
 * the mode's shared condition object from GameConditionsManager and shows its text. The Force path
 * places the selector instantly, while the Switch path animates it with iTween over 0.3 seconds.
 * Left and right input step the value through the condition object, so the stepping rules and
 * limits live in the condition types. mShowing and mHiding stop the same tween from starting
 * twice, and the completion callbacks clear them.
 */
using UnityEngine;

public class GameConditionSelector : LevelSelectItemSelector
{
    #region Constants

    private const string TWEEN_SHOW_NAME = "TWEEN_SHOW";
    private const string TWEEN_HIDE_NAME = "TWEEN_HIDE";

    private const string ON_SHOW_COMPLETE = "OnShowComplete";
    private const string ON_HIDE_COMPLETE = "OnHideComplete";

    #endregion

    #region Members

    /// <summary>
    /// Local positions for the shown and tucked-away states; they share x and z and differ only in
    /// height.
    /// </summary>
    protected Vector3 HIDDEN_POSITION = new Vector3(1.72f, 4.24f, 1.65f);
    protected Vector3 VISIBLE_POSITION = new Vector3(1.72f, 2.4f, 1.65f);

    /// <summary>
    /// True once shown or showing; Show and Hide use it to skip calls that would change nothing.
    /// </summary>
    protected bool mVisible;

    protected EGameModes mCurrentGameMode;
    /// <summary>
    /// Refers to the shared instance held by GameConditionsManager, so value changes made here are
    /// seen by anything that reads that dictionary.
    /// </summary>
    protected AbstractGameCondition mCondition;

    protected bool mShowing;
    protected bool mHiding;

    #endregion

    #region ChainsawBehaviour

    protected override void Start()
    {
        mCanHoldHoriz = true;
        base.Start();
    }

    public void ForceToGameMode(EGameModes aGameMode)
    {
        ForceToGameMode(aGameMode, true);
    }

    /// <summary>
    /// Passing false for aReset keeps the condition's current value instead of restoring its start
    /// value.
    /// </summary>
    public virtual void ForceToGameMode(EGameModes aGameMode, bool aReset)
    {
        SetGameMode(aGameMode, aReset);

        if (mCondition is NoGameCondition)
        {
            ForceHide();
        }
        else
        {
            ForceShow();
        }
    }

    protected void SetGameMode(EGameModes aGameMode, bool aReset)
    {
        mCurrentGameMode = aGameMode;
        mCondition = GameConditionsManager.GameConditions[aGameMode];

        if (aReset)
        {
            // Reset restores the value the condition was built with, for example 240 seconds for
            // Soccer.
            mCondition.Reset();
        }

        mTextField.text = mCondition.ConditionValueText;
        mTextField.Commit();
    }

    private void ForceShow()
    {
        mVisible = true;
        // mIsSelectable follows visibility, so a hidden selector can't be picked.
        mIsSelectable = true;

        transform.localPosition = VISIBLE_POSITION;
        // The scale is 0.9 when shown and zero when hidden, so the hidden selector is invisible as
        // well as moved.
        transform.localScale = new Vector3(0.9f, 0.9f, 1f);
    }

    private void ForceHide()
    {
        mVisible = false;
        mIsSelectable = false;

        transform.localPosition = HIDDEN_POSITION;
        transform.localScale = Vector3.zero;
    }

    public virtual void SwitchToGameMode(EGameModes aGameMode)
    {
        SetGameMode(aGameMode, true);

        if (mCondition is NoGameCondition)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }

    private void Show()
    {
        if (mShowing || mVisible)
        {
            return;
        }

        mShowing = true;
        mVisible = true;
        mHiding = false;

        mIsSelectable = true;

        // Stopping the opposite tween first keeps a half-finished hide from fighting the new show.
        iTween.StopByName(gameObject, TWEEN_HIDE_NAME);
        // iTween calls the oncomplete method by name on this object when the move ends; only the
        // move tween reports completion, and the scale tween runs for the same time.
        iTween.MoveTo(gameObject, iTween.Hash("name", TWEEN_SHOW_NAME, "position", VISIBLE_POSITION, "islocal", true, "time", 0.3f, "oncomplete", ON_SHOW_COMPLETE));
        iTween.ScaleTo(gameObject, iTween.Hash("name", TWEEN_SHOW_NAME, "scale", new Vector3(0.9f, 0.9f, 1f), "time", 0.3f));
    }

    private void OnShowComplete()
    {
        mShowing = false;
    }

    private void Hide()
    {
        if (mHiding || !mVisible)
        {
            return;
        }

        mHiding = true;
        mShowing = false;
        mVisible = false;

        mIsSelectable = false;

        iTween.StopByName(gameObject, TWEEN_SHOW_NAME);
        iTween.MoveTo(gameObject, iTween.Hash("name", TWEEN_HIDE_NAME, "position", HIDDEN_POSITION, "islocal", true, "time", 0.3f, "oncomplete", ON_HIDE_COMPLETE));
        iTween.ScaleTo(gameObject, iTween.Hash("name", TWEEN_HIDE_NAME, "scale", Vector3.zero, "time", 0.3f));
    }

    private void OnHideComplete()
    {
        mHiding = false;
    }

    public void ForceData(int aCondition)
    {
        // Used for values set from elsewhere. The text is refreshed and the same sound as a manual
        // step plays.
        mCondition.ForceValue(aCondition);
        mTextField.text = mCondition.ConditionValueText;
        mTextField.Commit();
        AudioController.Play(ESound.Next2.ToString());
    }

    public override void HorizontalMove(int aMove)
    {
        if (!mAllowHorizontalMove)
        {
            return;
        }

        // An aMove of zero changes no value but still refreshes the text and plays the sound.
        if (aMove > 0)
        {
            mRightAnimation.Play(ARROW_MOVE);
            mCondition.MoveRight();
        }
        else if (aMove < 0)
        {
            mLeftAnimation.Play(ARROW_MOVE);
            mCondition.MoveLeft();
        }

        mTextField.text = mCondition.ConditionValueText;
        mTextField.Commit();
        AudioController.Play(ESound.Next2.ToString());
    }

    #endregion

    #region Properties

    public int CurrentConditionValue
    {
        get { return mCondition.ConditionValue; }
    }

    public override string CurrentSelectedText
    {
        get { return mCondition.ConditionValueText; }
    }

    public string ShownTitle
    {
        get { return mCondition.ShownText; }
    }

    #endregion
}
