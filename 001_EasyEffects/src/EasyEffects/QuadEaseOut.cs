/*
 * Quadratic ease-out: value = −amount · u · (u − 2) + start, with u = t/d, fast at first and then
 * slowing down.
 */
using UnityEngine;

namespace EasyEffects
{
    public class QuadEaseOut : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // Amount 10, elapsed 0.5 and duration 1 give −10 · 0.5 · (−1.5) = 7.5.
            return -aInterpolationAmount * (aElapsedTime /= aInterpolationDuration) * (aElapsedTime - 2) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return -aInterpolationAmount * (aElapsedTime /= aInterpolationDuration) * (aElapsedTime - 2) + aOriginalValue;
        }
    }
}
