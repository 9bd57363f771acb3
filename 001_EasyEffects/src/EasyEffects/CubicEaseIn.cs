/*
 * Computes a cubic ease-in whose value grows with the cube of normalized time, for Vector3 and
 * float.
 */
using UnityEngine;

namespace EasyEffects {

  public class CubicEaseIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // The /= makes aElapsedTime the normalized t before it is cubed; for example, halfway, t =
      // 0.5, gives 0.125 of the amount.
      return aInterpolationAmount * ((aElapsedTime /= aInterpolationDuration) * aElapsedTime * aElapsedTime) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      return aInterpolationAmount * ((aElapsedTime /= aInterpolationDuration) * aElapsedTime * aElapsedTime) + aOriginalValue;
    }
  }

}
