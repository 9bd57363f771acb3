/*
 * Sine ease-in: value = −amount · cos(t/d · π/2) + amount + start, slow at first.
 */
using UnityEngine;

namespace EasyEffects
{
    public class SineEaseIn : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // At t = 0 the cosine is 1, so the result is the start. At t = d the cosine is 0, so
            // the result is start + amount.
            return -aInterpolationAmount * Mathf.Cos((aElapsedTime / aInterpolationDuration) * (Mathf.PI / 2)) + aInterpolationAmount + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return -aInterpolationAmount * Mathf.Cos((aElapsedTime / aInterpolationDuration) * (Mathf.PI / 2)) + aInterpolationAmount + aOriginalValue;
        }
    }
}
