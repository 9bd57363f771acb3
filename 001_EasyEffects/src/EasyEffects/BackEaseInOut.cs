/*
 * Computes a back ease-in-out: the first half of the duration dips below the start and
 * accelerates, and the second half overshoots the end and settles back. Each half covers half of
 * aInterpolationAmount.
 */
using UnityEngine;

namespace EasyEffects {

  public class BackEaseInOut : AbstractEasing {
    public override Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      float fS = 1.70158f;
      // t is elapsed/(duration/2), so t < 1 is the first half; fS is local, so *= 1.525 scales it
      // once per call (to about 2.595), and the later fS in the same expression sees the scaled
      // value.
      if ((aElapsedTime /= aInterpolationDuration / 2) < 1)
        return aInterpolationAmount / 2 * (aElapsedTime * aElapsedTime * (((fS *= (1.525f)) + 1) * aElapsedTime - fS)) + aOriginalValue;
      // In the second half t − 2 runs −1..0, where the bracket plus 2 is 1 at −1, meeting the
      // first half at amount/2, and 2 at 0, giving the full amount.
      return aInterpolationAmount / 2 * ((aElapsedTime -= 2) * aElapsedTime * (((fS *= (1.525f)) + 1) * aElapsedTime + fS) + 2) + aOriginalValue;
    }
    public override float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration) {
      float fS = 1.70158f;
      if ((aElapsedTime /= aInterpolationDuration / 2) < 1)
        return aInterpolationAmount / 2 * (aElapsedTime * aElapsedTime * (((fS *= (1.525f)) + 1) * aElapsedTime - fS)) + aOriginalValue;
      return aInterpolationAmount / 2 * ((aElapsedTime -= 2) * aElapsedTime * (((fS *= (1.525f)) + 1) * aElapsedTime + fS) + 2) + aOriginalValue;
    }
  }

}
