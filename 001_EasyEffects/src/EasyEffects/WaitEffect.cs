/*
 * Does nothing but run out its duration: Update only checks for the end, and Create sets just the
 * duration on a pooled instance.
 */
using UnityEngine;

namespace EasyEffects
{
    public class WaitEffect : AbstractEffect
    {
        public WaitEffect()
        {
        }

        public override void Update()
        {
            CheckFinish();
        }

        public static WaitEffect Create(float aDuration)
        {
            WaitEffect t = SimpleSingleton<EffectsManager>.Instance.GetEffect<WaitEffect>();
            t.Duration = aDuration;
            return t;
        }
    }
}
