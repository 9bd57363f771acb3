/*
 * Computes an elastic ease-in-out: over the first half of the duration the oscillation grows
 * toward the midpoint, and over the second half it decays onto the end value. Each half spans half
 * of aInterpolationAmount.
 */
using UnityEngine;

namespace EasyEffects {

  public class ElasticEaseInOut : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // t becomes elapsed/(duration/2), in 0..2; the exact end value is returned only when that
      // equals 2.
      if ((aElapsedTime /= aInterpolationDuration / 2f) == 2f)
        return aOriginalValue + aInterpolationAmount;
      // The period is 0.45·duration, but t counts half-durations, so (t − 1)·duration advances
      // twice as fast as elapsed time and an oscillation repeats every 0.225·duration.
      var period = aInterpolationDuration * (0.3f * 1.5f);
      var fS = period / 4f;
      // This test uses t before the −= 1 below shifts it. At t → 1 the sine is −1 and the exponent
      // is 0, so this branch reaches amount/2.
      if (aElapsedTime < 1)
        return -0.5f * (aInterpolationAmount * Mathf.Pow(2, 10 * (aElapsedTime -= 1)) * Mathf.Sin((aElapsedTime * aInterpolationDuration - fS) * (2 * Mathf.PI) / period)) + aOriginalValue;

      // At t = 1 this gives 0.5·amount·(−1) + amount = amount/2, matching the first half. The
      // decaying exponent then shrinks the swing around the full amount.
      return aInterpolationAmount * Mathf.Pow(2, -10 * (aElapsedTime -= 1)) * Mathf.Sin((aElapsedTime * aInterpolationDuration - fS) * (2 * Mathf.PI) / period) * .5f + aInterpolationAmount + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if ((aElapsedTime /= aInterpolationDuration / 2f) == 2f)
        return aOriginalValue + aInterpolationAmount;
      var period = aInterpolationDuration * (0.3f * 1.5f);
      var fS = period / 4f;
      if (aElapsedTime < 1)
        return -0.5f * (aInterpolationAmount * Mathf.Pow(2, 10 * (aElapsedTime -= 1f)) * Mathf.Sin((aElapsedTime * aInterpolationDuration - fS) * (2 * Mathf.PI) / period)) + aOriginalValue;

      return aInterpolationAmount * Mathf.Pow(2, -10 * (aElapsedTime -= 1)) * Mathf.Sin((aElapsedTime * aInterpolationDuration - fS) * (2 * Mathf.PI) / period) * .5f + aInterpolationAmount + aOriginalValue;
    }
  }

}
