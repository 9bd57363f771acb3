/*
 * Jitters a GameObject's rotation around the rotation recorded at start, with a shake size that
 * the easing takes from the given force down to zero over the duration. Each update snaps the
 * rotation back to the recorded one before adding a new random offset, so the jitter never builds
 * up. Create can stop other rotation effects, then sets the force, easing and duration and calls
 * ValidateDuration.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ShakeRotationEffect : AbstractRotationEffect
    {
        public Vector3 shakeForce;
        public Vector3 shakeApplied;
        public Vector3 originalShakeForce; 

        public ShakeRotationEffect()
        {

        }

        public override void Update()
        {
            if (mFinished)
            {
                return;
            }

            mTransform.rotation = Quaternion.Euler( this.mOriginalRotation );
            // One scalar Random.value in [0,1] scales every axis, so the offset lies on a single
            // line between -force/2 and +force/2.
            OffsetRotation( Random.value * shakeForce - (shakeForce * 0.5f) );

            // The size shrinks from originalShakeForce to zero. With linear easing, (10,0,0) is
            // (5,0,0) at half time. Because it is computed after the offset, each frame uses the
            // previous frame's size.
            shakeForce = mEasing.InterpolateValue( Vector3.zero - originalShakeForce, originalShakeForce, ElapsedTime, mDuration );

            CheckFinish();
        }

        public void SetShakeForce(Vector3 aShakeForce)
        {
            this.originalShakeForce = aShakeForce;
            this.shakeForce = aShakeForce;
        }

        public static ShakeRotationEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration)
        {
            return Create( aAffected, aShakeForce, aDuration, Easings.LINEAR );
        }

        public static ShakeRotationEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration, AbstractEasing aEasing)
        {
            return Create( aAffected, aShakeForce, aDuration, aEasing, true );
        }

        public static ShakeRotationEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration, AbstractEasing aEasing, bool aStopOtherRotationEffects)
        {
            if(aStopOtherRotationEffects)
                StopOtherRotationEffects( aAffected );

            ShakeRotationEffect t = SimpleSingleton<EffectsManager>.Instance.GetEffect<ShakeRotationEffect>( aAffected );
            t.SetShakeForce( aShakeForce );
            t.Easing = aEasing;
            t.Duration = aDuration;

            t.ValidateDuration();

            return t;
        }
    }
}
