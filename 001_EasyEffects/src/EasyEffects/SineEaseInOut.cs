/*
 * Sine ease-in-out: slow at both ends and fastest in the middle of the duration.
 */
using UnityEngine;

namespace EasyEffects
{
    public class SineEaseInOut : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // Half a cosine period over the whole duration.
            return -aInterpolationAmount / 2 * (Mathf.Cos(Mathf.PI * aElapsedTime / aInterpolationDuration) - 1) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // At elapsed d/2 the cosine is 0, giving −amount/2 · (−1) = amount/2 past the start.
            // At d the cosine is −1, giving the full amount.
            return -aInterpolationAmount / 2 * (Mathf.Cos(Mathf.PI * aElapsedTime / aInterpolationDuration) - 1) + aOriginalValue;
        }
    }
}
