/*
 * Plays a full-screen transition clip: Show starts the in animation, the idle label stops it and
 * raises TransitionIdleReached, and Hide plays the out animation until the end label stops it,
 * raises TransitionEndReached and hides the object. mIsShown keeps Show from restarting it, and
 * BlockHide keeps the screen covered.
 */
using UnityEngine;
using System.Collections;
using System;
using pumpkin.display;
using pumpkin.events;


public class Transition : MovieClipWrapperBehaviour
{
	//Callback
	public event System.Action 		TransitionIdleReached;
	public event System.Action		TransitionEndReached;
	
	private const string 			CALL_TRANSITION_IDLE 	= "CallTransitionIdle";
	private const string 			IDLE_LABEL 				= "idle";
	private const string 			END_LABEL 				= "end";
	private const string 			IN_ANIMATION 			= "in";
	private const string 			OUT_ANIMATION 			= "out";
	
	private static Transition 		mInstance;
	
	protected MovieClip 			mConnectingMc;
	
	
	//State
	private bool 					mIsShown;
	private bool					mReachedIdle;
	private bool					mIsHideBlocked;

	private GameObject				mCamera;

	private Coroutine				mRoutine;

	//Accessor
	public static Transition Instance { get { return mInstance; } }
	

	//Monobehavior
	void Awake()
	{
		mInstance = this;
	}

	protected override void Start()
	{
		base.Start();

		mCamera = transform.parent.gameObject;

		//Initialize dictionnary of label callbacks
		mLabelCallbacks.Add(END_LABEL, OnTransitionEnd);
		mLabelCallbacks.Add(IDLE_LABEL, OnTransitionIdle);


		// Expects a child named top holding one named connecting; Show toggles only that inner
		// clip.
		mConnectingMc = mVisual.getChildByName<MovieClip>("top").getChildByName<MovieClip>("connecting");

	}


	//Call backs
	private void OnTransitionEnd()
	{
		mVisual.stop();

		if(TransitionEndReached != null)
			TransitionEndReached();

		base.Hide();

		mIsShown = false;
	} 
	
	/// <summary>
	/// Call back for Transition IDLE step : Used to load the level while the transition is finished
	/// </summary>
	private void OnTransitionIdle()
	{
		mVisual.stop();
	
		// WaitForSeconds runs on scaled time and would not finish at a time scale of zero, so
		// subscribers are called at once; otherwise after 0.3 s.
		if(Time.timeScale == 0.0f)
		{
			if(TransitionIdleReached != null)
				TransitionIdleReached();
		}
		else
		{
            mRoutine = ChainsawSingleton<ChainsawCoroutines>.Instance.StartCoroutine(DelayTransitionIdle());

		}

		// Set before a deferred event fires, so ReachedIdle can be true up to 0.3 s before
		// subscribers run.
		mReachedIdle = true;
	}

	private IEnumerator DelayTransitionIdle()
	{
        yield return new WaitForSeconds(0.3f);
		
		if(TransitionIdleReached != null)
			TransitionIdleReached();
	}

	//Interface

	public override void Show ()
	{
		Show(false);
	}

	/// <summary>
	/// Ignored while already shown, even with a different showConnectingFeedback value.
	/// </summary>
	public void Show(bool showConnectingFeedback)
	{
		if(!mIsShown)
		{
			base.Show();

			mIsShown = true;

			AudioController.Play(ESound.Transition1.ToString());

			mVisual.gotoAndPlay(IN_ANIMATION);

			mIsShown = true;
			mReachedIdle = false;

			mConnectingMc.visible = showConnectingFeedback;
		}

	
	}

	public override void Hide ()
	{
		// A blocked Hide is dropped, not deferred, so Hide must be called again after UnblockHide.
		if(mIsShown && !mIsHideBlocked)
		{
			AudioController.Play(ESound.Transition2.ToString());

			mVisual.gotoAndPlay(OUT_ANIMATION);
			mReachedIdle = false;
		}
	}
	
	public void BlockHide()
	{
		mIsHideBlocked = true;
	}
	
	public void UnblockHide()
	{
		mIsHideBlocked = false;
	}

	//Accessors
	public bool IsShown
	{
		get { return mIsShown; }
	}

	public bool ReachedIdle { get { return mReachedIdle; } }
	public bool IsHideBlocked { get { return mIsHideBlocked; } }
}
