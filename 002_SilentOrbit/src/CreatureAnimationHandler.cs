using UnityEngine;
using SmoothMoves;

/// <summary>
/// Chooses between the Idle, Walk and Attack clips on the creature's bone animation. Other code
/// drives the choice by setting mIsMoving. Each unpaused fixed step cross-fades to Walk or Idle
/// unless an attack is running. Attack locks that choice for mAttackTime seconds and then resumes.
/// Init must be called before anything plays.
/// </summary>
public class CreatureAnimationHandler : ChainsawBehaviour
{
    #region Public Members
    public bool mIsMoving;
    /// <summary>
    /// Seconds the attack lock lasts before ResumeAfterAttack runs.
    /// </summary>
    public float mAttackTime;
    #endregion

    #region Private Members
    private BoneAnimation mAnimation;

    private bool mIsAttacking;
    private bool mIsInit;
    #endregion

    #region Main Methods
    public void Init()
    {
        mAnimation = GetComponent<BoneAnimation>();
		mIsInit = true;
    }

    /// <summary>
    /// Cancelling pending invokes drops any scheduled ResumeAfterAttack, so a reset creature does
    /// not resume late.
    /// </summary>
    public void Reset()
    {
        mIsAttacking = false;

        CancelInvoke();
    }

    private void FixedUpdate()
    {
        if( PauseManager.Instance != null && !PauseManager.Instance.IsGamePaused )
        {
			if( !mIsAttacking && mIsInit )
			{
				if( mIsMoving )
					Walk();
				else
					Idle();
			}
        }
        else
        {
            // While paused, or when there is no PauseManager, the animation stops and the moving
            // flag is cleared.
            mAnimation.Stop();
            mIsMoving = false;
        }
    }

    private void Idle()
    {
        // Cross-fades only when the clip is not already playing, so it is not restarted on every
        // step.
        if (!mAnimation.IsPlaying("Idle")) 
        {
            mAnimation.CrossFade("Idle");
        }
    }

    private void Walk()
    {
        if (!mAnimation.IsPlaying("Walk"))
        {
            mAnimation.CrossFade("Walk");
        }
    }

    public void Attack()
    {
		if( mIsInit )
		{
	        mAnimation.Play("Attack");
	        mIsAttacking = true;

	        Invoke("ResumeAfterAttack", mAttackTime);
		}
    }

    private void ResumeAfterAttack()
    {
        mIsAttacking = false;

        if (mIsMoving)
            Walk();
        else
            Idle();
    }
    #endregion

    #region Properties
    public BoneAnimation BoneAnimation 
    {
        get { return mAnimation; }
    }
    #endregion
}
