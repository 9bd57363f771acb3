/*
 * Base for effects that turn a GameObject: it caches the transform on initialize, records the
 * world Euler rotation each time the effect starts, and drops the transform on dispose. Subclass
 * updates that call this Update stop once the transform reference is null. A static helper stops
 * every rotation effect that the manager reports on an object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EasyEffects
{
    public abstract class AbstractRotationEffect : AbstractEffect
    {
        protected Transform mTransform;
        protected Vector3 mOriginalRotation;

        public override void Initialize( GameObject aAffected )
        {
            base.Initialize( aAffected );
            mTransform = aAffected.transform;
        }

        public override AbstractEffect Start( bool aNeedsRegistration )
        {
            base.Start( aNeedsRegistration );
            mOriginalRotation = mTransform.rotation.eulerAngles;
            return this;
        }

        public override void Dispose()
        {
            base.Dispose();
            mTransform = null;
        }

        protected void OffsetRotation(Vector3 aOffset)
        {
            Vector3 current = mTransform.localRotation.eulerAngles;
            // Euler sums may leave the 0 to 360 range: 350 plus 20 gives 370, which
            // Quaternion.Euler treats as 10.
            current += aOffset;
            mTransform.localRotation = Quaternion.Euler( current );
        }

        public override void Update()
        {
            if (mTransform == null)
                Stop();
        }

        protected static void StopOtherRotationEffects( GameObject aAffected )
        {
            List<AbstractRotationEffect> otherEffects = SimpleSingleton<EffectsManager>.Instance.GetEffectsOfTypeAffectingGameObject<AbstractRotationEffect>( aAffected );
            for(int i = 0; i < otherEffects.Count; i++)
            {
                otherEffects[i].Stop();
            }
        }
    }
}
