/*
 * Declares the shared easing contract: each subclass maps a start value, total change, elapsed
 * time and duration to an eased Vector3 or float.
 */
using UnityEngine;

namespace EasyEffects {

  public abstract class AbstractEasing {
    public abstract Vector3 InterpolateValue(Vector3 aInterpolationAmount, Vector3 aOriginalValue, float aElapsedTime, float aInterpolationDuration);
    public abstract float InterpolateValue(float aInterpolationAmount, float aOriginalValue, float aElapsedTime, float aInterpolationDuration);
  }

}
