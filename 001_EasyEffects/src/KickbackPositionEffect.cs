/*
 * Knocks an object back by an offset at once and then eases it back to where it was. Start records
 * the world position, shifts the object by the kickback force, and stores the path from the
 * shifted position back to the original. Each Update places the object along that path until the
 * duration ends.
 */
using UnityEngine;
using EasyEffects;

public class KickbackPositionEffect : AbstractPositionEffect
{
    private Vector3 mOffsetBetweenStartAndEnd;
    private Vector3 mKickedBackPosition;
    private Vector3 mKickBackForce;

    public override void Update()
    {
        base.Update();

        if (mFinished) return;

        // With no parent, original (0,0,0) and force (0,0,−1), the object jumps to (0,0,−1) at
        // Start, and linear easing puts it at (0,0,−0.5) halfway.
        mTransform.position = mEasing.InterpolateValue(mOffsetBetweenStartAndEnd, mKickedBackPosition, ElapsedTime, mDuration);

        CheckFinish();
    }

    public override AbstractEffect Start(bool aNeedsRegistration)
    {
        base.Start(aNeedsRegistration);

        // The force goes through OffsetPosition, so it is added to the local position. The world
        // position read on the next line captures the result.
        OffsetPosition(mKickBackForce);
        mKickedBackPosition = mTransform.position;
        mOffsetBetweenStartAndEnd = mOriginalPosition - mKickedBackPosition;

        return this;
    }

    public void SetKickbackForce(Vector3 aKickbackForce)
    {
        mKickBackForce = aKickbackForce;
    }

    public static KickbackPositionEffect Create(GameObject aAffected, Vector3 aKickback, float aDuration)
    {
        return Create(aAffected, aKickback, aDuration, Easings.LINEAR);
    }
    public static KickbackPositionEffect Create(GameObject aAffected, Vector3 aKickback, float aDuration, AbstractEasing aKickbackEase)
    {
        return Create(aAffected, aKickback, aDuration, aKickbackEase, true);
    }
    /// <summary>
    /// By default this first stops the other position effects on the object. The effect is not
    /// started here, and the force acts only when Start runs.
    /// </summary>
    public static KickbackPositionEffect Create(GameObject aAffected, Vector3 aKickback, float aDuration, AbstractEasing aKickbackEase, bool aStopOtherPositionsEffect)
    {
        if (aStopOtherPositionsEffect)
        {
            StopOtherPositionsEffects(aAffected);
        }
        KickbackPositionEffect aKBE = SimpleSingleton<EffectsManager>.Instance.GetEffect<KickbackPositionEffect>(aAffected);
        aKBE.SetKickbackForce(aKickback);
        aKBE.Easing = aKickbackEase;
        aKBE.Duration = aDuration;
        aKBE.ValidateDuration();
        return aKBE;
    }
}
