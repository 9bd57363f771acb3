// Stand-in for the Unity engine (UnityEngine): plain but runnable; Debug writes to Engine.Log (and the console if Engine.EchoLogToConsole).
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        public static void Log(object message) { Engine.Write("Log", message); }
        public static void Log(object message, Object context) { Engine.Write("Log", message); }
        public static void LogWarning(object message) { Engine.Write("Warning", message); }
        public static void LogError(object message) { Engine.Write("Error", message); }
        public static void LogException(Exception exception) { Engine.Report(exception); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }
}
