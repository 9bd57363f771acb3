/*
 * Computes a bounce ease-out-in: BOUNCE_EASE_OUT runs over the first half of the duration and
 * BOUNCE_EASE_IN over the second, each contributing half of aInterpolationAmount.
 */
using UnityEngine;

namespace EasyEffects {

  public class BounceEaseOutIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // Doubling elapsed time while keeping the full duration makes the out curve sweep its whole
      // range in the first half; its zero-based result is halved and added to the original value.
      if (aElapsedTime < aInterpolationDuration / 2) 
        return (Easings.BOUNCE_EASE_OUT.InterpolateValue(aInterpolationAmount, Vector3.zero, aElapsedTime * 2, aInterpolationDuration) * 0.5f) + aOriginalValue;
      // At the midpoint the in curve starts at 0, so the value begins at original + amount/2,
      // where the first half ended, and finishes at original + amount.
      return (Easings.BOUNCE_EASE_IN.InterpolateValue(aInterpolationAmount, Vector3.zero, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration) * 0.5f) + aInterpolationAmount * 0.5f + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if (aElapsedTime < aInterpolationDuration / 2) 
        return (Easings.BOUNCE_EASE_OUT.InterpolateValue(aInterpolationAmount, 0, aElapsedTime * 2, aInterpolationDuration) * 0.5f) + aOriginalValue;
      return (Easings.BOUNCE_EASE_IN.InterpolateValue(aInterpolationAmount, 0, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration) * 0.5f) + aInterpolationAmount * 0.5f + aOriginalValue;
    }
  }

}
