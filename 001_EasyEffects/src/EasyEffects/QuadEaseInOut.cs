/*
 * Quadratic ease-in-out: a quadratic ease-in over the first half and a mirrored ease-out over the
 * second half, each covering half the amount.
 */
using UnityEngine;

namespace EasyEffects
{
    public class QuadEaseInOut : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // Rescales time by half the duration. A value below 1 means the first half.
            if ((aElapsedTime = aElapsedTime / (aInterpolationDuration / 2)) < 1)
            {
                return aInterpolationAmount / 2 * aElapsedTime * aElapsedTime + aOriginalValue;
            }
            // The pre-decrement maps the second half onto 0..1. Amount 10, duration 2 and elapsed
            // 1.5 give −5 · (0.5 · (−1.5) − 1) = 8.75.
            return -aInterpolationAmount / 2 * ((--aElapsedTime) * (aElapsedTime - 2) - 1) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            if ((aElapsedTime = aElapsedTime / (aInterpolationDuration / 2)) < 1)
            {
                return aInterpolationAmount / 2 * aElapsedTime * aElapsedTime + aOriginalValue;
            }
            return -aInterpolationAmount / 2 * ((--aElapsedTime) * (aElapsedTime - 2) - 1) + aOriginalValue;
        }
    }
}
