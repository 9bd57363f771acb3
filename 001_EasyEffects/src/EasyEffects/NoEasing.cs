/*
 * An easing that ignores time and amount and always returns the start value, so the animated value
 * never moves.
 */
using UnityEngine;

namespace EasyEffects
{
    public class NoEasing : AbstractEasing
    {
        public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return aOriginalValue;
        }

        public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration)
        {
            return aOriginalValue;
        }
    }
}
