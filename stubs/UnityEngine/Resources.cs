// Stand-in for the Unity engine (UnityEngine): Resources answers from the registry the host fills with Engine.RegisterResource (null when absent).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Resources
    {
        static Object Match(Object o, Type type)
        {
            if (o == null) return null;
            if (type.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
            return null;
        }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            return Engine.resources.TryGetValue(path, out var o) ? Match(o, systemTypeInstance) : null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var l = new List<Object>();
            var prefix = path.TrimEnd('/') + "/";
            foreach (var kv in Engine.resources)
                if (path == "" || kv.Key == path || kv.Key.StartsWith(prefix)) { var m = Match(kv.Value, systemTypeInstance); if (m != null) l.Add(m); }
            return l.ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }
}
