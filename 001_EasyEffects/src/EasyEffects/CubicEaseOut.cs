/*
 * Computes a cubic ease-out that moves fast at first and slows into aOriginalValue +
 * aInterpolationAmount, for Vector3 and float.
 */
using UnityEngine;

namespace EasyEffects {

  public class CubicEaseOut : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // With t = elapsed/duration − 1 in −1..0, t³ + 1 runs from 0 to 1; for example, halfway
      // gives −0.125 + 1 = 0.875 of the amount.
      return aInterpolationAmount * ((aElapsedTime = aElapsedTime / aInterpolationDuration - 1) * aElapsedTime * aElapsedTime + 1) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      return aInterpolationAmount * ((aElapsedTime = aElapsedTime / aInterpolationDuration - 1) * aElapsedTime * aElapsedTime + 1) + aOriginalValue;
    }
  }

}
