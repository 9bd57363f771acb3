/*
 * Wobbles localScale by xScaleMax and yScaleMax times sin(rotation), with opposite default signs
 * so x widens while y narrows. Each Update removes the last offset, applies the current one and
 * advances rotation by speedRotation degrees per frame, not per second. Every wrap past 360 counts
 * a revolution and scales the amplitudes down; the effect destroys itself when revolutions run
 * out, and numRevolution of -1 keeps it running unchanged.
 */
using UnityEngine;

public class EffectSquash : AbstractAppliedEffect
{
    public float rotation;
    public float speedRotation = 30f;

    public float xScaleMax = 0.2f;
    public float yScaleMax = -0.2f;

    public float xScalePercentAfterRevolution = 0.5f;
    public float yScalePercentAfterRevolution = 0.5f;

    public int numRevolution = 1;

    private float mScaleXApplied;
    private float mScaleYApplied;

    protected override void Awake()
    {
        base.Awake();

        // Rotation starts at 0, so this first offset is zero.
        ApplyChanges();
    }

    protected override void Update()
    {
        if (mFinished)
        {
            return;
        }
        base.Update();

        CancelPreviousChanges();
        ApplyChanges();
        CalculateNextChanges();
    }

    protected void ApplyChanges()
    {
        mScaleXApplied = Mathf.Sin(rotation * Mathf.Deg2Rad) * xScaleMax;
        mScaleYApplied = Mathf.Sin(rotation * Mathf.Deg2Rad) * yScaleMax;
        OffsetLocalScale(mScaleXApplied, mScaleYApplied, 0);
    }

    protected void CancelPreviousChanges()
    {
        OffsetLocalScale(-mScaleXApplied, -mScaleYApplied, 0);
    }

    protected void CalculateNextChanges()
    {
        rotation += speedRotation;

        // At speed 30 rotation reaches exactly 360 without wrapping, so the first wrap comes on
        // the 13th Update, going from 390 to 30.
        if (rotation > 360)
        {
            rotation -= 360;
            CheckToDestroyAfterRevolution();
        }

        if (rotation < 0)
        {
            rotation += 360;
        }
    }

    protected void CheckToDestroyAfterRevolution()
    {
        if (numRevolution == -1)
        {
            return;
        }

        numRevolution--;

        xScaleMax *= xScalePercentAfterRevolution;
        yScaleMax *= yScalePercentAfterRevolution;

        if(numRevolution <= 0)
        {
            Destroy(this);
            mFinished = true;
        }
    }

    protected override void OnDestroy()
    {
        CancelPreviousChanges();

        base.OnDestroy();
    }

    public static EffectSquash AddEffect(GameObject aGo)
    {
        return aGo.AddComponent<EffectSquash>();
    }
}
