/*
 * Wraps an arrow clip that rests on its "idle" label and plays from "next" when Animate is called.
 */
using pumpkin.display;
using pumpkin.events;

public class UIArrow
{
    private const string IDLE = "idle";
    private const string NEXT = "next";

    private MovieClip mVisual;

    public UIArrow(MovieClip aVisual)
    {
        mVisual = aVisual;
        mVisual.gotoAndStop(IDLE);
        mVisual.addEventListener(CEvent.ENTER_FRAME, OnEnterFrame);
    }

    public void Animate()
    {
        mVisual.gotoAndPlay(NEXT);
    }

    /// <summary>
    /// UIArrow has no base class, so nothing calls this automatically; the owner must call it to
    /// remove the frame listener.
    /// </summary>
    public void OnDestroy()
    {
        mVisual.removeEventListener(CEvent.ENTER_FRAME, OnEnterFrame);
    }

    private void OnEnterFrame(CEvent aEvent)
    {
        if (!mVisual.isPlaying)
            return;

        // Once the playing animation reaches the "idle" label, it stops there.
        if (mVisual.currentLabel == IDLE)
            mVisual.gotoAndStop(IDLE);
    }

    public MovieClip Visual { get { return mVisual; } }
}
