/*
 * Camera extension that shakes the camera's object on x and y, through iTween, for aTime seconds.
 */
using UnityEngine;

public static class CameraHelper {

    public static void Shake(this Camera aCamera, float aTime, float aShakeValue) {
        iTween.ShakePosition(aCamera.gameObject, iTween.Hash("time", aTime, "x", aShakeValue, "y", aShakeValue));
    }
}
