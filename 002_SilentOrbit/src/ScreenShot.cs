/*
 * Captures an image composed from the cameras marked with ScreenShotCamera and writes it to
 * Steam's screenshot library. TakeSnapshot asks for the full frame; SaveSelectedArea converts a
 * screen rectangle into render-texture pixels and asks after a 0.1 s delay. Both only set
 * mGrabShot, which LateUpdate consumes by calling CreatePNG: it renders the marked cameras in
 * depth order into a texture that is height rows tall, reads the region into a Texture2D, and
 * ShowPngWindow flips it vertically, packs RGB bytes and hands them to SteamScreenshots before
 * raising OnSnapshotTaken. Instance is whichever ScreenShot ran Awake last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Steamworks;

public class ScreenShot : MonoBehaviour
{
    private static ScreenShot mInstance;
    public static ScreenShot Instance { get { return mInstance;} }

    #region Public Attributes

    public event System.Action OnSnapshotTaken;

    /// <summary>
    /// The width caps the full-frame capture width; the height sets the render texture's row count
    /// and so the scale from screen pixels.
    /// </summary>
    public int width = 1920;
    public int height = 1080;

    #endregion

    #region Private Attributes

    private Texture2D mScreenShot;
    private Vector2 mSnapshotPosition;
    private Vector2 mSnapshotSize;

    /// <summary>
    /// Capture request consumed by the next LateUpdate.
    /// </summary>
    private bool mGrabShot;

    #endregion

    #region Public Methods

    private void Awake()
    {
        mInstance = this;
    }

    void Start()
    {
        mGrabShot = false;
    }

    public void TakeSnapshot()
    {
        mGrabShot = true;

        mSnapshotPosition = new Vector2(0, 0);
        // Full frame at the configured resolution, no wider than the render texture DoSnapshot reads,
        // grabbed in this frame's LateUpdate.
        float lScale = height*1.0f / Screen.height;
        // Example: a 2560x1440 screen gives a scale of 0.75 and a width of 1920; a 3440x1440
        // screen gives 2580, which is capped to 1920.
        mSnapshotSize = new Vector2(Mathf.Min(width, Mathf.RoundToInt(Screen.width*lScale)), height);
    }

    public void SaveSelectedArea(Vector2 aSnapshotPos, Vector2 aSnapshotSize)
    {
        // Converts screen pixels to render-texture pixels at height/Screen.height.
        mSnapshotPosition = ComputeVectorScale(aSnapshotPos);
        mSnapshotSize = ComputeVectorScale(aSnapshotSize);

        float lScale = height*1.0f / Screen.height;

        // Flips y to be measured from the opposite edge. Example: on a 1440-row screen, y 100 and
        // height 200 scale to 75 and 150, so y becomes 1080 - 75 - 150 = 855.
        mSnapshotPosition.y = Screen.height * lScale - mSnapshotPosition.y - mSnapshotSize.y;
        StartCoroutine(DoSnapshot());
    }

    private IEnumerator DoSnapshot()
    {
        // Waits 0.1 s of scaled game time before the grab is flagged.
        yield return new WaitForSeconds(0.1f);

        mGrabShot = true;
    }

    void LateUpdate()
    {
        // Capturing here runs after this frame's Update calls, and the flag is cleared so each
        // request captures once.
        if (mGrabShot)
        {
            CreatePNG(mSnapshotPosition, mSnapshotSize);
            mGrabShot = false;
        }
    }    

    #endregion

    #region Private Methods

    private Vector2 ComputeVectorScale(Vector2 aOriginal)
    {
        Vector2 lNewVector;
        lNewVector = new Vector2();

        float lScale = height*1.0f / Screen.height;

        // Rounds to whole pixels, since ReadPixels works on pixel coordinates.
        lNewVector.x = Mathf.RoundToInt((lScale) * aOriginal.x);
        lNewVector.y = Mathf.RoundToInt((lScale) * aOriginal.y);

        return lNewVector;
    }

    private void CreatePNG(Vector2 aStartPosition, Vector2 aSize)
    {
        // Order cameras by depth so we can get a final screenshot that has them in the right order
        List<Camera> lCameras = new List<Camera>(Camera.allCameras);
        // Ascending depth, so higher-depth cameras render later and draw over lower ones.
        lCameras.Sort(delegate (Camera x, Camera y)
        {
            return x.depth.CompareTo(y.depth);
        });

        float lScale = height*1.0f / Screen.height;

        Debug.Log("Pre screenshot");

        // Render all the cameras
        RenderTexture lRenderTexture = new RenderTexture(Mathf.RoundToInt(Screen.width*lScale), Mathf.RoundToInt(Screen.height*lScale), 24);
        // ReadPixels below reads from the active render texture.
        RenderTexture.active = lRenderTexture;


        foreach (Camera currentCamera in lCameras)
        {
            ScreenShotCamera lScreenShotCamera = currentCamera.GetComponent<ScreenShotCamera>();

            // Only cameras carrying ScreenShotCamera with useForScreenshot set are drawn.
            if (lScreenShotCamera != null && lScreenShotCamera.useForScreenshot)
            {
                currentCamera.targetTexture = lRenderTexture;
                currentCamera.Render();
                // Restores the camera's target so it renders to the screen again.
                currentCamera.targetTexture = null;
            }
        }

        // RGB24 without mipmaps, sized to the requested area.
        mScreenShot = new Texture2D((int)aSize.x, (int)aSize.y, TextureFormat.RGB24, false);

		// The rectangle has to lie inside the render texture; a full frame starts at the origin.
		mScreenShot.ReadPixels(new Rect( aStartPosition.x, aStartPosition.y, aSize.x, aSize.y), 0, 0, false);
		mScreenShot.Apply(false);

        RenderTexture.active = null;
        // The render texture exists only for this capture.
        Object.Destroy(lRenderTexture);

        Debug.Log("Post screenshot");

        ShowPngWindow();
    }

    private void ShowPngWindow()
    {
        int lWidth = mScreenShot.width;
        int lHeight = mScreenShot.height;

        Color[] lBuffer = mScreenShot.GetPixels();
        Color[] buffer2 = new Color[lBuffer.Length];

        // Must be inverted because Steam Save Image is inverted vertically

        int i = 0, x = lBuffer.Length - lWidth;

        // Copies rows from last to first. Example: width 4 and 12 pixels start x at 8, so output
        // rows take source pixels 8..11, then 4..7, then 0..3.
        while (i < lBuffer.Length)
        {
            for (int j = 0; j < lWidth; ++j)
            {
                buffer2[i + j] = lBuffer[x + j];
            }
            i += lWidth;
            x -= lWidth;
        }

        // Steam Save

        byte[] lByteBuffer = new byte[buffer2.Length * 3];

        // k walks the bytes and l the pixels, three bytes per pixel in R, G, B order.
        int k = 0, l = 0;

        while (k < lByteBuffer.Length)
        {
            // Scales each 0..1 channel by 255 and truncates, so 1.0 gives 255.
            lByteBuffer[k] = (byte)(buffer2[l].r * (byte)255);
            lByteBuffer[k + 1] = (byte)(buffer2[l].g * (byte)255);
            lByteBuffer[k + 2] = (byte)(buffer2[l].b * (byte)255);

            k += 3;
            l++;
        }

        // The pixels are already copied into lByteBuffer, so the texture can go.
        Object.Destroy(mScreenShot);

        // Passes the packed RGB bytes, their length and the image size to Steam.
        SteamScreenshots.WriteScreenshot(lByteBuffer, (uint)lByteBuffer.Length, lWidth, lHeight);
        Debug.Log("Steam Save called");

        // Raised only after the write call, on every capture.
        if (OnSnapshotTaken != null)
        {
            OnSnapshotTaken();
        }
    }

    #endregion
}
