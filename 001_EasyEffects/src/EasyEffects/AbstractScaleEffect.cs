/*
 * Base for effects that resize a GameObject: it caches the transform on initialize, records the
 * local scale each time the effect starts, and clears the transform on dispose. Update stops the
 * effect once the transform reference is null. A static helper stops every scale effect that the
 * manager reports on an object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EasyEffects
{
    public abstract class AbstractScaleEffect : AbstractEffect
    {
        protected Transform mTransform;
        protected Vector3 mOriginalScale;

        public override void Initialize( GameObject aAffected )
        {
            base.Initialize( aAffected );
            mTransform = aAffected.transform;
        }

        public override void Dispose()
        {
            base.Dispose();
            mTransform = null;
        }

        protected void OffsetScale(Vector3 aOffset)
        {
            Vector3 currentScale = mTransform.localScale;
            // Additive, so repeated calls build on each other: scale (1,2,1) offset by
            // (0.5,0.5,0.5) becomes (1.5,2.5,1.5).
            currentScale += aOffset;
            mTransform.localScale = currentScale;
        }

        public override void Update()
        {
            if(mTransform == null)
                Stop();
        }

        public override AbstractEffect Start( bool aNeedsRegistration )
        {
            base.Start( aNeedsRegistration );
            mOriginalScale = mTransform.localScale;
            return this;
        }

        protected static void StopOtherScaleEffects( GameObject aAffected )
        {
            List<AbstractScaleEffect> otherEffects = SimpleSingleton<EffectsManager>.Instance.GetEffectsOfTypeAffectingGameObject<AbstractScaleEffect>( aAffected );
            for(int i = 0; i < otherEffects.Count; i++)
            {
                otherEffects[i].Stop();
            }
        }
    }
}
