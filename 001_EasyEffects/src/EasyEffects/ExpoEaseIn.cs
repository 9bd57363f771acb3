/*
 * Exponential ease-in: value = amount · 2^(10·(t/d − 1)) + start, nearly flat at first and steep
 * at the end.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ExpoEaseIn : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // The formula would give amount/1024 at time 0, so time 0 returns the start exactly.
            // At t = d the formula gives the full amount.
            return (aElapsedTime == 0) ? aOriginalValue : aInterpolationAmount * Mathf.Pow(2, 10 * ((aElapsedTime / aInterpolationDuration) - 1)) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return (aElapsedTime == 0) ? aOriginalValue : aInterpolationAmount * Mathf.Pow(2, 10 * ((aElapsedTime / aInterpolationDuration) - 1)) + aOriginalValue;
        }
    }
}
