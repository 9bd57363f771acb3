/*
 * Jitters an object around its start position for the duration, while the shake strength eases
 * from the given force down to zero. Each Update moves the object back to the position recorded at
 * Start, adds a random offset, and then updates the force for the next frame.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ShakePositionEffect : AbstractPositionEffect
    {
        /// <summary>
        /// Holds the current strength; originalShakeForce holds the value it eases down from.
        /// </summary>
        public Vector3 shakeForce;
        public Vector3 originalShakeForce;
        public override void Update()
        {
            if (mFinished)
            {
                return;
            }
            mTransform.position = mOriginalPosition;
            // A single Random.value scales all three axes, so the offset lies along the line of
            // the force, between minus half and plus half of it.
            OffsetPosition(Random.value * shakeForce - shakeForce * .5f);
            // Eases from the original force by −original and reaches zero at the end. With force
            // (1,0,0) and linear easing the force is (0.5,0,0) halfway, and the new value takes
            // effect from the next frame.
            shakeForce = mEasing.InterpolateValue(Vector3.zero - originalShakeForce, originalShakeForce, ElapsedTime, mDuration);
            CheckFinish();
        }

        public void SetShakeForce( Vector3 aShakeForce )
        {
            originalShakeForce = aShakeForce;
            shakeForce = aShakeForce;
        }

        public static ShakePositionEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration)
        {
            return Create(aAffected, aShakeForce, aDuration, Easings.LINEAR, true);
        }
        
        public static ShakePositionEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration, AbstractEasing aEasing)
        {
            return Create(aAffected, aShakeForce, aDuration, aEasing, true);
        }

        public static ShakePositionEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration, AbstractEasing aEasing, bool aStopOtherPositionEffects)
        {
            if (aStopOtherPositionEffects)
            {
                StopOtherPositionsEffects(aAffected);
            }
            ShakePositionEffect aSPE = SimpleSingleton<EffectsManager>.Instance.GetEffect<ShakePositionEffect>(aAffected);
            aSPE.SetShakeForce(aShakeForce);
            aSPE.Duration = aDuration;
            aSPE.Easing = aEasing;
            aSPE.ValidateDuration();

            return aSPE;
        }
    }
}
