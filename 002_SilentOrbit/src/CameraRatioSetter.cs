/*
 * Forces the attached camera's aspect ratio to a fixed value once, at start.
 */
using UnityEngine;
public class CameraRatioSetter : MonoBehaviour
{
	public float cameraAspectRatio;

	public CameraRatioSetter()
	{
	}

	private void Start() {
		GetComponent<Camera>().aspect = cameraAspectRatio;
	}

}
