/*
 * Keeps a character's top-layer bone animation and its shadow in step, applying every play,
 * cross-fade and stop to both. Each unpaused frame picks the weapon's "New", idle or walk clip
 * from currentWeapon, isWalking and isPlayingWeapon. PlayWeaponAnim and PlayWeaponLoop put a
 * weapon clip on top and set isPlayingWeapon, which holds idle and walk off. Visual and Shadow
 * must both be assigned before updates run.
 */
using UnityEngine;
using System.Collections;

public class AnimationHandler : ChainsawBehaviour 
{
	#region Constants
	protected const string MINIGUN = "Minigun";
	protected const string IDLE = "Idle";
	protected const string WALK = "Walk";
    protected const string NEW = "New";
    protected const string SWORD_STR = "Sword";
    #endregion

    #region Members
    public bool isWalking;
	public bool isPlayingWeapon;
	public bool forceAnimReset;

    public string currentWeapon = SWORD_STR;

	protected string mCurrentTopAnim;
	protected string mReplaceAtlas;
	protected SmoothMoves.BoneAnimation mVisual;
	protected SmoothMoves.BoneAnimation mShadow;
	private Animation mAnimation;
	private AnimationState mAnimState;
	#endregion

	protected string mIdleWithWeapon;
	protected string mWalkWithWeapon;
    protected string lastWeapon = string.Empty;
    protected bool mIsWithNewWeapon;

	#region API
	private void Update() 
	{
		// Waits until Visual is assigned, then caches its Animation component once.
		if(mVisual == null)
		{
			return;		
		}

		if(mAnimation == null)
		{
			mAnimation = mVisual.GetComponent<Animation>();
		}

		// Animations stop unless a PauseManager exists and reports the game unpaused;
		// StopAnimation also sets forceAnimReset, so the first update after resuming returns to
		// idle unless the weapon changed.
		if(PauseManager.Instance != null && !PauseManager.Instance.IsGamePaused)
		{
			UpdateAnimations();
		}
		else
		{
			StopAnimation();
		}
	}

	protected virtual void UpdateAnimations()
	{
        // While a weapon-switch clip is showing, mIsWithNewWeapon blocks updates until
        // ResetNewWeapon clears it 0.22 s later.
        if(!mIsWithNewWeapon)
        { 
            if (lastWeapon != currentWeapon)
            {

                mIdleWithWeapon = IDLE + currentWeapon;
                mWalkWithWeapon = WALK + currentWeapon;
                mCurrentTopAnim = NEW + currentWeapon;
                mVisual.Play(mCurrentTopAnim);
                mShadow.Play(mCurrentTopAnim);

                mIsWithNewWeapon = true;
                Invoke("ResetNewWeapon", 0.22f);
            }
            else if (forceAnimReset || (!isWalking && !isPlayingWeapon && mCurrentTopAnim != mIdleWithWeapon))
            {
                // forceAnimReset wins even while walking; the walk branch takes over on the next
                // update.
                BlendTopAnimation(mIdleWithWeapon);
            }
            else if (isWalking && !isPlayingWeapon && mCurrentTopAnim != mWalkWithWeapon)
            {
                BlendTopAnimation(mWalkWithWeapon);
            }

            lastWeapon = currentWeapon;
        }
    }


    private void ResetNewWeapon()
    {
        mIsWithNewWeapon = false;
        // Resumes the minigun loop after its switch clip if the weapon is still firing.
        if(isPlayingWeapon && currentWeapon == MINIGUN)
        {
            PlayWeaponLoop(MINIGUN);
        }
    }


    protected void BlendTopAnimation(string aAnimation)
	{	
		mCurrentTopAnim = aAnimation;
        // Plays instantly instead of cross-fading when the clip is named exactly Sword or when the
        // weapon changed since the last update.
        if(aAnimation == SWORD_STR || lastWeapon != currentWeapon)
        {
            mVisual.Play(mCurrentTopAnim);
            mShadow.Play(mCurrentTopAnim);
        }
        else
        {
		    mVisual.CrossFade(mCurrentTopAnim, 0.1f);
		    mShadow.CrossFade(mCurrentTopAnim, 0.1f);
        }

		forceAnimReset = false;
	}

	public void StopAnimation()
	{
		mVisual.Stop();
		mShadow.Stop();
		forceAnimReset = true;
		isWalking = false;
	}



	public bool CanPlayAnim()
	{
		return gameObject.activeInHierarchy;
	}

	public bool PlayWeaponAnim(string aWeaponName, System.Action aOnAnimPlayed)
	{
        if(!gameObject.activeInHierarchy)
        {
            return false;
        }

		BlendTopAnimation(aWeaponName);
		isPlayingWeapon = true;
		StartCoroutine(CallbackOnAnimationEnd(aOnAnimPlayed));

        return true;
	}

	private IEnumerator CallbackOnAnimationEnd(System.Action aOnAnimPlayed)
	{
		// This is still the weapon clip, since the coroutine reaches this line inside
		// PlayWeaponAnim; it needs mAnimation cached by Update.
		mAnimState = mAnimation[mCurrentTopAnim];
		// Real duration is length over speed: a 1 s clip at speed 2 lasts 0.5 s, so the wait below
		// is 0.45 s.
		float timeLength = mAnimState.length / mAnimState.speed;

        yield return new WaitForSeconds(timeLength * 0.9f);

        isPlayingWeapon = false;
		UpdateAnimations();
		if(aOnAnimPlayed != null)
		{
			aOnAnimPlayed();
		}
	}

	public void PlayWeaponLoop(string aWeaponName)
	{
		BlendTopAnimation(aWeaponName);
		isPlayingWeapon = true;
	}

    public void StopWeaponAnimLoop(string aWeaponName)
	{
		isPlayingWeapon = false;
	}

	#endregion

	#region Properties

	public SmoothMoves.BoneAnimation Visual
	{
		get
		{
			return mVisual;
		}
		set
		{
			mVisual = value;
		}
	}

	public SmoothMoves.BoneAnimation Shadow
	{
		get
		{
			return mShadow;
		}
		set
		{
			mShadow = value;
		}
	}

	#endregion
}
