/*
 * Models a game mode's end condition as an integer value with a start value, a localization term
 * for its label, and a text format. TimeGameCondition holds seconds, steps by 30 between a minimum
 * and a maximum, and shows minutes and seconds. NumberGameCondition steps by one between its
 * bounds and shows the plain number. NoGameCondition stands for modes with no adjustable
 * condition. Reset returns the value to the one passed to the constructor.
 */
using I2.Loc;
using UnityEngine;

public class AbstractGameCondition
{
    #region Members

    protected int mConditionValue;
    protected string mShownText;
    protected int mOriginalValue;

    #endregion

    #region Constructor

    public AbstractGameCondition(string aShownText, int aStartValue)
    {
        mShownText = aShownText;
        mConditionValue = aStartValue;
        mOriginalValue = aStartValue;
    }

    #endregion

    #region New Methods

    /// <summary>
    /// Does nothing in the base class, so NoGameCondition ignores left and right input.
    /// </summary>
    public virtual void MoveLeft()
    {

    }

    public virtual void MoveRight()
    {

    }

    /// <summary>
    /// Stores the value as given; the limits that subclasses apply in MoveLeft and MoveRight are
    /// not involved.
    /// </summary>
    public void ForceValue(int aValue)
    {
        mConditionValue = aValue;
    }

    #endregion

    #region Properties

    public int ConditionValue
    {
        get { return mConditionValue; }
    }

    /// <summary>
    /// The base class, and NoGameCondition through it, shows empty text.
    /// </summary>
    public virtual string ConditionValueText
    {
        get { return string.Empty; }
    }

    public string ShownText
    {
        // mShownText is a localization term, translated on every read.
        get { return LocalizationManager.GetTermTranslation(mShownText, false); }
    }

    public void Reset()
    {
        mConditionValue = mOriginalValue;
    }

    #endregion
}

public class TimeGameCondition : AbstractGameCondition
{
    private const string TEXT_FORMAT = "{0:0}:{1:00}";

    #region Members

    private int mMinValue;
    private int mMaxValue;

    #endregion

    #region Constructor

    public TimeGameCondition(string aShownText, int aStartValue) : base(aShownText, aStartValue)
    {
        // The default range runs from 30 seconds to 300 seconds (5 minutes).
        mMinValue = 30;
        mMaxValue = 300;
    }

    public TimeGameCondition(string aShownText, int aStartValue, int aMinValue, int aMaxValue) : base(aShownText, aStartValue)
    {
        mMinValue = aMinValue;
        mMaxValue = aMaxValue;
    }

    #endregion

    #region AbstractGameCondition

    public override void MoveLeft()
    {
        // The value is stepped and then clamped. Example: from 30, a left step stays at 30; from
        // 240, right steps give 270, then 300, then stay at 300.
        mConditionValue -= 30;
        mConditionValue = Mathf.Max(mMinValue, mConditionValue);
        
    }

    public override void MoveRight()
    {
        mConditionValue += 30;
        mConditionValue = Mathf.Min(mMaxValue, mConditionValue);
    }

    #endregion

    #region Properties

    public override string ConditionValueText
    {
        get { return FormatToTime(); }
    }

    #endregion

    #region New Methods

    private string FormatToTime()
    {
        // Example: 240 seconds gives 4 and 0, shown as "4:00", and 90 gives "1:30"; the format
        // pads the seconds to two digits.
        int minutes = mConditionValue / 60;
        int seconds = mConditionValue % 60;
        return string.Format(TEXT_FORMAT, minutes, seconds);
    }

    #endregion
}

public class NumberGameCondition : AbstractGameCondition
{
    #region Members

    protected int mMinimum;
    protected int mMaximum;

    #endregion

    #region Constructor

    public NumberGameCondition(string aShownText, int aStartValue, int aMinimum, int aMaximum) : base(aShownText, aStartValue)
    {
        mMinimum = aMinimum;
        mMaximum = aMaximum;
    }

    #endregion

    #region AbstractGameCondition

    public override void MoveLeft()
    {
        // Example for a round range of 1 to 10: from 1, a left step stays at 1, and from 10, a
        // right step stays at 10.
        mConditionValue--;
        mConditionValue = Mathf.Max(mMinimum, mConditionValue);
    }

    public override void MoveRight()
    {
        mConditionValue++;
        mConditionValue = Mathf.Min(mMaximum, mConditionValue);
    }

    #endregion

    #region Properties

    public override string ConditionValueText
    {
        get { return mConditionValue.ToString(); }
    }

    #endregion
}

public class NoGameCondition : AbstractGameCondition
{
    #region Constructor

    public NoGameCondition() : base(string.Empty, 0)
    {

    }

    #endregion
}
