using System;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;

/// <summary>
/// Wraps a uniSWF clip and runs the action stored for a frame label when the playhead reaches
/// that label. A label fires once on entry; frames that keep the same label do not fire it again.
/// </summary>
public class MovieClipWrapper
{
	protected MovieClip mVisual;
	protected Dictionary<string, Action> mLabelActions = new Dictionary<string, Action>();
	protected string mLastLabel;

	public MovieClipWrapper(MovieClip aVisual)
	{
		mVisual = aVisual;
		mVisual.addEventListener(CEvent.ENTER_FRAME, OnEnterFrame);
	}

	public void AddLabelAction(string aLabel, Action aAction)
	{
		mLabelActions[aLabel] = aAction;
	}

	public void RemoveLabelAction(string aLabel)
	{
		mLabelActions.Remove(aLabel);
	}

	private void OnEnterFrame(CEvent aEvent)
	{
		string lLabel = mVisual.currentLabel;
		if (lLabel == mLastLabel)
		{
			return;
		}
		mLastLabel = lLabel;
		Action lAction;
		if (lLabel != null && mLabelActions.TryGetValue(lLabel, out lAction))
		{
			lAction();
		}
	}

	public MovieClip Visual
	{
		get { return mVisual; }
	}
}
