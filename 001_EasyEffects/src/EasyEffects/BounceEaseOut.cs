/*
 * Computes a bounce ease-out from four parabolic arcs over normalized time. Each arc touches the
 * full amount at its edges and dips less than the one before, so the value rebounds ever more
 * shallowly before settling on the end value.
 */
using UnityEngine;

namespace EasyEffects {

  public class BounceEaseOut : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // 7.5625 equals 2.75², so the first arc 7.5625t² reaches exactly 1 at t = 1/2.75 ≈ 0.364;
      // aElapsedTime is reused as the normalized t.
      if ((aElapsedTime /= aInterpolationDuration) < (1 / 2.75f)) 
        return aInterpolationAmount * (7.5625f * aElapsedTime * aElapsedTime) + aOriginalValue;
      // Each later arc is centred in its interval with low points .75, .9375 and .984375.
      // Half-widths of 0.5/2.75, 0.25/2.75 and 0.125/2.75 give 7.5625·w² = 0.25, 0.0625 and
      // 0.015625, so every arc returns to exactly 1 at its edges.
      if (aElapsedTime < (2 / 2.75f)) 
        return aInterpolationAmount * (7.5625f * (aElapsedTime -= (1.5f / 2.75f)) * aElapsedTime + .75f) + aOriginalValue;
      if (aElapsedTime < (2.5f / 2.75f)) 
        return aInterpolationAmount * (7.5625f * (aElapsedTime -= (2.25f / 2.75f)) * aElapsedTime + .9375f) + aOriginalValue;
      // This branch takes every t from 2.5/2.75 upward. For t beyond 1 the arc keeps rising past
      // the end value.
      return aInterpolationAmount * (7.5625f * (aElapsedTime -= (2.625f / 2.75f)) * aElapsedTime + .984375f) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if ((aElapsedTime /= aInterpolationDuration) < (1 / 2.75f)) 
        return aInterpolationAmount * (7.5625f * aElapsedTime * aElapsedTime) + aOriginalValue;
      if (aElapsedTime < (2 / 2.75f)) 
        return aInterpolationAmount * (7.5625f * (aElapsedTime -= (1.5f / 2.75f)) * aElapsedTime + .75f) + aOriginalValue;
      if (aElapsedTime < (2.5f / 2.75f)) 
        return aInterpolationAmount * (7.5625f * (aElapsedTime -= (2.25f / 2.75f)) * aElapsedTime + .9375f) + aOriginalValue;
      return aInterpolationAmount * (7.5625f * (aElapsedTime -= (2.625f / 2.75f)) * aElapsedTime + .984375f) + aOriginalValue;
    }
  }

}
