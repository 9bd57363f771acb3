/*
 * Linear interpolation: value = amount · t / d + start, moving at the same speed throughout.
 */
using UnityEngine;

namespace EasyEffects
{
    public class Linear : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // With amount 10, start 0, elapsed 0.5 and duration 2 this gives 10 · 0.5 / 2 = 2.5.
            return aInterpolationAmount * aElapsedTime / aInterpolationDuration + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return aInterpolationAmount * aElapsedTime / aInterpolationDuration + aOriginalValue;
        }
    }
}
