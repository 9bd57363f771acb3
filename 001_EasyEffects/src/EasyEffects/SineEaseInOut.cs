using UnityEngine;

namespace EasyEffects
{
    /// <summary>
    /// Sine ease-in-out; half the amount is covered in each half of the duration.
    /// </summary>
    public class SineEaseInOut : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            // Rescales time so values below 1 belong to the first half.
            if ((aElapsedTime = aElapsedTime / (aInterpolationDuration / 2)) < 1)
            {
                return aInterpolationAmount / 2 * Mathf.Sin(Mathf.PI * aElapsedTime / 2) + aOriginalValue;
            }
            // Pre-decrement shifts the second half to 0..1 before the cosine.
            return -aInterpolationAmount / 2 * (Mathf.Cos(Mathf.PI * --aElapsedTime / 2) - 2) + aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            if ((aElapsedTime = aElapsedTime / (aInterpolationDuration / 2)) < 1)
            {
                return aInterpolationAmount / 2 * Mathf.Sin(Mathf.PI * aElapsedTime / 2) + aOriginalValue;
            }
            return -aInterpolationAmount / 2 * (Mathf.Cos(Mathf.PI * --aElapsedTime / 2) - 2) + aOriginalValue;
        }
    }
}
