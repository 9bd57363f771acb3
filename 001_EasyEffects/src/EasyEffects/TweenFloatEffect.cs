/*
 * Tweens a plain float from a start value to an end value over a duration and passes each eased
 * value to a callback, with no GameObject involved. Create takes a pooled instance without a
 * target and sets the values, duration, callback and easing. Each update computes the value,
 * invokes the callback if one is set, then checks for the end.
 */
using UnityEngine;
using EasyEffects;

namespace EasyEffects
{
    public class TweenFloatEffect : AbstractEffect
    {
        protected float mStartValue;
        protected float mEndValue;

        protected System.Action<float> mUpdateAction;

        public TweenFloatEffect()
        {
        }

        public override void Update()
        {
            if (mFinished)
                return;

            // The change is end minus start: with start 10 and end 4, linear easing at half time
            // gives 10 + (-6)(0.5) = 7.
            float v = mEasing.InterpolateValue( mEndValue - mStartValue, mStartValue, ElapsedTime, mDuration );
            if (mUpdateAction != null)
                mUpdateAction.Invoke( v );

            CheckFinish();
        }

        public void SetValues(float aStartValue, float aEndValue)
        {
            mStartValue = aStartValue;
            mEndValue = aEndValue;
        }

        public void SetUpdateAction(System.Action<float> aUpdateAction)
        {
            mUpdateAction = aUpdateAction;
        }

        public static TweenFloatEffect Create(float aStartValue, float aEndValue, float aDuration, System.Action<float> aUpdateAction)
        {
            return Create( aStartValue, aEndValue, aDuration, aUpdateAction, Easings.LINEAR );
        }

        public static TweenFloatEffect Create(float aStartValue, float aEndValue, float aDuration, System.Action<float> aUpdateAction, AbstractEasing aEasing)
        {
            TweenFloatEffect t = SimpleSingleton<EffectsManager>.Instance.GetEffect<TweenFloatEffect>();
            t.SetValues( aStartValue, aEndValue );
            t.Duration = aDuration;
            t.SetUpdateAction( aUpdateAction );
            t.Easing = aEasing;
            return t;
        }
    }
}
