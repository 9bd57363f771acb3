/*
 * Grows or shrinks a GameObject by a fixed amount added to its local scale over a set duration.
 * Each update sets the eased value between the scale recorded at start and that scale plus the
 * amount, then checks for the end. Create can first stop other scale effects, then takes a pooled
 * instance and fills in the amount, duration and easing.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ScaleByEffect : AbstractScaleEffect
    {
        protected Vector3 mScaleByValue;

        public ScaleByEffect()
        {
        }

        public override void Update()
        {
            base.Update();

            if (mFinished)
            {
                return;
            }

            // The amount is added, not multiplied: scale-by (1,1,1) from (2,2,2) a quarter of the
            // way through, with linear easing, gives (2.25,2.25,2.25).
            mTransform.localScale = mEasing.InterpolateValue( mScaleByValue, mOriginalScale, ElapsedTime, mDuration );

            CheckFinish();
        }

        public static ScaleByEffect Create(GameObject aAffectedGameObject, Vector3 aScaleBy, float aDuration)
        {
            return Create( aAffectedGameObject, aScaleBy, aDuration, Easings.LINEAR, true );
        }

        public static ScaleByEffect Create(GameObject aAffectedGameObject, Vector3 aScaleBy, float aDuration, AbstractEasing aEasing)
        {
            return Create( aAffectedGameObject, aScaleBy, aDuration, aEasing, true );
        }

        public static ScaleByEffect Create(GameObject aAffectedGameObject, Vector3 aScaleBy, float aDuration, AbstractEasing aEasing, bool aStopOtherScaleEffects)
        {
            if(aStopOtherScaleEffects)
                StopOtherScaleEffects( aAffectedGameObject );

            ScaleByEffect t = SimpleSingleton<EffectsManager>.Instance.GetEffect<ScaleByEffect>( aAffectedGameObject );
            t.mScaleByValue = aScaleBy;
            t.FillEssentialInfo( aDuration, aEasing );
            return t;
        }
    }
}
