/*
 * Sine out-in: a sine ease-out toward the midpoint over the first half, then a sine ease-in from
 * the midpoint to the end, each covering half the amount.
 */
using UnityEngine;

namespace EasyEffects
{
    public class SineEaseOutIn : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // Doubling time runs the inner curve over its full duration in half the time. At
            // elapsed d/4, for example, the ease-out is at its midpoint time.
            if (aElapsedTime < aInterpolationDuration / 2)
            {
                return Easings.SINE_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration);
            }
            // The second half starts from start + amount/2 and maps elapsed d/2..d onto 0..d,
            // passing the full duration to the inner ease-in at the end.
            return Easings.SINE_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + (aInterpolationAmount / 2), (aElapsedTime * 2) - aInterpolationDuration, aInterpolationDuration);
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            if (aElapsedTime < aInterpolationDuration / 2)
            {
                return Easings.SINE_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration);
            }
            return Easings.SINE_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + (aInterpolationAmount / 2), (aElapsedTime * 2) - aInterpolationDuration, aInterpolationDuration);
        }
    }
}
