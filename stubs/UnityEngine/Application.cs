// Stand-in for the Unity engine (UnityEngine): plain but runnable; Application (level loading through Engine, Quit flag, folders from settings).
using System;
using System.IO;

namespace UnityEngine
{

    /// <summary>
    /// Imitates Unity's Application; level loads are queued with Engine, and folders come from
    /// environment variables or the working directory.
    /// </summary>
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

        public static bool isEditor { get { return false; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName { get { return loadedName; } }
        public static bool isLoadingLevel { get { return Engine.IsLoading; } }

        internal static int IndexOf(string name)
        {
            int i = Engine.Scenes.IndexOf(name);
            // An unknown name is appended to the scene list, so it never fails here, whereas Unity
            // rejects levels missing from the build settings.
            if (i < 0) { Engine.Scenes.Add(name); i = Engine.Scenes.Count - 1; }
            return i;
        }
        static AsyncOperation Load(string name, int index, bool additive, bool async)
        {
            if (name == null) { Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings."); return null; }
            var op = async ? new AsyncOperation() : null;
            Engine.RequestLoad(name, index, additive, op);
            return op;
        }
        public static void LoadLevel(string name) { Load(name, IndexOf(name), false, false); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return Load(levelName, IndexOf(levelName), false, true); }
        public static void LoadLevelAdditive(string name) { Load(name, IndexOf(name), true, false); }

        public static void Quit() { Engine.RequestQuit(); }
    }
}
