/*
 * Computes a cubic ease-in-out: cubic acceleration over the first half of the duration and cubic
 * deceleration over the second, each covering half of aInterpolationAmount.
 */
using UnityEngine;

namespace EasyEffects {

  public class CubicEaseInOut : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // t = elapsed/(duration/2), so t < 1 is the first half, which ends at amount/2.
      if ((aElapsedTime /= aInterpolationDuration / 2) < 1)
        return aInterpolationAmount / 2 * aElapsedTime * aElapsedTime * aElapsedTime + aOriginalValue;
      // t − 2 runs −1..0, so t³ + 2 goes from 1 to 2, taking the value from amount/2 to the full
      // amount.
      return aInterpolationAmount / 2 * ((aElapsedTime -= 2) * aElapsedTime * aElapsedTime + 2) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if ((aElapsedTime /= aInterpolationDuration / 2) < 1)
        return aInterpolationAmount / 2 * aElapsedTime * aElapsedTime * aElapsedTime + aOriginalValue;
      return aInterpolationAmount / 2 * ((aElapsedTime -= 2) * aElapsedTime * aElapsedTime + 2) + aOriginalValue;
    }
  }

}
