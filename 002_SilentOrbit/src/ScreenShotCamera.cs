using UnityEngine;

/// <summary>
/// This should be set to true in any scene camera that should be used when taking a screenshot
/// </summary>
public class ScreenShotCamera : MonoBehaviour
{
    #region Public Attributes

    /// <summary>
    /// Only cameras with this set are rendered into screenshots.
    /// </summary>
    public bool useForScreenshot;    

    #endregion
}
