// Stand-in for the Unity engine (UnityEngine): plain; Screen, Resolution, QualitySettings and Cursor hold their state.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public override string ToString() { return width + " x " + height; }
    }

    public sealed class Screen
    {
        static int w = 1280, h = 720;
        internal static void Clear() { w = 1280; h = 720; fullScreen = false; showCursor = true; lockCursor = false; QualitySettings.vSyncCount = 1; Cursor.visible = true; Cursor.lockState = CursorLockMode.None; }
        public static int width { get { return w; } }
        public static int height { get { return h; } }
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        public static bool lockCursor { get; set; }
        public static Resolution currentResolution { get { return new Resolution { width = w, height = h }; } }
        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list of six sizes stands in for the display's supported modes, which
                // Unity reports from the hardware.
                var s = new[] { 800, 600, 1024, 768, 1280, 720, 1366, 768, 1600, 900, 1920, 1080 };
                var r = new Resolution[s.Length / 2];
                for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = s[2 * i], height = s[2 * i + 1] };
                return r;
            }
        }
        public static void SetResolution(int width, int height, bool fullscreen) { w = width; h = height; fullScreen = fullscreen; }
    }

    public sealed class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public enum CursorLockMode { None = 0 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }
    public sealed class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
        /// <summary>
        /// Ignores all its arguments, whereas Unity changes the cursor image.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }
}
