// Stand-in for the Unity engine (UnityEngine): plain but runnable; Input answers what the host set through Engine.SetKey/SetAxis/SetMouse*/TypeText.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightShift = 303, LeftShift, Mouse0 = 323,
    }

    public sealed class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mouse;
        internal static string pendingText = "";
        static string typed = "";

        internal static void Set(KeyCode k, bool on) { if (on) held.Add(k); else held.Remove(k); }
        internal static void Clear()
        {
            held.Clear(); last.Clear(); down.Clear(); up.Clear();
            axes.Clear(); mouse = Vector3.zero; pendingText = typed = "";
        }
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (var k in held) if (!last.Contains(k)) down.Add(k);
            foreach (var k in last) if (!held.Contains(k)) up.Add(k);
            typed = pendingText; pendingText = "";
        }
        internal static void EndFrame()
        {
            last.Clear(); last.UnionWith(held);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
        /// ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
        /// <summary>
        /// Returns exactly what GetAxis does here; Unity's raw value skips the smoothing GetAxis
        /// applies.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
        public static string inputString { get { return typed; } }
    }
}
