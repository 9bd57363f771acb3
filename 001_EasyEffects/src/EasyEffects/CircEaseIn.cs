/*
 * Computes a circular ease-in whose value follows a quarter circle, starting flat and steepening
 * toward the end value, for Vector3 and float.
 */
using UnityEngine;

namespace EasyEffects {

  public class CircEaseIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // fProgress = √(1 − t²) − 1 runs from 0 at t = 0 to −1 at t = 1, so multiplying it by
      // −amount yields 0..amount.
      var fProgress = Mathf.Sqrt(1f - (aElapsedTime /= aInterpolationDuration)*aElapsedTime)-1;
      // NaN appears when |t| > 1 makes the square root argument negative, or when zero elapsed
      // time is divided by zero duration; the method then returns the end value.
      if (float.IsNaN(fProgress))
        return aOriginalValue + aInterpolationAmount;
      return -aInterpolationAmount * fProgress + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      float fProgress = Mathf.Sqrt(1f - (aElapsedTime /= aInterpolationDuration) * aElapsedTime) - 1;
      if (float.IsNaN(fProgress))
        return aOriginalValue + aInterpolationAmount;
      return -aInterpolationAmount * fProgress + aOriginalValue;
    }
  }

}
