/*
 * Computes a circular ease-in-out: the first half of the duration follows an ease-in quarter
 * circle and the second half an ease-out one, each covering half of aInterpolationAmount.
 */
using UnityEngine;

namespace EasyEffects {

  public class CircEaseInOut : AbstractEasing {

    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // t = elapsed/(duration/2) lies in 0..2 over the duration. At t = 1 this branch reaches
      // amount/2.
      if ((aElapsedTime /= aInterpolationDuration / 2) < 1)
        return -aInterpolationAmount / 2 * (Mathf.Sqrt(1 - aElapsedTime * aElapsedTime) - 1) + aOriginalValue;
      // t − 2 runs −1..0, so √(1 − t²) + 1 goes from 1 to 2, moving the value from amount/2 to the
      // full amount.
      return aInterpolationAmount / 2 * (Mathf.Sqrt(1 - (aElapsedTime -= 2) * aElapsedTime) + 1) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if ((aElapsedTime /= aInterpolationDuration / 2) < 1)
        return -aInterpolationAmount / 2 * (Mathf.Sqrt(1 - aElapsedTime * aElapsedTime) - 1) + aOriginalValue;
      return aInterpolationAmount / 2 * (Mathf.Sqrt(1 - (aElapsedTime -= 2) * aElapsedTime) + 1) + aOriginalValue;
    }
  }

}
