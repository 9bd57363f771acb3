// Stand-in for the Bolt network library's entity states: one concrete state per entity, made at run time for its
// I*State interface (System.Reflection.DispatchProxy). Properties hold values (strings start as ""); setting one to
// a different value calls its AddCallback handlers at once (at the next frame when set inside Attached, and for a handler
// added in the frame of the change, as the library raises callbacks in its next update); a trigger method Xxx() calls the OnXxx delegate;
// arrays are fixed-size NetworkArray_Objects (size from [BoltArray]); transform is a NetworkTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Bolt
{
    public delegate void PropertyCallback(IState state, string propertyPath, ArrayIndices arrayIndices);
    public delegate void PropertyCallbackSimple();
    public sealed class ArrayIndices { }

    public interface IState
    {
        void AddCallback(string path, PropertyCallback callback);
        void AddCallback(string path, PropertyCallbackSimple callback);
        void RemoveCallback(string path, PropertyCallback callback);
        void RemoveCallback(string path, PropertyCallbackSimple callback);
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class BoltArrayAttribute : Attribute { public readonly int Length; public BoltArrayAttribute(int length) { Length = length; } }

    public class NetworkTransform
    {
        public Transform Simulate { get; private set; }
        public Transform Render { get; private set; }
        public void SetTransforms(Transform simulate) { SetTransforms(simulate, null); }
        public void SetTransforms(Transform simulate, Transform render) { Simulate = simulate; Render = render; }
    }

    public class NetworkArray_Objects<T> : IEnumerable<T> where T : new()
    {
        readonly T[] items;
        public NetworkArray_Objects(int length) { items = new T[length]; for (int i = 0; i < length; i++) items[i] = new T(); }
        public int Length { get { return items.Length; } }
        public T this[int index] { get { return items[index]; } }
        public IEnumerator<T> GetEnumerator() { return ((IEnumerable<T>)items).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class BoltState : DispatchProxy
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<string, List<Delegate>> callbacks = new Dictionary<string, List<Delegate>>();
        readonly Dictionary<string, int> changed = new Dictionary<string, int>();
        Type iface;
        public BoltEntity Entity { get; private set; }

        internal static object Make(Type stateInterface, BoltEntity entity)
        {
            var s = DispatchProxy.Create(stateInterface, typeof(BoltState));
            var b = (BoltState)s; b.iface = stateInterface; b.Entity = entity;
            return s;
        }

        protected override object Invoke(MethodInfo m, object[] args)
        {
            var n = m.Name;
            if (n == "AddCallback" || n == "RemoveCallback")
            {
                var path = (string)args[0];
                if (!callbacks.TryGetValue(path, out var l)) callbacks[path] = l = new List<Delegate>();
                if (n == "AddCallback") l.Add((Delegate)args[1]); else l.Remove((Delegate)args[1]);
                // A handler added in the frame its property changed still hears of it at the library's next update.
                if (n == "AddCallback" && changed.TryGetValue(path, out var f) && f == Time.frameCount) { var d = (Delegate)args[1]; BoltNetwork.Later(() => Raise(d, path)); }
                return null;
            }
            if (n.StartsWith("get_")) return Get(n.Substring(4), m.ReturnType);
            if (n.StartsWith("set_"))
            {
                var p = n.Substring(4);
                var old = Get(p, m.GetParameters()[0].ParameterType);
                values[p] = args[0];
                if (Equals(old, args[0])) return null;
                // A deferred raise reaches the handlers added until then; otherwise later handlers of this frame are raised on their own.
                bool later = Entity != null && Entity.attaching && callbacks.ContainsKey(p);
                if (!later) changed[p] = Time.frameCount;
                if (callbacks.TryGetValue(p, out var l))
                {
                    Action raise = () => { foreach (var d in l.ToArray()) Raise(d, p); };
                    if (later) BoltNetwork.Later(raise); else raise();
                }
                return null;
            }
            // A trigger: Xxx() raises the OnXxx callback.
            if (values.TryGetValue("On" + n, out var t) && t is Action a) a();
            return null;
        }

        void Raise(Delegate d, string p)
        {
            try { if (d is PropertyCallbackSimple s) s(); else if (d is PropertyCallback c) c((IState)(object)this, p, null); }
            catch (Exception e) { Debug.LogException(e); }
        }

        object Get(string p, Type type)
        {
            if (values.TryGetValue(p, out var v)) return v;
            if (type == typeof(string)) v = "";
            else if (type == typeof(NetworkTransform)) v = new NetworkTransform();
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(NetworkArray_Objects<>))
                v = Activator.CreateInstance(type, iface.GetProperty(p)?.GetCustomAttribute<BoltArrayAttribute>()?.Length ?? 1);
            else if (type.IsValueType) v = Activator.CreateInstance(type);
            if (v != null) values[p] = v;
            return v;
        }
    }
}
