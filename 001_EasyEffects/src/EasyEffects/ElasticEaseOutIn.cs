/*
 * Elastic out-in: the first half of the duration eases out over half the amount, and the second
 * half eases in over the other half.
 */
using UnityEngine;

namespace EasyEffects
{
    public class ElasticEaseOutIn : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // The first half doubles time so the inner ease-out runs its full course. With
            // duration 1 and elapsed 0.25 it is evaluated at 0.5, moving toward start + amount/2.
            if (aElapsedTime < aInterpolationDuration / 2)
            {
                return Easings.ELASTIC_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration);
            }
            // The second half starts from the midpoint value and maps elapsed d/2..d onto 0..d. At
            // elapsed = d it passes the full duration to the inner ease-in.
            return Easings.ELASTIC_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + (aInterpolationAmount / 2), (aElapsedTime * 2) - aInterpolationDuration, aInterpolationDuration);
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            if (aElapsedTime < aInterpolationDuration / 2)
            {
                return Easings.ELASTIC_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration);
            }
            return Easings.ELASTIC_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + (aInterpolationAmount / 2), (aElapsedTime * 2) - aInterpolationDuration, aInterpolationDuration);
        }
    }
}
