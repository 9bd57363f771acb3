using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;

/// <summary>
/// Component form of MovieClipWrapper for the clip of this object's MovieClipBehaviour: the
/// callback stored for a frame label runs once when the playhead enters that label. mVisual and
/// mRenderer are set in Start.
/// </summary>
public class MovieClipWrapperBehaviour : MonoBehaviour
{
	protected MovieClip mVisual;
	protected Renderer mRenderer;
	protected Dictionary<string, Action> mLabelCallbacks = new Dictionary<string, Action>();
	private string mLastLabel;

	protected virtual void Start()
	{
		mVisual = GetComponent<MovieClipBehaviour>().movieClip;
		mRenderer = GetComponent<Renderer>();
		mVisual.addEventListener(CEvent.ENTER_FRAME, OnEnterFrame);
	}

	private void OnEnterFrame(CEvent aEvent)
	{
		string lLabel = mVisual.currentLabel;
		if (lLabel == mLastLabel)
		{
			return;
		}
		mLastLabel = lLabel;
		Action lCallback;
		if (lLabel != null && mLabelCallbacks.TryGetValue(lLabel, out lCallback))
		{
			lCallback();
		}
	}

	public virtual void Show()
	{
		mVisual.visible = true;
		if (mRenderer != null)
		{
			mRenderer.enabled = true;
		}
	}

	public virtual void Hide()
	{
		mVisual.visible = false;
		if (mRenderer != null)
		{
			mRenderer.enabled = false;
		}
	}

	public MovieClip Visual
	{
		get { return mVisual; }
	}
}
