/*
 * Jitters the local position every frame until removed, taking off the previous random offset
 * before adding a new one.
 */
using UnityEngine;

public class EffectShakeConstant : AbstractAppliedEffect {
    public float shakeForceX;
    public float shakeForceY;
    public float shakeAppliedX;
    public float shakeAppliedY;

    protected override void Update()
    {
        base.Update();


        OffsetPosition(-shakeAppliedX, -shakeAppliedY, 0);
        // Uniform within plus or minus half the force, times deltaTime: force 10 at 0.02 s per
        // frame gives at most 0.1.
        shakeAppliedX = (Random.value * shakeForceX - shakeForceX * 0.5f) * Time.deltaTime;
        shakeAppliedY = (Random.value * shakeForceY - shakeForceY * 0.5f) * Time.deltaTime;
        OffsetPosition(shakeAppliedX, shakeAppliedY, 0);
    }

    public static EffectShakeConstant Add(GameObject aGo, float aShakeX, float aShakeY)
    {
        EffectShakeConstant effect = aGo.AddComponent<EffectShakeConstant>();
        effect.shakeForceX = Mathf.Abs(aShakeX);
        effect.shakeForceY = Mathf.Abs(aShakeY);
        return effect;
    }
}
