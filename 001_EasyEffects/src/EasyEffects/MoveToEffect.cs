/*
 * Moves an object to a fixed target over the duration, in world space, or in local space when
 * mUseLocal is set. Start records where the object is. Each Update eases from that start toward
 * the target, taking the offset end − start from the two stored points every frame.
 */
using UnityEngine;

namespace EasyEffects
{
    public class MoveToEffect : AbstractPositionEffect
    {
        protected Vector3 mStartPosition;
        protected Vector3 mEndPosition;

        protected bool mUseLocal;

        public override void Update( )
        {
            base.Update();

            if (mFinished) return;
            // With start (0,0,0), target (4,0,0), linear easing and duration 2, elapsed 1 puts the
            // object at (2,0,0).
            if (mUseLocal)
                mTransform.localPosition = mEasing.InterpolateValue( mEndPosition - mStartPosition, mStartPosition, ElapsedTime, Duration );
            else
                mTransform.position = mEasing.InterpolateValue( mEndPosition - mStartPosition, mStartPosition, ElapsedTime, Duration );

            CheckFinish();
        }

        public override AbstractEffect Start( bool aNeedsRegistration )
        {
            base.Start( aNeedsRegistration );
            // The start is captured after the base call and in the same space that Update writes,
            // so the path begins exactly at the current position.
            mStartPosition = mUseLocal ? mTransform.localPosition : mTransform.position;
            return this;
        }

        public static MoveToEffect Create(GameObject aAffectedGameObject, Vector3 aMoveToValue, float aDuration)
        {
            return Create( aAffectedGameObject, aMoveToValue, aDuration, Easings.LINEAR, true );
        }

        public static MoveToEffect Create(GameObject aAffectedGameObject, Vector3 aMoveToValue, float aDuration, AbstractEasing aEasing)
        {
            return Create( aAffectedGameObject, aMoveToValue, aDuration, aEasing, true );
        }

        /// <summary>
        /// By default this first stops the other position effects on the object. The returned
        /// effect still needs Start, Loop or DelayStart.
        /// </summary>
        public static MoveToEffect Create(GameObject aAffectedGameObject, Vector3 aMoveToValue, float aDuration, AbstractEasing aEasing, bool aStopOtherPositionEffects)
        {
            if (aStopOtherPositionEffects)
                StopOtherPositionsEffects( aAffectedGameObject );
            MoveToEffect t = SimpleSingleton<EffectsManager>.Instance.GetEffect<MoveToEffect>( aAffectedGameObject );
            t.mEndPosition = aMoveToValue;
            t.FillEssentialInfo( aDuration, aEasing );
            return t;
        }
    }
}
