/*
 * Drives a stopwatch label on a challenge HUD: StartTimer records Time.time, Update redraws the
 * elapsed milliseconds each frame while running, and StopTimer freezes the reading so CurrentTime
 * and StringTime keep returning the final value.
 */
using UnityEngine;

public class BaseChallengeHud : ChainsawBehaviour
{
    protected tk2dTextMesh mTime;
    protected float mStartTime;
    protected bool mTimerRunning;

    /// <summary>
    /// -1 means no stop moment is recorded, so CurrentTime keeps counting live.
    /// </summary>
    protected float mEndTime = -1;

    protected virtual void Start()
    {
        mTime = gameObject.GetChildByName("txtTime").GetComponent<tk2dTextMesh>();
        ShowTime(0);
    }

    protected virtual void Update()
    {
        if (mTimerRunning)
        {
            // Converted to whole milliseconds and rounded down: started at 10.0 s and now at
            // 12.3456 s gives 2345.
            ShowTime(Mathf.FloorToInt(CurrentTime * 1000.0f));
        }
    }

    public void StartTimer()
    {
        mStartTime = Time.time;
        mEndTime = -1;
        mTimerRunning = true;
    }

    public void StopTimer()
    {
        mEndTime = Time.time;
        mTimerRunning = false;
    }

    /// <summary>
    /// aTime is in milliseconds; Commit is what makes the text mesh show the new string.
    /// </summary>
    protected void ShowTime(int aTime)
    {
        string text = StringUtil.StringifyTime(aTime, false);
        mTime.text = text;
        mTime.Commit();
    }

    public float CurrentTime
    {
        get
        {
            // After StopTimer the time stays frozen at the stop moment; StartTimer resets
            // mEndTime back to -1.
            if (mEndTime == -1)
                return Time.time - mStartTime;

            return mEndTime - mStartTime;
        }
    }

    public string StringTime
    {
        get
        {
            // Milliseconds as the HUD shows them, without the milliseconds part.
            return StringUtil.StringifyTime(Mathf.FloorToInt(CurrentTime * 1000.0f), true);
        }
    }
}
