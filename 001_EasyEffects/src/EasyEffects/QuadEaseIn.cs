/*
 * Quadratic ease-in: value = amount · (t/d)² + start, starting slowly and speeding up.
 */
using UnityEngine;

namespace EasyEffects
{
    public class QuadEaseIn : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // The /= stores the normalized time back into the parameter, so the second factor uses
            // it too. Amount 10, elapsed 1 and duration 2 give 2.5.
            return aInterpolationAmount * (aElapsedTime /= aInterpolationDuration) * aElapsedTime + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return aInterpolationAmount * (aElapsedTime /= aInterpolationDuration) * aElapsedTime + aOriginalValue;
        }
    }
}
