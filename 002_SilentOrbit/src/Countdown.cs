/*
 * Plays a 3-2-1-Go clip. Number labels play matching sounds, "Go" plays its sound and runs the
 * caller's callback once, and "end" stops, hides and deactivates the object until Play runs again.
 */
using UnityEngine;
using System;
using pumpkin.swf;

public class Countdown : MovieClipWrapperBehaviour
{
	Action mOnAnimFinished;
	
	protected override void Start()
	{
		base.Start();
		
		mLabelCallbacks.Add("1", () => {DoCountdown(1);});
		mLabelCallbacks.Add("2", () => {DoCountdown(2);});
		mLabelCallbacks.Add("3", () => {DoCountdown(3);});
		mLabelCallbacks.Add("Go", OnCountdownGo);
		mLabelCallbacks.Add("end", OnAnimFinished);
		
		mVisual.gotoAndStop(0);
		Show();
	}
	
	// Label callbacks
	void DoCountdown(int aTime)
	{
		AudioController.Play(aTime.ToString());
	}
	
	void OnCountdownGo()
	{
		AudioController.Play(ESound.Go.ToString());
		
		// Cleared after use, so a replay without a new callback triggers nothing at Go.
		if (mOnAnimFinished != null)
			mOnAnimFinished.Invoke();
		
		mOnAnimFinished = null;
	}
	
	void OnAnimFinished()
	{
		mVisual.stop();
		Hide();
		
		// Reset
		gameObject.SetActive(false);
	}
	
	// Public methods
	public void Play(Action aOnFinish)
	{
		gameObject.SetActive(true);
		mOnAnimFinished = aOnFinish;
		Show();
		
		mVisual.gotoAndPlay(0);
	}
}
