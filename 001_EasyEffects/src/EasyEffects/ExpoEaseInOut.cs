/*
 * Exponential ease-in-out: an exponential ease-in over the first half of the duration and a
 * mirrored ease-out over the second half, each covering half the amount.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ExpoEaseInOut : AbstractEasing
    {

        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // Both ends are returned exactly, because the exponential halves only come within
            // amount/2048 of them.
            if (aElapsedTime == 0)
            {
                return aOriginalValue;
            }
            if (aElapsedTime == aInterpolationDuration)
            {
                return aOriginalValue + aInterpolationAmount;
            }
            // Rescales time by half the duration, so 0..1 is the first half and 1..2 is the
            // second.
            if ((aElapsedTime = aElapsedTime / (aInterpolationDuration / 2)) < 1)
            {
                return (aInterpolationAmount / 2 * Mathf.Pow(2, 10 * (aElapsedTime - 1)) + aOriginalValue);
            }
            // The pre-decrement shifts the second half back to 0..1. With amount 10, duration 2
            // and elapsed 1 it gives 5·(−1 + 2) = 5, the midpoint.
            return aInterpolationAmount / 2 * (-Mathf.Pow(2, -10 * --aElapsedTime) + 2) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            if (aElapsedTime == 0)
            {
                return aOriginalValue;
            }
            if (aElapsedTime == aInterpolationDuration)
            {
                return aOriginalValue + aInterpolationAmount;
            }
            if ((aElapsedTime = aElapsedTime / (aInterpolationDuration / 2)) < 1)
            {
                return (aInterpolationAmount / 2 * Mathf.Pow(2, 10 * (aElapsedTime - 1)) + aOriginalValue);
            }
            return aInterpolationAmount / 2 * (-Mathf.Pow(2, -10 * --aElapsedTime) + 2) + aOriginalValue;
        }
    }
}
