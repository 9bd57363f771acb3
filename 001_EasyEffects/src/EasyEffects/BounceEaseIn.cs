/*
 * Computes a bounce ease-in by mirroring BOUNCE_EASE_OUT in both time and value, so the rebounds
 * happen near the start instead of the end.
 */
using UnityEngine;

namespace EasyEffects {

  public class BounceEaseIn : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      // The out curve is evaluated from zero at the reversed time. At elapsed 0 it returns the
      // full amount, so the result is the original value; at elapsed == duration it returns 0,
      // giving original + amount.
      return aInterpolationAmount - Easings.BOUNCE_EASE_OUT.InterpolateValue(aInterpolationAmount, Vector3.zero, aInterpolationDuration - aElapsedTime, aInterpolationDuration) + aOriginalValue;
    }

    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      return aInterpolationAmount - Easings.BOUNCE_EASE_OUT.InterpolateValue(aInterpolationAmount, 0, aInterpolationDuration - aElapsedTime, aInterpolationDuration) + aOriginalValue;
    }
  }

}
