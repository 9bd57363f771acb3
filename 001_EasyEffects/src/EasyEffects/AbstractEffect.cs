/*
 * Base for timed effects that the EffectsManager singleton runs. Setup gives an effect its target,
 * Duration and Easing. Start stamps the real-time clock and registers the effect with the manager,
 * which then calls Update every frame. Subclasses call CheckFinish, which ends the effect once
 * Duration has passed. Finish then either restarts the effect for another loop, or fires
 * OnFinished once and hands the effect back to the manager's pool, which Stop also does.
 */
using UnityEngine;

namespace EasyEffects
{
    public abstract class AbstractEffect
    {
        /// <summary>
        /// Fires on the last pass of a looping effect, or on the only pass otherwise, and is then
        /// cleared so that a later finish cannot fire it again.
        /// </summary>
        public System.Action OnFinished;

        public float StartTime { get { return mStartTime; } }
        public float Duration { get { return mDuration; } set { mDuration = value; } }
        public AbstractEasing Easing { get { return mEasing; } set { mEasing = value; } }
        public float DelayValue { get { return mDelay; } set { mDelay = value; } }
        public GameObject AffectedGameObject { get { return mAffectedGameObject; } }
        /// <summary>
        /// Initialize sets this to true. When CheckFinish ends the effect, this value decides
        /// whether the effect goes back to the manager and its pool.
        /// </summary>
        public bool HandledByEffectsManager { get { return mHandledByEffectsManager; } set { mHandledByEffectsManager = value; } }

        protected GameObject mAffectedGameObject;
        protected float mDuration;
        protected float mDelay;
        protected float mStartTime;
        protected bool mHandledByEffectsManager;
        protected bool mFinished;
        protected AbstractEasing mEasing;
        /// <summary>
        /// Counts the extra passes left: 0 plays once, a positive count adds that many restarts,
        /// and -1 or lower loops without end.
        /// </summary>
        protected int mNbrLoops;

        public abstract void Update();

        public virtual void Initialize(GameObject aAffected)
        {
            mAffectedGameObject = aAffected;
            mHandledByEffectsManager = true;
        }

        public virtual AbstractEffect DelayStart( float aDelay )
        {
            mDelay = aDelay;
            // This only queues the effect. Each frame the manager counts DelayValue down by
            // Time.deltaTime and calls Start once it reaches zero.
            SimpleSingleton<EffectsManager>.Instance.DelayEffect( this );
            return this;
        }

        public virtual AbstractEffect Loop()
        {
            return Loop( -1 );
        }

        public virtual AbstractEffect Loop( int aNumberOfTimes )
		{
			mNbrLoops = aNumberOfTimes;
			// Loop(2) plays three times in all: Finish lowers the count from 2 to 1, then from 1
			// to 0, restarting each time, and the pass that ends at 0 fires OnFinished.
			return Start();
		}

        public virtual AbstractEffect Start()
        {
            return Start( true );
        }

        public virtual AbstractEffect Start( bool aNeedsRegistration )
        {
            // Uses unscaled real time, so a change to the time scale does not slow the effect.
            mStartTime = Time.realtimeSinceStartup;
            mFinished = false;
            // Restarts from Finish pass false, because the effect is already in the active list.
            if (aNeedsRegistration)
            {
                SimpleSingleton<EffectsManager>.Instance.StartEffect(this);
            }
            return this;
        }

        protected void ValidateDuration()
        {
            // A zero duration is allowed only with Easings.NONE. HasReachedEndTime never becomes
            // true for such an effect, so it keeps running until Stop is called.
            if (mDuration <= 0 && mEasing != Easings.NONE)
            {
                throw new System.Exception("ERROR : An effect with a duration of 0 cannot be created with an Easing other than Easing.NONE");
            }
        }

        /// <summary>
        /// Time since the start, held at the duration so the last frame lands on the target.
        /// </summary>
        protected float ElapsedTime { get { return Mathf.Min(Time.realtimeSinceStartup - mStartTime, mDuration); } }

        public bool HasReachedEndTime()
        {
            // The duration test keeps zero-length effects from finishing on their own.
            return Time.realtimeSinceStartup >= mStartTime + mDuration && mDuration > 0;
        }

        public virtual void Stop()
        {
            mFinished = true;
            SimpleSingleton<EffectsManager>.Instance.ReturnEffect(this);
        }

        protected void CheckFinish()
        {
            // The mFinished guard prevents a second finish of the same pass.
            if (HasReachedEndTime() && !mFinished)
            {
                Finish(HandledByEffectsManager);
            }
        }

        public virtual void Finish()
        {
            Finish( true );
        }

        public virtual void Finish( bool aReturnEffect )
        {
            mFinished = true;
            // Any negative count is treated as endless, and the Max clamp holds it at -1.
            if (mNbrLoops > 0 || mNbrLoops <= -1)
			{
				mNbrLoops = Mathf.Max( mNbrLoops - 1, -1 );
				// Restarts without registering again. Subclasses capture their start position
				// here, so each pass begins where the previous one ended.
				Start( false );
			}
			else
			{
	            if (OnFinished != null)
	            {
	                OnFinished();
	                OnFinished = null;
	            }

	            // This is false when the effect is not marked as handled by the manager, which
	            // leaves the effect's lifetime to the caller.
	            if (aReturnEffect)
	            {
	                SimpleSingleton<EffectsManager>.Instance.ReturnEffect(this);
	            }
	        }
        }

        protected void FillEssentialInfo(float aDuration, AbstractEasing aEasing)
        {
            Duration = aDuration;
            Easing = aEasing;
            ValidateDuration();
        }

        public virtual void Dispose()
        {
            mAffectedGameObject = null;
            // Also clears what a stopped effect keeps, so its next user does not inherit its loops or callback.
            mNbrLoops = 0;
            OnFinished = null;
        }
    }
}
