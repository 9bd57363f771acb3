/*
 * Computes a circular ease-out-in by running CIRC_EASE_OUT over the first half of the duration and
 * CIRC_EASE_IN over the second. Each moves half of aInterpolationAmount, meeting at original +
 * amount/2 at half time.
 */
using UnityEngine;

namespace EasyEffects {

  public class CircEaseOutIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aCurrentTime, float aInterpolationDuration) {
      // aCurrentTime is doubled but the full duration is passed on, so the out curve covers its
      // whole 0..1 range during the first half.
      if (aCurrentTime < aInterpolationDuration / 2) 
        return (Easings.CIRC_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aCurrentTime * 2, aInterpolationDuration));
      // The in curve starts from original + amount/2 with time rebased to 0 at the midpoint. For
      // example, duration 4 and current time 3 passes 2, halfway along the in curve.
      return (Easings.CIRC_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + aInterpolationAmount / 2, aCurrentTime * 2 - aInterpolationDuration, aInterpolationDuration));
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aCurrentTime, float aInterpolationDuration) {
      if (aCurrentTime < aInterpolationDuration / 2) 
        return (Easings.CIRC_EASE_OUT.InterpolateValue(aInterpolationAmount / 2, aOriginalValue, aCurrentTime * 2, aInterpolationDuration));
      return (Easings.CIRC_EASE_IN.InterpolateValue(aInterpolationAmount / 2, aOriginalValue + aInterpolationAmount / 2, aCurrentTime * 2 - aInterpolationDuration, aInterpolationDuration));
    }
  }

}
