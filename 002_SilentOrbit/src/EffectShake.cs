/*
 * Adds fading to the constant shake: after the base jitter step, both forces are multiplied by
 * their fade factors each frame, snapped to zero below 0.01, and the component destroys itself
 * once both are zero.
 */
using UnityEngine;

public class EffectShake : EffectShakeConstant
{
    public float speedFadeX = 0.9f;
    public float speedFadeY = 0.9f;

    protected override void Update()
    {
        if (mFinished)
        {
            return;
        }

        base.Update();

        // Apply fading
        shakeForceX *= speedFadeX;
        shakeForceY *= speedFadeY;

        // With force 1 and fade 0.9 this snaps on the 44th frame; AddEffect keeps signs, so a
        // negative force snaps at once.
        if (shakeForceX < 0.01f)
        {
            shakeForceX = 0;
        }
        if (shakeForceY < 0.01f)
        {
            shakeForceY = 0;
        }

        if (shakeForceX <= 0 && shakeForceY <= 0)
        {
            mFinished = true;
            Destroy(this);
        }
    }

    public static EffectShake AddEffect(GameObject aGo, float aShakeX, float aShakeY)
    {
        EffectShake effect = aGo.AddComponent<EffectShake>();
        effect.shakeForceX = aShakeX;
        effect.shakeForceY = aShakeY;
        return effect;
    }
}
