/*
 * Animates a colored arrow over a character, either kept shown or hidden after a delay. Show plays
 * "in" and may schedule DoHiding through Invoke. Hide cancels any pending timer and plays "out"
 * unless the indicator is kept shown. The "idle" and "end" labels stop the clip, and only "end"
 * marks it hidden.
 */
using UnityEngine;
using pumpkin.swf;
using pumpkin.display;

public class PlayerIndicator : MovieClipWrapperBehaviour
{
	private const string IN = "in";
	private const string OUT = "out";
	private const string END = "end";
	private const string IDLE = "idle";
	
	private MovieClip	mColorArrow;

	private bool		mShown;
	private bool		mIsInvoking;

	private Character mCharacter;

	private bool		mKeepShown;

	/// <summary>
	/// Setting this shows or hides at once. Show(float) without a positive time sets it to true, so Hide only animates out
	/// once it is false.
	/// </summary>
	public bool KeepShown
	{
		get { return mKeepShown; }
		set
		{
			mKeepShown = value;
			if (!mKeepShown)
			{
				Hide ();
			}
			else
			{
				Show ();
			}
		}
	}

	public bool Shown
	{
		get { return mShown; }
	}

	private void Awake ()
	{
		// Expects the Character component two levels up in the hierarchy.
		mCharacter = transform.parent.parent.GetComponent<Character> ();
	}

	protected override void Start ()
	{
		base.Start ();
		
		mColorArrow = mVisual.getChildByName<MovieClip> ("arrow");
		// The arrow frame is SkinId + 1 because clip frames start at 1.
		mColorArrow.gotoAndStop (mCharacter.SkinId + 1);
		mVisual.gotoAndStop (IN);
		
		mLabelCallbacks.Add (IDLE, OnStopLabelReached);
		mLabelCallbacks.Add (END, OnStopLabelReached);

	}

	public void Show (float aTime)
	{
		// mShown stays true until the "end" label, so Show does nothing during the "out"
		// animation.
		if (mShown)
		{
			return;
		}

		mVisual.gotoAndPlay (IN);
		mColorArrow.gotoAndStop (mCharacter.SkinId + 1);
		// A zero or negative time keeps the indicator up until KeepShown is set to false.
		mKeepShown = aTime <= 0.0f;
		mShown = true;

		if (aTime > 0.0f)
		{
			mIsInvoking = true;
			Invoke ("DoHiding", aTime);
		}
	}
	
	private void DoHiding ()
	{
		mIsInvoking = false;
		Hide ();
	}
	
	public override void Show ()
	{
		Show (0.0f);
	}
	
	public override void Hide ()
	{
		if (mIsInvoking)
		{
			// The pending timer is cancelled even when the early return below then skips the
			// animation.
			CancelInvoke ("DoHiding");
			mIsInvoking = false;
		}

		if (!mShown || KeepShown)
		{
			return;
		}

		mVisual.gotoAndPlay (OUT);
	}
	
	protected void OnStopLabelReached ()
	{
		if (mVisual.currentLabel == END)
		{
			mShown = false;
		}

		mVisual.stop ();
	}
}
