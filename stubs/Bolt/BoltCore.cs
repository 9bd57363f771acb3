// Stand-in for the Bolt network library (core): plain but runnable. One process is the server (or single player)
// or a client that reaches no one. Callbacks, entity attach/detach/control and event delivery happen in this process;
// a hidden "BoltBehaviours" object (kept across loads) holds the [BoltGlobalBehaviour] classes and the poller.
// Deferred work (BoltStartDone, event delivery, SceneLoadLocalDone, ConnectFailed, shutdown completion) runs at the
// poller's next Update, as the library raises them from its own update.
using System;
using System.Collections.Generic;
using System.Reflection;
using Bolt;
using UdpKit;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Bolt
{
    public enum GlobalTargets { Everyone, Others, OthersOnOrder, AllClients, OnlyServer, OnlySelf }
    public enum EntityTargets { Everyone, EveryoneExceptOwner, EveryoneExceptController, EveryoneExceptOwnerAndController, OnlyController, OnlyControllerAndOwner, OnlyOwner, OnlySelf }
    public enum ReliabilityModes { Unreliable, ReliableOrdered }
    public delegate void AddCallback(Action callback);

    public interface IProtocolToken { void Read(UdpPacket packet); void Write(UdpPacket packet); }

    public interface IPrefabPool
    {
        GameObject LoadPrefab(PrefabId prefabId);
        GameObject Instantiate(PrefabId prefabId, Vector3 position, Quaternion rotation);
        void Destroy(GameObject gameObject);
    }

    public struct PrefabId : IEquatable<PrefabId>
    {
        public int Value;
        public PrefabId(int value) { Value = value; }
        public bool Equals(PrefabId o) { return Value == o.Value; }
        public override bool Equals(object o) { return o is PrefabId p && p.Value == Value; }
        public override int GetHashCode() { return Value; }
        public static bool operator ==(PrefabId a, PrefabId b) { return a.Value == b.Value; }
        public static bool operator !=(PrefabId a, PrefabId b) { return a.Value != b.Value; }
        public override string ToString() { return "[PrefabId:" + Value + " " + PrefabDatabase.NameOf(this) + "]"; }
    }

    public struct NetworkId : IEquatable<NetworkId>
    {
        public readonly ulong PackedValue;
        public NetworkId(ulong packedValue) { PackedValue = packedValue; }
        public uint Connection { get { return (uint)(PackedValue >> 32); } }
        public uint Entity { get { return (uint)PackedValue; } }
        public bool Equals(NetworkId o) { return PackedValue == o.PackedValue; }
        public override bool Equals(object o) { return o is NetworkId n && n.PackedValue == PackedValue; }
        public override int GetHashCode() { return PackedValue.GetHashCode(); }
        public static bool operator ==(NetworkId a, NetworkId b) { return a.PackedValue == b.PackedValue; }
        public static bool operator !=(NetworkId a, NetworkId b) { return a.PackedValue != b.PackedValue; }
        public override string ToString() { return "[NetworkId:" + Connection + "-" + Entity + "]"; }
    }

    // The prefab table the library generates; the host (start, tests) registers a prefab per id. An id with no
    // prefab gets a blank placeholder (a GameObject with only a BoltEntity) so the code can run.
    public static class PrefabDatabase
    {
        internal static readonly Dictionary<int, GameObject> prefabs = new Dictionary<int, GameObject>();
        static int nextId = 1000;
        static PrefabDatabase() { Engine.Resetting += () => { prefabs.Clear(); nextId = 1000; }; }
        public static void Register(PrefabId id, GameObject prefab)
        {
            if (prefab.GetComponent<BoltEntity>() == null) prefab.AddComponent<BoltEntity>();
            prefab.GetComponent<BoltEntity>().pid = id;
            prefabs[id.Value] = prefab;
        }
        public static GameObject Find(PrefabId id)
        {
            if (prefabs.TryGetValue(id.Value, out var g) && g != null) return g;
            Debug.LogWarning("Bolt: no prefab registered for " + id + "; using a blank placeholder");
            g = Engine.NewPrefab(NameOf(id), typeof(BoltEntity));
            Register(id, g);
            return g;
        }
        internal static PrefabId IdOf(GameObject prefab)
        {
            var e = prefab.GetComponent<BoltEntity>();
            if (e != null && e.pid.Value != 0) { if (!prefabs.ContainsKey(e.pid.Value)) prefabs[e.pid.Value] = prefab; return e.pid; }
            foreach (var kv in prefabs) if (kv.Value == prefab) return new PrefabId(kv.Key);
            var id = new PrefabId(nextId++);
            Register(id, prefab);
            return id;
        }
        public static string NameOf(PrefabId id)
        {
            foreach (var f in typeof(BoltPrefabs).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (f.GetValue(null) is PrefabId p && p == id) return f.Name;
            return prefabs.TryGetValue(id.Value, out var g) && g != null ? g.name : "Prefab" + id.Value;
        }
    }

    sealed class DefaultPrefabPool : IPrefabPool
    {
        public GameObject LoadPrefab(PrefabId id) { return PrefabDatabase.Find(id); }
        public GameObject Instantiate(PrefabId id, Vector3 position, Quaternion rotation) { return (GameObject)Object.Instantiate(LoadPrefab(id), position, rotation); }
        public void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
    }

    [Flags] public enum BoltNetworkModes { None = 0, Server = 1, Client = 2, Both = 3 }

    // The library's base of generated events: Create(targets | connection | entity), Send(), RaisedBy.
    // Send() hands a copy of each token field through a UdpPacket and delivers the event at the poller's next Update
    // to the listeners in this process that its targets reach (Everyone, AllClients, OnlySelf, OnlyServer on a
    // server; not Others; for entity events Everyone/OnlySelf/OnlyOwner...; a connection target is remote: dropped).
    public abstract class Event
    {
        internal GlobalTargets globalTargets;
        internal EntityTargets entityTargets;
        internal BoltEntity targetEntity;
        internal BoltConnection targetConnection;
        internal bool toConnection, isEntityEvent;
        public ReliabilityModes Reliability { get; internal set; }
        public BoltConnection RaisedBy { get; internal set; }
        public void Send() { BoltNetwork.Raise(this); }
    }

    public abstract class Event<T> : Event where T : Event<T>, new()
    {
        public static T Create(GlobalTargets targets) { return Create(targets, ReliabilityModes.ReliableOrdered); }
        public static T Create(GlobalTargets targets, ReliabilityModes reliability) { return new T { globalTargets = targets, Reliability = reliability }; }
        public static T Create(BoltConnection connection) { return Create(connection, ReliabilityModes.ReliableOrdered); }
        public static T Create(BoltConnection connection, ReliabilityModes reliability) { return new T { toConnection = true, targetConnection = connection, Reliability = reliability }; }
        public static T Create(BoltEntity entity, EntityTargets targets) { return new T { isEntityEvent = true, targetEntity = entity, entityTargets = targets }; }
    }

    public abstract class EntityBehaviour : MonoBehaviour
    {
        [NonSerialized] BoltEntity bound;
        public BoltEntity entity
        {
            get
            {
                if (bound == null) for (var t = transform; t != null && bound == null; t = t.parent) bound = t.GetComponent<BoltEntity>();
                return bound;
            }
        }
        public virtual void Attached() { }
        public virtual void Detached() { }
        public virtual void ControlGained() { }
        public virtual void ControlLost() { }
    }

    public abstract class EntityBehaviour<TState> : EntityBehaviour
    {
        public TState state { get { var e = entity; return e == null ? default(TState) : e.GetState<TState>(); } }
    }

    public abstract partial class EntityEventListener : EntityBehaviour { }

    public abstract class EntityEventListener<TState> : EntityEventListener
    {
        public TState state { get { var e = entity; return e == null ? default(TState) : e.GetState<TState>(); } }
    }

    // Registers itself with BoltNetwork while enabled; every callback the library raises is a virtual here.
    public abstract partial class GlobalEventListener : MonoBehaviour
    {
        protected void OnEnable() { BoltNetwork.AddGlobalEventListener(this); }
        protected void OnDisable() { BoltNetwork.RemoveGlobalEventListener(this); }
        public virtual void BoltStartBegin() { }
        public virtual void BoltStartDone() { }
        public virtual void BoltShutdownBegin(AddCallback registerDoneCallback) { }
        public virtual void Connected(BoltConnection connection) { }
        public virtual void Disconnected(BoltConnection connection) { }
        public virtual void ConnectFailed(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void ConnectRefused(UdpEndPoint endpoint, IProtocolToken token) { }
        public virtual void SceneLoadLocalBegin(string map) { }
        public virtual void SceneLoadLocalDone(string map) { }
        public virtual void EntityAttached(BoltEntity entity) { }
        public virtual void EntityDetached(BoltEntity entity) { }
        public virtual void ControlOfEntityGained(BoltEntity entity) { }
        public virtual void ControlOfEntityLost(BoltEntity entity) { }
    }

    public static class Zeus
    {
        // No master server runs in this process: the endpoint given is recorded and nothing is sent.
        public static UdpEndPoint EndPoint { get; private set; }
        public static void Connect(UdpEndPoint endpoint)
        {
            EndPoint = endpoint;
            BoltLog.Info("Zeus: master server " + EndPoint + " is not reachable from this process");
        }
    }
}

namespace Bolt.Matchmaking
{
    public static class BoltMatchmaking { }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class BoltGlobalBehaviourAttribute : Attribute
{
    public BoltNetworkModes Mode { get; private set; }
    public string[] Scenes { get; private set; }
    public BoltGlobalBehaviourAttribute() : this(BoltNetworkModes.Both) { }
    public BoltGlobalBehaviourAttribute(BoltNetworkModes mode) : this(mode, new string[0]) { }
    public BoltGlobalBehaviourAttribute(params string[] scenes) : this(BoltNetworkModes.Both, scenes) { }
    public BoltGlobalBehaviourAttribute(BoltNetworkModes mode, params string[] scenes) { Mode = mode; Scenes = scenes ?? new string[0]; }
}

// A remote peer. None is simulated: the lists of connections stay empty in this process.
public class BoltConnection
{
    public UdpEndPoint RemoteEndPoint { get; internal set; }
    public uint ConnectionId { get; internal set; }
    public float PingNetwork { get; internal set; }
    public int BitsPerSecondIn { get; internal set; }
    public int BitsPerSecondOut { get; internal set; }
    public void Disconnect() { Disconnect(null); }
    public void Disconnect(IProtocolToken token) { BoltNetwork.Drop(this); }
    public override string ToString() { return "[Connection " + ConnectionId + " " + RemoteEndPoint + "]"; }
}

public static class BoltConsole
{
    public static readonly List<string> Lines = new List<string>();
    static BoltConsole() { Engine.Resetting += Lines.Clear; }
    public static void Write(string line) { Lines.Add(line); Debug.Log("[Bolt] " + line); }
}

public static class BoltLog
{
    public static void Info(object message) { Debug.Log("[Bolt] " + message); }
    public static void Warn(object message) { Debug.LogWarning("[Bolt] " + message); }
    public static void Error(object message) { Debug.LogError("[Bolt] " + message); }
}

public static class BoltLauncher
{
    public static UdpPlatform Platform { get; private set; }
    public static void SetUdpPlatform(UdpPlatform platform) { Platform = platform; }
    // No socket is opened: the endpoint is kept for show; single player is a server no one can reach.
    public static UdpEndPoint EndPoint { get; private set; }
    public static void StartServer() { StartServer(UdpEndPoint.Any); }
    public static void StartServer(UdpEndPoint endpoint) { EndPoint = endpoint; BoltNetwork.Start(BoltNetworkModes.Server); }
    public static void StartSinglePlayer() { StartServer(UdpEndPoint.Any); }
    public static void StartClient() { StartClient(UdpEndPoint.Any); }
    public static void StartClient(UdpEndPoint endpoint) { EndPoint = endpoint; BoltNetwork.Start(BoltNetworkModes.Client); }
    public static void Shutdown() { BoltNetwork.Shutdown(); }
}
