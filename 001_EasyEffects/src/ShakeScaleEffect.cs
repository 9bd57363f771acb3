/*
 * Jitters a GameObject's local scale around the scale recorded at start, with a shake size that
 * the easing takes from the given force down to zero over the duration. Each update resets to the
 * recorded scale before adding a new random offset, so no jitter builds up. Create can stop other
 * scale effects, then sets the force, easing and duration and calls ValidateDuration.
 */
using UnityEngine;
using EasyEffects;

public class ShakeScaleEffect : AbstractScaleEffect
{
    public Vector3 shakeForce;
    public Vector3 shakeApplied;
    public Vector3 originalShakeForce;

    public ShakeScaleEffect()
    {
    }

    public override void Update()
    {
        base.Update();

        if (mFinished)
        {
            return;
        }

        mTransform.localScale = this.mOriginalScale;
        // One Random.value scales all axes, so with force (0.2,0.4,0) the offset runs from
        // (-0.1,-0.2,0) to (0.1,0.2,0) along one line.
        OffsetScale( Random.value * shakeForce - (shakeForce * 0.5f) );

        shakeForce = mEasing.InterpolateValue( Vector3.zero - originalShakeForce, originalShakeForce, ElapsedTime, mDuration );

        CheckFinish();
    }

    public void SetShakeForce(Vector3 aShakeForce)
    {
        originalShakeForce = aShakeForce;
        shakeForce = aShakeForce;
    }

    public static ShakeScaleEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration)
    {
        return Create( aAffected, aShakeForce, aDuration, Easings.LINEAR, true );
    }

    public static ShakeScaleEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration, AbstractEasing aEasing)
    {
        return Create( aAffected, aShakeForce, aDuration, aEasing, true );
    }

    public static ShakeScaleEffect Create(GameObject aAffected, Vector3 aShakeForce, float aDuration, AbstractEasing aEasing, bool aStopOtherScaleEffects)
    {
        if(aStopOtherScaleEffects)
            StopOtherScaleEffects( aAffected );

        ShakeScaleEffect effect = SimpleSingleton<EffectsManager>.Instance.GetEffect<ShakeScaleEffect>( aAffected );

        effect.SetShakeForce( aShakeForce );
        effect.Easing = aEasing;
        effect.Duration = aDuration;

        effect.ValidateDuration();

        return effect;
    }
}
