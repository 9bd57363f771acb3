/*
 * Pushes localScale out and back on a triangular curve over kickbackTime seconds, replacing each
 * frame's scale offset with multiplier times force, and destroys itself when progress leaves 0 to
 * 1, removing the last offset in OnDestroy.
 */
using UnityEngine;

public class EffectKickbackScaleElastic : AbstractAppliedEffect {

    public float kickbackForceX;
    public float kickbackForceY;
    public float kickbackAppliedX;
    public float kickbackAppliedY;
    private float prct;
    public float kickbackTime = 30f;
    private float prctMod = 1f;

    protected override void Awake()
    {
        base.Awake();

        prct = 0;
    }

    protected override void Start()
    {
        base.Start();

        // kickbackTime is read in Start, after AddEffect sets it; a zero or negative time ends the
        // effect on its first frame in which time advances.
        prctMod = 1f / kickbackTime;
        kickbackAppliedX = 0;
        kickbackAppliedY = 0;
    }

    protected override void Update()
    {
        if (mFinished)
        {
            return;
        }

        base.Update();


        // Example: with time 2 s and force 0.4, at progress 0.75 the multiplier is (1 - 0.75) * 2
        // = 0.5, giving a scale offset of 0.2.
        float mul = (prct < 0.5f) ? prct * 2f : (1 - prct) * 2f;
        OffsetLocalScale(-kickbackAppliedX, -kickbackAppliedY, 0f);

        kickbackAppliedX = mul * kickbackForceX;
        kickbackAppliedY = mul * kickbackForceY;

        OffsetLocalScale(kickbackAppliedX, kickbackAppliedY, 0f);

        prct += prctMod * Time.deltaTime;
        if (prct >= 1 || prct < 0)
        {
            mFinished = true;
            Destroy(this);
        }
    }

    protected override void OnDestroy()
    {
        OffsetLocalScale(-kickbackAppliedX, -kickbackAppliedY, 0);

        base.OnDestroy();
    }

    public static EffectKickbackScaleElastic AddEffect(GameObject aGo, float aKickbackX, float aKickbackY, float aTime)
    {
        EffectKickbackScaleElastic effect = aGo.AddComponent<EffectKickbackScaleElastic>();
        effect.kickbackForceX = aKickbackX;
        effect.kickbackForceY = aKickbackY;
        effect.kickbackTime = aTime;
        return effect;
    }
}
