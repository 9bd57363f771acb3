/*
 * Computes a bounce ease-in-out that plays BOUNCE_EASE_IN over the first half of the duration and
 * BOUNCE_EASE_OUT over the second, each covering half of aInterpolationAmount.
 */
using UnityEngine;

namespace EasyEffects {

  public class BounceEaseInOut : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // Both curves are evaluated from zero with the full amount and then halved. This matches
      // passing amount/2, because each curve scales linearly with the amount.
      if (aElapsedTime < aInterpolationDuration / 2) 
         return (Easings.BOUNCE_EASE_IN.InterpolateValue(aInterpolationAmount, Vector3.zero, aElapsedTime * 2, aInterpolationDuration) * 0.5f) + aOriginalValue;
      // At elapsed == duration/2 the out call receives time 0 and returns 0, so this half starts
      // at original + amount/2 and ends at original + amount.
      return Easings.BOUNCE_EASE_OUT.InterpolateValue(aInterpolationAmount, Vector3.zero, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration) * .5f + aInterpolationAmount * 0.5f + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      if (aElapsedTime < aInterpolationDuration / 2) 
        return (Easings.BOUNCE_EASE_IN.InterpolateValue(aInterpolationAmount, 0, aElapsedTime * 2, aInterpolationDuration) * 0.5f) + aOriginalValue;
      return Easings.BOUNCE_EASE_OUT.InterpolateValue(aInterpolationAmount, 0, aElapsedTime * 2 - aInterpolationDuration, aInterpolationDuration) * .5f + aInterpolationAmount * 0.5f + aOriginalValue;
    }
  }

}
