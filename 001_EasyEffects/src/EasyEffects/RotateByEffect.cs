/*
 * Turns a GameObject by a fixed Euler amount over a set duration. Each update sets the local
 * rotation to the eased value between the rotation recorded at start and that rotation plus the
 * amount, then checks for the end. Create can first stop other rotation effects on the object,
 * then takes an instance from the manager and fills in the amount, duration and easing.
 */
using UnityEngine;

namespace EasyEffects
{
    public class RotateByEffect : AbstractRotationEffect
    {
        Vector3 mRotateByValue;

        public RotateByEffect()
        {
        }

        public override void Update()
        {
            base.Update();

            if (mFinished)
            {
                return;
            }

            // With linear easing, a turn of (0,90,0) from (0,10,0) at half the duration sets
            // (0,55,0).
            mTransform.localRotation = Quaternion.Euler( mEasing.InterpolateValue( mRotateByValue, mOriginalRotation, ElapsedTime, mDuration ) );

            CheckFinish();
        }

        public static RotateByEffect Create(GameObject aAffectedGameObject, Vector3 aRotateBy, float aDuration)
        {
            return Create( aAffectedGameObject, aRotateBy, aDuration, Easings.LINEAR, true );
        }

        public static RotateByEffect Create(GameObject aAffectedGameObject, Vector3 aRotateBy, float aDuration, AbstractEasing aEasing)
        {
            return Create( aAffectedGameObject, aRotateBy, aDuration, aEasing, true );
        }

        public static RotateByEffect Create(GameObject aAffectedGameObject, Vector3 aRotateBy, float aDuration, AbstractEasing aEasing, bool aStopOtherRotationEffects)
        {
            if(aStopOtherRotationEffects)
                StopOtherRotationEffects( aAffectedGameObject );
            RotateByEffect t = SimpleSingleton<EffectsManager>.Instance.GetEffect<RotateByEffect>( aAffectedGameObject );
            t.mRotateByValue = aRotateBy;
            t.FillEssentialInfo( aDuration, aEasing );
            return t;
        }
    }
}
