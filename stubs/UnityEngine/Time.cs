// Stand-in for the Unity engine (UnityEngine): plain but runnable; Time is simulated by Engine.Frame so runs repeat exactly.
namespace UnityEngine
{
    public sealed class Time
    {
        internal static double now, unscaledNow, real, fixedNow, levelStart;
        internal static float dt, unscaledDt, fixedDt = 0.02f, scale = 1f;
        internal static int frames;
        internal static bool inFixed;

        internal static void Clear() { now = unscaledNow = real = fixedNow = levelStart = 0; dt = unscaledDt = 0; fixedDt = 0.02f; scale = 1f; frames = 0; inFixed = false; }

        public static float time { get { return (float)(inFixed ? fixedNow : now); } }
        public static float deltaTime { get { return inFixed ? fixedDt : dt; } }
        public static float unscaledTime { get { return (float)unscaledNow; } }
        /// <summary>
        /// Inside a fixed step this stub still gives the frame's unscaled delta, while Unity gives
        /// fixedUnscaledDeltaTime there.
        /// </summary>
        public static float unscaledDeltaTime { get { return unscaledDt; } }
        public static float fixedDeltaTime { get { return fixedDt; } set { fixedDt = value > 0 ? value : fixedDt; } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelStart); } }
        public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
        public static int frameCount { get { return frames; } }
    }
}
