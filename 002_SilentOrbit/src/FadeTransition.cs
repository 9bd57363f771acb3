/*
 * Fades a tk2d sprite's alpha to 1 with Show and to 0 with Hide over a given time. mShown holds
 * the target state: a request for the state already targeted returns at once, and its callback
 * never runs. A new fade cancels the running one, replaces its callback and starts from the
 * current alpha.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FadeTransition : ChainsawSingleton<FadeTransition>
{
	Action mCallback;
	
	tk2dSprite mSprite;
	
	bool mShown = true;
	
	public event Action OnFadeOutCompleted;
	
	protected override void Awake()
	{
		base.Awake();
		
		mSprite = GetComponent<tk2dSprite>();
	}
	
	public void ForceShow()
	{
		mShown = true;
		
		Color color = mSprite.color;
		color.a = 1;
		mSprite.color = color;
	}
	
	public void ForceHide()
	{
		mShown = false;
		
		Color color = mSprite.color;
		color.a = 0;
		mSprite.color = color;
	}
	
	public void Show(float aTime)
	{
		Show (aTime, null);
	}
	
	public void Show(float aTime, Action aCallback)
	{
		if (mShown)
			return;
		
		mShown = true;
		mCallback = aCallback;
		StopAllCoroutines();
		
		StartCoroutine(GotoAlphaInTime(1, aTime));
	}
	
	/// <summary>
	/// Alpha moves linearly: from 0.2 to 1 over 2 seconds it is 0.6 after 1 second. A time of 0
	/// skips the loop and sets the target directly.
	/// </summary>
	IEnumerator GotoAlphaInTime(float aAlpha, float aTime)
	{
		float baseAlpha = mSprite.color.a;
		float alphaDiff = aAlpha - baseAlpha;
		
		float time = Time.time;
		while (Time.time < time + aTime)
		{
			float timePassed = Time.time - time;
			float percent = timePassed / aTime;
			
			Color color = mSprite.color;
			color.a = baseAlpha + alphaDiff*percent;
			mSprite.color = color;
			
			yield return null;
		}
		
		Color color2 = mSprite.color;
		color2.a = aAlpha;
		mSprite.color = color2;
		
		OnComplete();
	}
	
	public void Hide(float aTime)
	{
		Hide (aTime, null);
	}
	
	public void Hide(float aTime, Action aCallback)
	{
		if (!mShown)
			return;
		
		mShown = false;
		mCallback = aCallback;
		
		StopAllCoroutines();
		StartCoroutine(GotoAlphaInTime(0, aTime));
	}
	
	void OnComplete()
	{
		if (mCallback != null)
		{
			mCallback.Invoke();
		}
		
		mCallback = null;
		
		// Fires after every finished fade in either direction, after the callback.
		if (OnFadeOutCompleted != null)
			OnFadeOutCompleted.Invoke();
	}
}
