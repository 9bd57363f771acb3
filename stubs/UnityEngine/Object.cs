// Stand-in for the Unity engine (UnityEngine): plain but runnable; Object with the engine's null rule, Instantiate (hierarchy clone with remapped references), Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int instanceId = ++nextId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, position, rotation); }

        public static void Destroy(Object obj) { Engine.ScheduleDestroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static Object FindObjectOfType(Type type) { var l = Engine.FindAll(type, false, true); return l.Count > 0 ? l[0] : null; }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        // The array's element type is the type asked for, as the engine's (callers cast it with `as T[]`).
        public static Object[] FindObjectsOfType(Type type) { var l = Engine.FindAll(type, false); var a = (Object[])Array.CreateInstance(type, l.Count); l.CopyTo(a); return a; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var l = new List<T>(); foreach (var o in Engine.FindAll(typeof(T), false)) l.Add((T)o); return l.ToArray();
        }

        internal Object ShallowCopy() { var c = (Object)MemberwiseClone(); c.instanceId = ++nextId; c.destroyed = false; return c; }
    }

    // Instantiate: copies a GameObject hierarchy with its components and their field values (as the engine's serializer would:
    // value fields, strings, engine objects, arrays, lists and [Serializable] classes); references into the source hierarchy
    // are pointed at the clone's copies.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // An Object with no GameObject, such as a ScriptableObject, is copied memberwise here,
            // so its arrays, lists and other reference fields stay shared with the original. Unity
            // instead copies its serialized data into the clone.
            if (srcGo == null) { var c = original.ShallowCopy(); c.name = original.name + "(Clone)"; return c; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneGo(srcGo, null, map);
            root.building = true;
            root.name = srcGo.name + "(Clone)";
            var st = srcGo.transform;
            root.transform.localPosition = pos ?? st.position;
            root.transform.localRotation = rot ?? st.rotation;
            var comps = new List<KeyValuePair<object, object>>();
            foreach (var kv in map) if (kv.Key is Component && !(kv.Key is Transform)) comps.Add(kv);
            foreach (var kv in comps) CopyFields(kv.Key, kv.Value, kv.Key.GetType(), map, true);
            foreach (var kv in comps) ((Component)kv.Value).EngineAttached();
            root.building = false;
            Engine.HierarchyChanged(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneGo(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g; map[src.transform] = g.transform;
            var t = g.transform; var s = src.transform;
            if (parent != null) { t.parentTr = parent; parent.children.Add(t); }
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                g.Attach(n);
                map[c] = n;
            }
            foreach (var ch in s.children.ToArray()) CloneGo(ch.gameObject, t, map);
            return g;
        }

        static bool IsCore(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var f)) return f;
            var l = new List<FieldInfo>();
            // Every instance field not marked [NonSerialized] is copied, including private and
            // readonly ones. Unity's serializer copies only public or [SerializeField] fields, so
            // in Unity the other fields keep their constructor or initializer values in the clone.
            for (var k = t; k != null && !IsCore(k); k = k.BaseType)
                foreach (var fi in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsNotSerialized) l.Add(fi);
            return fieldCache[t] = l.ToArray();
        }

        static void CopyFields(object src, object dst, Type t, Dictionary<object, object> map, bool component)
        {
            foreach (var f in Fields(t))
            {
                var v = CopyValue(f.GetValue(src), map);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map); if (e == Skip) { map.Remove(v); return Skip; } na.SetValue(e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) { var c = CopyValue(e, map); if (c == Skip) { map.Remove(v); return Skip; } nl.Add(c); }
                return nl;
            }
            // Private fields of nested classes are copied too, and an instance reached twice is
            // shared through the map. Unity copies such classes by value, so each field gets its
            // own instance.
            if (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System"))
            {
                var n = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = n;
                for (var k = t; k != null && k != typeof(object); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var c = CopyValue(f.GetValue(v), map);
                        f.SetValue(n, c == Skip ? null : c);
                    }
                return n;
            }
            return Skip;
        }
    }
}
