/*
 * Drives a character-select clip through four labelled states: looping Idle, one-shot
 * IdleToSelected, looping SelectedIdle and one-shot SelectedToIdle. Each state frame holds a child
 * "visual" clip that does the playing. The ENTER_FRAME handler moves a finished one-shot state on
 * to its loop. It also turns label changes inside that clip into effects: camera shake, rays,
 * smoke and stars on the optional "additional" overlay. Destroy detaches the frame listener.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;

public class CharacterMenuAnimationWrapper
{
	const string IDLE_CHAR = "Idle";
	const string IDLE_TO_SELECTED = "IdleToSelected";
	const string SELECTED_IDLE = "SelectedIdle";
	const string SELECTED_TO_IDLE = "SelectedToIdle";
	const string VISUAL_STR = "visual";
	
	MovieClip mVisual;
	
	MovieClip mCurrentAnim;
	MovieClip mAdditional;
	string mCurrentAnimationName;
	
	CharacterSelectVisuals mVisualInfo;
	
	public CharacterMenuAnimationWrapper(CharacterSelectVisuals aVisual)
	{
		Construct(aVisual, aVisual.Scale, aVisual.Scale);
	}
	
	public CharacterMenuAnimationWrapper(CharacterSelectVisuals aVisual, float aForcedScaleX, float aForcedScaleY)
	{
		Construct(aVisual, aForcedScaleX, aForcedScaleY);
	}
	
	void Construct(CharacterSelectVisuals aVisual, float aForcedScaleX, float aForcedScaleY)
	{
		// The top clip only ever sits stopped on a state label; playback happens in its child.
		mVisualInfo = aVisual;
		mVisual = new MovieClip(aVisual.VisualPath);
		mVisual.scaleX = aForcedScaleX;
		mVisual.scaleY = aForcedScaleY;
		mVisual.x = mVisualInfo.OffsetX;
		mVisual.y = mVisualInfo.OffsetY;
		
		mCurrentAnimationName = IDLE_CHAR;
		mVisual.gotoAndStop(mCurrentAnimationName);
		mVisual.addEventListener(CEvent.ENTER_FRAME, OnEnterFrame);
		
		mAdditional = mVisual.getChildByName<MovieClip>("additional");
		// The overlay is optional, so every later use outside label events checks for null.
		if (mAdditional != null)
		{
			mAdditional.stopAll();
			mAdditional.visible = false;
		}
	}
	
	public void Destroy()
	{
		mVisual.removeAllEventListeners(CEvent.ENTER_FRAME);
	}
	
	void PlayCurrentAnimation(bool shouldLoop)
	{
		// The "visual" child is fetched again after each jump, as each state frame holds its own.
		mVisual.gotoAndStop(mCurrentAnimationName);
		mCurrentAnim = mVisual.getChildByName<MovieClip>(VISUAL_STR);
		mCurrentAnim.gotoAndPlay(1);
		mCurrentAnim.looping = shouldLoop;
	}
	
	public void ForceIdle()
	{
		mCurrentAnimationName = IDLE_CHAR;
		if (mAdditional != null)
		{
			mAdditional.gotoAndStop(1);
			mAdditional.visible = false;
		}
		PlayCurrentAnimation(true);
	}
	
	public void PlaySelected()
	{
		// Selection starts only from Idle, so a press during a transition is ignored.
		if (!CanSelect)
			return;
		
		mCurrentAnimationName = IDLE_TO_SELECTED;
		PlayCurrentAnimation(false);
		
		if (mAdditional != null)
		{
			mAdditional.visible = false;
		}
	}
	
	public void PlayUnselected(bool aForce)
	{
		// Without aForce, unselecting works only from looping SelectedIdle.
		if (!CanUnselect && !aForce)
			return;
		
		mCurrentAnimationName = SELECTED_TO_IDLE;
		PlayCurrentAnimation(false);
	}
	
	void HandleAnimEvent(string aLabelEvent)
	{
		switch (aLabelEvent)
		{
			case "shake":
				DoCameraShake();
				break;
			case "hiderays":
				HideRays();
				break;
			case "showrays":
				ShowRays();
				break;
			case "spawnsmoke":
				SpawnSmoke();
				break;
			// Star indices are 1-based: "showstars1" shows stars 1 and 2, "showstars2" only star
			// 2, "showstars3" all three.
			case "showstars2":
				ShowStars(new int[]{2});
				break;
			case "showstars1":
				ShowStars(new int[]{1,2});
				break;
			case "showstars3":
				ShowStars(new int[]{1,2,3});
				break;
			case "hidestars":
				HideStars();
				break;
		}
	}
	
	void HideStars()
	{
		mAdditional.gotoAndPlay("hide");
	}
	
	void ShowStars(int[] starsToShow)
	{
		mAdditional.gotoAndStop(1);
		mAdditional.visible = true;
		
		// A listed star that is already playing keeps running rather than restarting; unlisted
		// stars are hidden and stopped.
		for (int i = 1; i <= 3; i++)
		{
			bool shouldShow = false;
			for (int j = 0; j < starsToShow.Length; j++)
			{
				if (starsToShow[j] == i)
				{
					shouldShow = true;
					break;
				}
			}
			
			MovieClip star = mAdditional.getChildByName<pumpkin.display.MovieClip>("stars"+i);
			star.visible = shouldShow;
			if (shouldShow && !star.isPlaying)
			{
				star.gotoAndPlay(1);
			}
			else if (!shouldShow)
			{
				star.stop();
			}
		}
	}
	
	void ShowRays()
	{
		mAdditional.gotoAndPlay("showrays");
		
		MovieClip rays = mAdditional.getChildByName<pumpkin.display.MovieClip>("rays");
		rays.gotoAndStop(1);
		
		mAdditional.playAll();
		mAdditional.visible = true;		
	}
	
	void HideRays()
	{
		mAdditional.gotoAndPlay("hiderays");		
	}
	
	void DoCameraShake()
	{
		GameObject camera = Camera.main.gameObject;
		
		// Shakes the main camera for 0.4 seconds by up to 0.2 units on x and y.
		iTween.ShakePosition(camera, iTween.Hash("time", 0.4f, "amount", new Vector3(0.2f, 0.2f, 0)));
	}
	
	void SpawnSmoke()
	{
		mAdditional.gotoAndPlay(1);
		mAdditional.playAll();
		mAdditional.visible = true;
	}
	
	string mLastAnimLabel;
	void OnEnterFrame(CEvent aEvent)
	{
		// Measured before any state change below, so a finished clip switches state this same
		// frame.
		bool finished = mCurrentAnim.currentFrame == mCurrentAnim.totalFrames;
		
		// Comparing with last frame's label fires each label once on entry, not on every frame it
		// spans.
		if (!string.IsNullOrEmpty(mCurrentAnim.currentLabel) && mCurrentAnim.currentLabel != mLastAnimLabel)
		{
			HandleAnimEvent(mCurrentAnim.currentLabel);
		}
		
		mLastAnimLabel = mCurrentAnim.currentLabel;
		
		// One-shot states chain into loops: IdleToSelected into SelectedIdle, SelectedToIdle into
		// Idle.
		if (mCurrentAnimationName == IDLE_TO_SELECTED && finished)
		{
			mCurrentAnimationName = SELECTED_IDLE;
			PlayCurrentAnimation(true);
		}
		else if (mCurrentAnimationName == SELECTED_TO_IDLE && finished)
		{
			mCurrentAnimationName = IDLE_CHAR;
			PlayCurrentAnimation(true);
		}
	}
	
	public MovieClip Visual
	{
		get { return mVisual; }
	}
	
	public bool CanSelect
	{
		get { return mCurrentAnimationName == IDLE_CHAR; }
	}
	
	public bool CanUnselect
	{
		get { return mCurrentAnimationName == SELECTED_IDLE; }
	}
	
	public CharacterSelectVisuals VisualInfo
	{
		get { return mVisualInfo; }
	}
}
