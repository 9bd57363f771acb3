/*
 * Elastic ease-out: the value overshoots the target and settles onto it with a decaying sine wave.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ElasticEaseOut : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // Normalizes time to 0..1 in place. At exactly 1 it returns the end value, so the last
            // frame lands with no leftover wobble.
            if ((aElapsedTime = aElapsedTime / aInterpolationDuration) == 1)
            {
                return aOriginalValue + aInterpolationAmount;
            }
            // The period a is 0.3 of the duration and b is a quarter of a. At time 0 the sine is
            // sin(−π/2) = −1, so the result is amount·(−1) + amount + start = start.
            float a = aInterpolationDuration * .3f;
            float b = a / 4;
            return aInterpolationAmount * (Mathf.Pow(2, -10 * aElapsedTime) * Mathf.Sin((aElapsedTime * aInterpolationDuration - b) * (2 * Mathf.PI) / a)) + aInterpolationAmount + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            if ((aElapsedTime = aElapsedTime / aInterpolationDuration) == 1)
            {
                return aOriginalValue + aInterpolationAmount;
            }
            float a = aInterpolationDuration * .3f;
            float b = a / 4;
            return aInterpolationAmount * (Mathf.Pow(2, -10 * aElapsedTime) * Mathf.Sin((aElapsedTime * aInterpolationDuration - b) * (2 * Mathf.PI) / a)) + aInterpolationAmount + aOriginalValue;
        }
    }
}
