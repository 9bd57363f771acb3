/*
 * Exposes the most recently awoken WhiteCameraOverlay through the static Instance; it has no other
 * behavior.
 */
using UnityEngine;

public class WhiteCameraOverlay : MonoBehaviour
{
	#region Private Attributes

	private static WhiteCameraOverlay mInstance;
	public static WhiteCameraOverlay Instance { get { return mInstance; } }

	#endregion

    #region Public Methods

    private void Awake()
	{
		mInstance = this;
    }

    #endregion
}
