/*
 * Computes a back ease-out-in by running BACK_EASE_OUT over the first half of the duration and
 * BACK_EASE_IN over the second. Each half moves half of aInterpolationAmount, so the value passes
 * through the midpoint at half time.
 */
using UnityEngine;

namespace EasyEffects {

  public class BackEaseOutIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // Doubling elapsed time while keeping the full duration makes each half sweep normalized
      // time 0..1; for example, duration 2 and elapsed 1.5 calls BACK_EASE_IN with elapsed 1,
      // halfway through its curve.
      if (aElapsedTime < aInterpolationDuration / 2)
        return Easings.BACK_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration);
      // The second half starts from original + amount/2, which is where BACK_EASE_OUT ends at the
      // midpoint.
      return Easings.BACK_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + aInterpolationAmount / 2, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration);
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if (aElapsedTime < aInterpolationDuration / 2)
        return Easings.BACK_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration);
      return Easings.BACK_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + aInterpolationAmount / 2, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration);
    }
  }

}
