/*
 * Moves the local position out and back along a triangular curve: progress advances by deltaTime
 * divided by kickbackTime, the multiplier rises from 0 to 1 over the first half and falls back to
 * 0, and the offset is multiplier times force, replacing the previous frame's offset. The effect
 * destroys itself when progress leaves 0 to 1, and OnDestroy removes its last offset.
 */
using UnityEngine;

public class EffectKickbackElastic : AbstractAppliedEffect {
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

		// Start runs after AddEffect has set kickbackTime, so the duration passed there, in
		// seconds, is the one used.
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


		float mul = (prct<0.5f) ? prct * 2f : (1 - prct) * 2f;
        OffsetPosition(-kickbackAppliedX, -kickbackAppliedY, 0f);

		kickbackAppliedX = mul * kickbackForceX;
		kickbackAppliedY = mul * kickbackForceY;

        OffsetPosition(kickbackAppliedX, kickbackAppliedY, 0f);

		prct += prctMod * Time.deltaTime;
		if (prct >= 1 || prct < 0)
        {
			mFinished = true;
			Destroy(this);
		}
	}

    protected override void OnDestroy()
    {
        OffsetPosition(-kickbackAppliedX, -kickbackAppliedY, 0);

        base.OnDestroy();
    }

    public static EffectKickbackElastic AddEffect(GameObject aGo, float aKickbackX, float aKickbackY, float aTime)
    {
        EffectKickbackElastic effect = aGo.AddComponent<EffectKickbackElastic>();
        effect.kickbackForceX = aKickbackX;
        effect.kickbackForceY = aKickbackY;
        effect.kickbackTime = aTime;
        return effect;
    }

}
