/*
 * Offsets the local position by an amount that decays by kickbackEase each frame, removing last
 * frame's offset before adding the new one, and destroys itself once both axes are under 0.1,
 * undoing the remaining offset in OnDestroy.
 */
using UnityEngine;

public class EffectKickBack : AbstractAppliedEffect {
	public float kickbackForceX;
	public float kickbackForceY;
	public float kickbackAppliedX;
	public float kickbackAppliedY;

	public Vector2 kickbackEase = new Vector2(0.9f, 0.9f);
	
	protected override void Awake()
    {
        base.Awake();

		// Through AddEffect, Awake runs inside AddComponent before the forces are assigned, so
		// this offset is zero and the first Update applies force times ease.
		kickbackAppliedX = kickbackForceX;
		kickbackAppliedY = kickbackForceY;
		OffsetPosition(kickbackAppliedX, kickbackAppliedY, 0);
	}

	protected override void Update()
    {
		if (mFinished)
        {
			return;
		}

        base.Update();

		// Compute new wanted kickback values
		kickbackForceX *= kickbackEase.x;
		kickbackForceY *= kickbackEase.y;

		// Apply the new values
        OffsetPosition(-kickbackAppliedX, -kickbackAppliedY, 0);

		kickbackAppliedX = kickbackForceX;
		kickbackAppliedY = kickbackForceY;

        OffsetPosition(kickbackAppliedX, kickbackAppliedY, 0);

		// With force 1 and ease 0.9 the offset drops below 0.1 on the 22nd Update, since 0.9^22 is
		// about 0.098.
		if (Mathf.Abs(kickbackAppliedX) < 0.1f && Mathf.Abs(kickbackAppliedY) < 0.1f)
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

    public static EffectKickBack AddEffect(GameObject aGO, float aKickbackX, float aKickbackY)
    {
        EffectKickBack effect = aGO.AddComponent<EffectKickBack>();
        effect.kickbackForceX = aKickbackX;
        effect.kickbackForceY = aKickbackY;
        return effect;
    }
}
