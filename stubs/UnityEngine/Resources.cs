// Stand-in for the Unity engine (UnityEngine): Resources answers from the registry the host fills with Engine.RegisterResource (null when absent).
using System;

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
    }
}
