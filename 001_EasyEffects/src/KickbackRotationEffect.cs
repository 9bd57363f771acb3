/*
 * Jolts a GameObject's rotation by a fixed Euler amount when started, then eases it back to the
 * rotation it had before. Start lets the base record the original rotation, applies the jolt,
 * reads back the result and computes the shortest angle back on each axis. Each update sets the
 * world rotation to the eased value between the jolted and original angles. Create can stop other
 * rotation effects, then sets the jolt, easing and duration and calls ValidateDuration.
 */
using UnityEngine;
using EasyEffects;

public class KickbackRotationEffect : AbstractRotationEffect
{
    Vector3 mOffsetBetweenStartAndEnd;
	Vector3 mKickedBackRotation;
    Vector3 mKickbackForce;

    public KickbackRotationEffect()
    {
    }

    public override void Update()
    {
        base.Update();

        if (mFinished)
        {
            return;
        }

        mTransform.rotation = Quaternion.Euler( mEasing.InterpolateValue( mOffsetBetweenStartAndEnd, mKickedBackRotation, ElapsedTime, mDuration ) );

        CheckFinish();
    }

    public override AbstractEffect Start( bool aNeedsRegistration )
    {
        base.Start( aNeedsRegistration );

        OffsetRotation( mKickbackForce );

        // Read back after the jump, so the offset is taken between Euler values, each wrapped to the shortest turn.
        mKickedBackRotation = mTransform.rotation.eulerAngles;
        // For example, with an original y of 350 and a jolted y of 20, DeltaAngle(20, 350) is -30.
        // The rotation then eases from 20 down through 0 to -10, which is the same angle as 350.
        mOffsetBetweenStartAndEnd = new Vector3( Mathf.DeltaAngle( mKickedBackRotation.x, mOriginalRotation.x ),
                                                 Mathf.DeltaAngle( mKickedBackRotation.y, mOriginalRotation.y ),
                                                 Mathf.DeltaAngle( mKickedBackRotation.z, mOriginalRotation.z ) );

        return this;
    }

    protected void SetKickbackForce(Vector3 aKickback)
    {
        mKickbackForce = aKickback;
    }

    public static KickbackRotationEffect Create(GameObject aAffected, Vector3 aKickback, float aDuration)
    {
        return Create( aAffected, aKickback, aDuration, Easings.LINEAR );
    }

    public static KickbackRotationEffect Create(GameObject aAffected, Vector3 aKickback, float aDuration, AbstractEasing aEasing)
    {
        return Create( aAffected, aKickback, aDuration, aEasing, true );
    }

    public static KickbackRotationEffect Create(GameObject aAffected, Vector3 aKickback, float aDuration, AbstractEasing aEasing, bool aStopOtherRotations)
    {
        if(aStopOtherRotations)
            StopOtherRotationEffects( aAffected );

        KickbackRotationEffect effect = SimpleSingleton<EffectsManager>.Instance.GetEffect<KickbackRotationEffect>( aAffected );

        effect.SetKickbackForce( aKickback );
        effect.Easing = aEasing;
        effect.Duration = aDuration;

        effect.ValidateDuration();

        return effect;
    }
}
