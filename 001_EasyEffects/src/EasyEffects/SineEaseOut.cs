/*
 * Sine ease-out: value = amount · sin(t/d · π/2) + start, fast at first and slowing toward the
 * end.
 */
using UnityEngine;

namespace EasyEffects
{
    public class SineEaseOut : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // The sine runs from 0 to 1 over the duration, so t = 0 gives the start and t = d
            // gives the full amount.
            return aInterpolationAmount * Mathf.Sin(aElapsedTime / aInterpolationDuration * (Mathf.PI / 2)) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return aInterpolationAmount * Mathf.Sin(aElapsedTime / aInterpolationDuration * (Mathf.PI / 2)) + aOriginalValue;
        }
    }
}
