// Stand-in for the Unity engine (UnityEngine): plain but runnable; Application (level loading through Engine, Quit flag, folders from settings).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public sealed class Application
    {
        internal static int loaded;
        internal static string loadedName = "";
        internal static void Clear() { loaded = 0; loadedName = ""; targetFrameRate = -1; runInBackground = false; }

        // Folders: environment variables UNITY_DATA_PATH, UNITY_PERSISTENT_DATA_PATH, UNITY_TEMP_CACHE_PATH; default under the working directory.
        static string Dir(string env, string def, bool create)
        {
            var d = Environment.GetEnvironmentVariable(env);
            if (string.IsNullOrEmpty(d)) d = Path.Combine(Directory.GetCurrentDirectory(), "UnityData", def);
            if (create) Directory.CreateDirectory(d);
            return d.Replace('\\', '/');
        }
        public static string dataPath { get { return Dir("UNITY_DATA_PATH", "Data", false); } }
        public static string persistentDataPath { get { return Dir("UNITY_PERSISTENT_DATA_PATH", "Persistent", true); } }
        public static string temporaryCachePath { get { return Dir("UNITY_TEMP_CACHE_PATH", "Cache", true); } }

        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static RuntimePlatform platform { get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; } }
        public static string version { get { return "1.0"; } }
        public static string unityVersion { get { return "4.6.0f1"; } }

        public static int loadedLevel { get { return loaded; } }
        public static string loadedLevelName { get { return loadedName; } }
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }
        public static int levelCount { get { return Engine.Scenes.Count; } }

        internal static int IndexOf(string name)
        {
            int i = Engine.Scenes.IndexOf(name);
            if (i < 0) { Engine.Scenes.Add(name); i = Engine.Scenes.Count - 1; }
            return i;
        }
        static string NameOf(int index) { return index >= 0 && index < Engine.Scenes.Count ? Engine.Scenes[index] : null; }
        static AsyncOperation Load(string name, int index, bool additive, bool async)
        {
            if (name == null) { Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings."); return null; }
            var op = async ? new AsyncOperation() : null;
            Engine.RequestLoad(name, index, additive, op);
            return op;
        }
        public static void LoadLevel(string name) { Load(name, IndexOf(name), false, false); }
        public static void LoadLevel(int index) { Load(NameOf(index), index, false, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, IndexOf(levelName), false, true); }
        public static AsyncOperation LoadLevelAsync(int index) { return Load(NameOf(index), index, false, true); }
        public static void LoadLevelAdditive(string name) { Load(name, IndexOf(name), true, false); }
        public static void LoadLevelAdditive(int index) { Load(NameOf(index), index, true, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Load(levelName, IndexOf(levelName), true, true); }

        public static void Quit() { Engine.RequestQuit(); }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }
}
