/*
 * Computes a "back" ease-in that first moves slightly against aInterpolationAmount, then
 * accelerates to reach aOriginalValue + aInterpolationAmount when elapsed time equals the
 * duration.
 */
using UnityEngine;

namespace EasyEffects {

  public class BackEaseIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      var fS = 1.70158f;
      // With t = elapsed/duration, the factor t²((s+1)t − s) is negative until t = s/(s+1) ≈ 0.63
      // and is exactly 1 at t = 1; the /= turns the parameter into t for the later factors.
      return aInterpolationAmount * (aElapsedTime /= aInterpolationDuration) * aElapsedTime * ((fS + 1f) * aElapsedTime - fS) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      var fS = 1.70158f;
      return aInterpolationAmount * (aElapsedTime /= aInterpolationDuration) * aElapsedTime * ((fS + 1f) * aElapsedTime - fS) + aOriginalValue;
    }
  }

}
