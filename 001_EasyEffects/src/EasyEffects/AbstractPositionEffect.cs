/*
 * Shared base for effects that drive a GameObject's Transform. It caches the transform on
 * Initialize and records the world position at each Start as the reference point for subclasses.
 * It stops itself once the transform is gone, and its static helper lets a Create method halt the
 * position effects already running on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EasyEffects
{
    public abstract class AbstractPositionEffect : AbstractEffect
    {
        protected Transform mTransform;
        protected Vector3 mOriginalPosition;

        protected AbstractPositionEffect() { }

        public override void Initialize(GameObject aAffected)
        {
            base.Initialize(aAffected);
            mTransform = mAffectedGameObject.transform;
        }

        public override void Dispose()
        {
            base.Dispose();
            mTransform = null;
        }

        protected void OffsetPosition(Vector3 aOffset)
        {
            Vector3 p = mTransform.localPosition;
            p += aOffset;
            mTransform.localPosition = p;
        }

        public override void Update()
        {
            // Unity's null check is also true for a destroyed object, so the effect ends itself
            // when its target is destroyed.
            if (mTransform == null)
            {
                Stop();
            }
        }

        public override AbstractEffect Start(bool aNeedsRegistration)
        {
            base.Start(aNeedsRegistration);
            mOriginalPosition = mTransform.position;
            return this;
        }


        protected static void StopOtherPositionsEffects(GameObject aAffected)
        {
            // Only the manager's active list is searched, so effects still waiting on a delay are
            // not stopped.
            List<AbstractPositionEffect> aEffects = SimpleSingleton<EffectsManager>.Instance.GetEffectsOfTypeAffectingGameObject<AbstractPositionEffect>(aAffected);
            for (int i = 0; i < aEffects.Count; i++)
            {
                aEffects[i].Stop();
            }
        }
    }
}
