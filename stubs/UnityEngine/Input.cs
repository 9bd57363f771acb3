// Stand-in for the Unity engine (UnityEngine): plain but runnable; Input answers what the host set through Engine.SetKey/SetButton/SetAxis/SetMouse*/TypeText.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
        KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }

    public sealed class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly HashSet<string> buttons = new HashSet<string>();
        static readonly HashSet<string> lastButtons = new HashSet<string>(), buttonsDown = new HashSet<string>(), buttonsUp = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Vector3 mouse;
        internal static string pendingText = "";
        static string typed = "";

        internal static void Set(KeyCode k, bool on) { if (on) held.Add(k); else held.Remove(k); }
        internal static void Clear()
        {
            held.Clear(); last.Clear(); down.Clear(); up.Clear(); buttons.Clear(); lastButtons.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            axes.Clear(); mouse = Vector3.zero; pendingText = typed = "";
        }
        internal static void BeginFrame()
        {
            down.Clear(); up.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            foreach (var k in held) if (!last.Contains(k)) down.Add(k);
            foreach (var k in last) if (!held.Contains(k)) up.Add(k);
            foreach (var b in buttons) if (!lastButtons.Contains(b)) buttonsDown.Add(b);
            foreach (var b in lastButtons) if (!buttons.Contains(b)) buttonsUp.Add(b);
            typed = pendingText; pendingText = "";
        }
        internal static void EndFrame()
        {
            last.Clear(); last.UnionWith(held); lastButtons.Clear(); lastButtons.UnionWith(buttons);
        }

        static KeyCode Parse(string name)
        {
            var n = name.Trim().ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return KeyCode.A + (n[0] - 'a');
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            switch (n)
            {
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "enter": return KeyCode.KeypadEnter;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
            }
            if (n.StartsWith("mouse ")) n = "mouse" + n.Substring(6);
            if (Enum.TryParse(n.Replace(" ", ""), true, out KeyCode k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetKey(string name) { return held.Contains(Parse(name)); }
        public static bool GetKeyDown(string name) { return down.Contains(Parse(name)); }
        public static bool GetKeyUp(string name) { return up.Contains(Parse(name)); }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return buttonsUp.Contains(buttonName); }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool anyKey { get { return held.Count > 0 || buttons.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0 || buttonsDown.Count > 0; } }
        public static string inputString { get { return typed; } }
    }
}
