/*
 * Computes an elastic ease-in: a sine oscillation whose amplitude grows exponentially until it
 * lands on aOriginalValue + aInterpolationAmount at the end of the duration.
 */
using UnityEngine;

namespace EasyEffects {

  public class ElasticEaseIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // The exact end value is returned only when elapsed/duration compares equal to 1.
      if ((aElapsedTime /= aInterpolationDuration) == 1)
        return aOriginalValue + aInterpolationAmount;

      // The oscillation repeats every 0.3·duration of elapsed time. The phase shift of a quarter
      // period makes the sine equal −1 at t = 1, which gives exactly +amount.
      var period = aInterpolationDuration * 0.3f;
      var fS = period / 4f;
      // 2^(10(t−1)) is 1 at the end and 2^−10 ≈ 0.001 at the start, so the value begins within
      // about a thousandth of the amount from the original.
      return -(aInterpolationAmount * Mathf.Pow(2, 10 * (aElapsedTime -= 1)) * Mathf.Sin((aElapsedTime * aInterpolationDuration - fS) * (2 * Mathf.PI) / period)) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if ((aElapsedTime /= aInterpolationDuration) == 1)
        return aOriginalValue + aInterpolationAmount;

      float period = aInterpolationDuration * 0.3f;
      float fS = period / 4f;
      return -(aInterpolationAmount * Mathf.Pow(2, 10 * (aElapsedTime -= 1)) * Mathf.Sin((aElapsedTime * aInterpolationDuration - fS) * (2 * Mathf.PI) / period)) + aOriginalValue;
    }
  }

}
