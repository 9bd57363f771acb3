/*
 * Computes a circular ease-out that rises steeply at first and flattens as it reaches
 * aOriginalValue + aInterpolationAmount, for Vector3 and float.
 */
using UnityEngine;

namespace EasyEffects {

  public class CircEaseOut : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // With t = elapsed/duration − 1 in −1..0, √(1 − t²) is 0 at the start and 1 at the end; for
      // example, halfway gives √0.75 ≈ 0.866 of the amount.
      return aInterpolationAmount * Mathf.Sqrt(1.0f - (aElapsedTime = aElapsedTime / aInterpolationDuration - 1) * aElapsedTime) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      return aInterpolationAmount * Mathf.Sqrt(1.0f - (aElapsedTime = aElapsedTime / aInterpolationDuration - 1) * aElapsedTime) + aOriginalValue;
    }
  }

}
