/*
 * Computes a cubic ease-out-in by running CUBIC_EASE_OUT over the first half of the duration and
 * CUBIC_EASE_IN over the second. Each moves half of aInterpolationAmount, so the motion slows into
 * the midpoint and then speeds away from it.
 */
using UnityEngine;

namespace EasyEffects {

  public class CubicEaseOutIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // Doubling elapsed time against the unchanged duration maps the first half onto the whole
      // 0..1 range of the out curve.
      if (aElapsedTime < aInterpolationDuration / 2) 
        return (Easings.CUBIC_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration));
      // The in curve starts at original + amount/2 with time rebased to zero at the midpoint; for
      // example, duration 2 and elapsed 1.5 passes 1, halfway along it.
      return (Easings.CUBIC_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + aInterpolationAmount / 2, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration));
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if (aElapsedTime < aInterpolationDuration / 2) 
        return (Easings.CUBIC_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aElapsedTime * 2, aInterpolationDuration));
      return (Easings.CUBIC_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + aInterpolationAmount / 2, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration));
    }
  }

}
