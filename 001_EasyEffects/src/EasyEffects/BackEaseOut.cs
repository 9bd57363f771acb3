/*
 * Computes a back ease-out that overshoots aOriginalValue + aInterpolationAmount and then settles
 * on it at the end of the duration, for Vector3 and float.
 */
using UnityEngine;

namespace EasyEffects {

  public class BackEaseOut : AbstractEasing {

    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      var fS = 1.70158f;
      // With t = elapsed/duration − 1 in −1..0, t²((s+1)t + s) + 1 is 0 at t = −1 and 1 at t = 0,
      // and exceeds 1 while t > −s/(s+1) ≈ −0.63.
      return aInterpolationAmount * ((aElapsedTime = aElapsedTime / aInterpolationDuration - 1) * aElapsedTime * ((fS + 1f) * aElapsedTime + fS) + 1f) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      var fS = 1.70158f;
      return aInterpolationAmount * ((aElapsedTime = aElapsedTime / aInterpolationDuration - 1) * aElapsedTime * ((fS + 1) * aElapsedTime + fS) + 1) + aOriginalValue;
    }
  }

}
