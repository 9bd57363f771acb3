/*
 * Adds a decaying offset to localScale: each frame the force is multiplied by kickbackEase, last
 * frame's scale offset is removed and the new one added, so other scale effects on the same object
 * keep their own offsets. It destroys itself once both axes are below 0.1 and removes the rest in
 * OnDestroy.
 */
using UnityEngine;

public class EffectKickbackScale : AbstractAppliedEffect {
    public float kickbackForceX;
    public float kickbackForceY;
    public float kickbackAppliedX;
    public float kickbackAppliedY;

    public Vector2 kickbackEase = new Vector2(0.9f, 0.9f);

    protected override void Awake()
    {
        base.Awake();

        // Awake runs inside AddComponent before AddEffect assigns the forces, so this first offset
        // is zero.
        kickbackAppliedX = kickbackForceX;
        kickbackAppliedY = kickbackForceY;
        OffsetLocalScale(kickbackAppliedX, kickbackAppliedY, 0);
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
        OffsetLocalScale(-kickbackAppliedX, -kickbackAppliedY, 0);

        kickbackAppliedX = kickbackForceX;
        kickbackAppliedY = kickbackForceY;

        OffsetLocalScale(kickbackAppliedX, kickbackAppliedY, 0);

        // Example: force 0.5 with ease 0.9 falls below 0.1 after 16 Updates.
        if (Mathf.Abs(kickbackAppliedX) < 0.1f && Mathf.Abs(kickbackAppliedY) < 0.1f)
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

    public static EffectKickbackScale AddEffect(GameObject aGO, float aKickbackX, float aKickbackY)
    {
        EffectKickbackScale effect = aGO.AddComponent<EffectKickbackScale>();
        effect.kickbackForceX = aKickbackX;
        effect.kickbackForceY = aKickbackY;
        return effect;
    }
}
