using UnityEngine;

namespace EasyEffects
{
    /// <summary>
    /// Eases between a start and end position in local or world space.
    /// </summary>
    public class MoveToEffect : AbstractPositionEffect
    {
        protected Vector3 mStartPosition;
        protected Vector3 mEndPosition;

        protected bool mUseLocal;

        public override void Update( )
        {
            base.Update();

            if (mFinished) return;
            // The amount is the full distance, so the easing ends on the end position.
            if (mUseLocal)
                mTransform.localPosition = mEasing.InterpolateValue( mEndPosition - mStartPosition, mStartPosition, Time.realtimeSinceStartup - mStartTime, Duration );
            else
                mTransform.position = mEasing.InterpolateValue( mEndPosition - mStartPosition, mStartPosition, Time.realtimeSinceStartup - mStartTime, Duration );

            CheckFinish();
        }
    }
}
