/*
 * Moves an object's world position by a fixed offset over the duration. Create sets the effect up,
 * the inherited Start records the starting world position, and each Update places the object on
 * the eased path from there.
 */
using UnityEngine;

namespace EasyEffects
{
    public class MoveByEffect : AbstractPositionEffect
    {
        private Vector3 mMoveByValue;

        public override AbstractEffect Start(bool aNeedsRegistration)
        {
            base.Start(aNeedsRegistration);
            return this;
        }

        public override void Update()
        {
            // The base call stops the effect if the transform is gone; that sets mFinished, so the
            // check below returns.
            base.Update();

            if (mFinished)
            {
                return;
            }

            // Each Start records the position again, so a looped move begins each pass where the
            // last one ended and adds the offset once more.
            mTransform.position = mEasing.InterpolateValue(mMoveByValue, mOriginalPosition, ElapsedTime, mDuration);

            CheckFinish();
        }

        public static MoveByEffect Create(GameObject aAffectedGameObject, Vector3 aMoveByValue, float aDuration)
        { 
            return Create(aAffectedGameObject, aMoveByValue, aDuration, Easings.LINEAR, true);
        }

        public static MoveByEffect Create(GameObject aAffectedGameObject, Vector3 aMoveByValue, float aDuration, AbstractEasing aEasing)
        {
            return Create(aAffectedGameObject, aMoveByValue, aDuration, aEasing, true);
        }

        /// <summary>
        /// By default this first stops the other position effects on the object. The effect is not
        /// started here, so the caller still calls Start, Loop or DelayStart.
        /// </summary>
        public static MoveByEffect Create(GameObject aAffectedGameObject, Vector3 aMoveByValue, float aDuration, AbstractEasing aEasing, bool aStopOtherPositionEffects)
        {
            if (aStopOtherPositionEffects)
            {
                StopOtherPositionsEffects(aAffectedGameObject);
            }
            MoveByEffect aMoveByEffect = SimpleSingleton<EffectsManager>.Instance.GetEffect<MoveByEffect>(aAffectedGameObject);
            aMoveByEffect.mMoveByValue = aMoveByValue;
            aMoveByEffect.FillEssentialInfo(aDuration, aEasing);
            return aMoveByEffect;
        }
    }
}
