/*
 * Pops a GameObject's local scale by an added amount when started, then eases it back to the scale
 * recorded at start. Start lets the base record the original scale, adds the kickback, and stores
 * the jolted scale and the difference back to the original. Each update sets the eased value from
 * the jolted scale toward the original. Create can stop other scale effects, then sets the amount,
 * easing and duration and calls ValidateDuration.
 */
using UnityEngine;
using EasyEffects;

public class KickbackScaleEffect : AbstractScaleEffect
{
    Vector3 mOffsetBetweenStartAndEnd;
    Vector3 mKickedBackScale;
    Vector3 mKickbackForce;

    public KickbackScaleEffect()
    {
    }

    public override void Update()
    {
        base.Update();

        if (mFinished)
        {
            return;
        }

        mTransform.localScale = mEasing.InterpolateValue( mOffsetBetweenStartAndEnd, mKickedBackScale, ElapsedTime, mDuration );

        CheckFinish();
    }

    public override AbstractEffect Start( bool aNeedsRegistration )
    {
        base.Start( aNeedsRegistration );

        OffsetScale( mKickbackForce );

        mKickedBackScale = mTransform.localScale;
        // With an original of (1,1,1) and a kickback of (0.5,0.5,0.5), the jolted scale is
        // (1.5,1.5,1.5) and the offset is (-0.5,-0.5,-0.5), so the scale is back at (1,1,1) when
        // the effect ends.
        mOffsetBetweenStartAndEnd = mOriginalScale - mKickedBackScale;

        return this;
    }

    public void SetKickbackForce(Vector3 aKickback)
    {
        mKickbackForce = aKickback;
    }

    public static KickbackScaleEffect Create(GameObject aAffected, Vector3 aKickbackScale, float aDuration)
    {
        return Create( aAffected, aKickbackScale, aDuration, Easings.LINEAR, true );
    }

    public static KickbackScaleEffect Create(GameObject aAffected, Vector3 aKickbackScale, float aDuration, AbstractEasing aKickbackEase)
    {
        return Create( aAffected, aKickbackScale, aDuration, aKickbackEase, true );
    }

    public static KickbackScaleEffect Create(GameObject aAffected, Vector3 aKickbackScale, float aDuration, AbstractEasing aKickbackEase, bool aStopOtherScaleEffects)
    {
        if(aStopOtherScaleEffects)
            StopOtherScaleEffects( aAffected );

        KickbackScaleEffect effect = SimpleSingleton<EffectsManager>.Instance.GetEffect<KickbackScaleEffect>( aAffected );

        effect.SetKickbackForce( aKickbackScale );
        effect.Easing = aKickbackEase;
        effect.Duration = aDuration;

        effect.ValidateDuration();

        return effect;
    }
}
