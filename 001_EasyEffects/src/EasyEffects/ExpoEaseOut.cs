/*
 * Exponential ease-out: value = amount · (1 − 2^(−10·t/d)) + start, fast at first and slowing
 * toward the end.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ExpoEaseOut : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // At t = d the formula would stop short by amount/1024, so the end value is returned
            // exactly at that point.
            return (aElapsedTime == aInterpolationDuration) ? aOriginalValue + aInterpolationAmount : aInterpolationAmount * (-Mathf.Pow(2, -10 * aElapsedTime / aInterpolationDuration) + 1) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return (aElapsedTime == aInterpolationDuration) ? aOriginalValue + aInterpolationAmount : aInterpolationAmount * (-Mathf.Pow(2, -10 * aElapsedTime / aInterpolationDuration) + 1) + aOriginalValue;
        }
    }
}
