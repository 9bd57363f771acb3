// Stand-in for the Unity engine (UnityEngine): plain but runnable; Debug writes to Engine.Log (and the console if Engine.EchoLogToConsole).
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        public static void Log(object message) { Engine.Write("Log", message); }
        public static void Log(object message, Object context) { Engine.Write("Log", message); }
        public static void LogFormat(string format, params object[] args) { Engine.Write("Log", string.Format(format, args)); }
        public static void LogWarning(object message) { Engine.Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Engine.Write("Warning", message); }
        public static void LogError(object message) { Engine.Write("Error", message); }
        public static void LogError(object message, Object context) { Engine.Write("Error", message); }
        public static void LogException(Exception exception) { Engine.Report(exception); }
        public static void LogException(Exception exception, Object context) { Engine.Report(exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { Engine.Write("Log", "Debug.Break"); }
    }
}
