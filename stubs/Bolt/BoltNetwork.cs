// Stand-in for the Bolt network library: BoltNetwork (running state, entities, tokens, scene loads, events),
// BoltEntity and the hidden poller. Plain but runnable; see BoltCore.cs for the delivery rules.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Bolt;
using UdpKit;
using UnityEngine;
using Object = UnityEngine.Object;

public static class BoltNetwork
{
    static bool running, serverMode, shuttingDown;
    static float startTime;
    static int frames;
    static uint nextEntity;
    static string loadingScene;
    static GameObject globalObject;
    static IPrefabPool pool;
    static readonly List<MonoBehaviour> listeners = new List<MonoBehaviour>();
    static readonly List<BoltEntity> entityList = new List<BoltEntity>();
    static readonly List<BoltConnection> connectionList = new List<BoltConnection>();
    static readonly List<Type> tokenClasses = new List<Type>();
    static readonly List<Action> later = new List<Action>();
    static readonly List<Action> shutdownDone = new List<Action>();
    static readonly Dictionary<(Type, Type), MethodInfo> onEventCache = new Dictionary<(Type, Type), MethodInfo>();

    static BoltNetwork() { Engine.Resetting += Reset; }

    public static bool isRunning { get { return running; } }
    public static bool isServer { get { return running && serverMode; } }
    public static bool isClient { get { return running && !serverMode; } }
    public static bool isConnected { get { return isServer || (isClient && server != null); } }
    public static float serverTime { get { return running ? Time.time - startTime : 0f; } }
    public static float frameDeltaTime { get { return Time.fixedDeltaTime; } }
    public static IEnumerable<BoltEntity> entities { get { return entityList.ToArray(); } }
    public static IEnumerable<BoltConnection> connections { get { return connectionList.ToArray(); } }
    public static IEnumerable<BoltConnection> clients { get { return serverMode ? connectionList.ToArray() : new BoltConnection[0]; } }
    public static BoltConnection server { get { return serverMode ? null : connectionList.FirstOrDefault(); } }

    // ---- host/test API ----
    public static void RegisterPrefab(PrefabId id, GameObject prefab) { PrefabDatabase.Register(id, prefab); }
    internal static void Later(Action a) { later.Add(a); }
    // Runs the deferred work now (what the poller does each Update), e.g. for a host that drives no frames.
    public static void Poll()
    {
        var now = later.ToArray(); later.Clear();
        foreach (var a in now) Safe(a);
    }

    // ---- listeners ----
    public static void AddGlobalEventListener(MonoBehaviour listener) { if (listener != null && !listeners.Contains(listener)) listeners.Add(listener); }
    public static void RemoveGlobalEventListener(MonoBehaviour listener) { listeners.Remove(listener); }
    public static void SetPrefabPool(IPrefabPool prefabPool) { pool = prefabPool; }
    public static void RegisterTokenClass<T>() where T : IProtocolToken, new() { if (!tokenClasses.Contains(typeof(T))) tokenClasses.Add(typeof(T)); }

    static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
    internal static void Each(Action<GlobalEventListener> a)
    {
        foreach (var l in listeners.ToArray()) if (l is GlobalEventListener g && g != null) Safe(() => a(g));
    }

    // ---- start / shutdown ----
    internal static void Start(BoltNetworkModes mode)
    {
        if (running) { BoltLog.Error("Bolt is already running"); return; }
        running = true; serverMode = mode == BoltNetworkModes.Server; shuttingDown = false;
        startTime = Time.time; frames = 0;
        globalObject = new GameObject("BoltBehaviours");
        Object.DontDestroyOnLoad(globalObject);
        globalObject.AddComponent<BoltPoll>();
        UpdateGlobalBehaviours(Application.loadedLevelName);
        Each(l => l.BoltStartBegin());
        later.Add(() => { if (!running) return; AttachSceneEntities(); Each(l => l.BoltStartDone()); });
    }

    internal static void Shutdown()
    {
        if (!running || shuttingDown) return;
        shuttingDown = true;
        Each(l => l.BoltShutdownBegin(cb => { if (cb != null) shutdownDone.Add(cb); }));
        foreach (var c in connectionList.ToArray()) Drop(c);
        later.Add(() =>
        {
            foreach (var e in entityList.ToArray()) { Detach(e); if (e != null) Object.Destroy(e.gameObject); }
            running = false; shuttingDown = false; loadingScene = null; pool = null;
            var done = shutdownDone.ToArray(); shutdownDone.Clear();
            if (globalObject != null) Object.Destroy(globalObject);
            globalObject = null;
            foreach (var cb in done) Safe(cb);
        });
    }

    static void Reset()
    {
        running = serverMode = shuttingDown = false; loadingScene = null; globalObject = null; pool = null;
        listeners.Clear(); entityList.Clear(); connectionList.Clear(); tokenClasses.Clear(); later.Clear(); shutdownDone.Clear();
        nextEntity = 0; frames = 0;
    }

    // The [BoltGlobalBehaviour] classes whose mode and scenes fit live as components of the "BoltBehaviours" object.
    static void UpdateGlobalBehaviours(string scene)
    {
        if (globalObject == null) return;
        var m = serverMode ? BoltNetworkModes.Server : BoltNetworkModes.Client;
        var self = typeof(BoltNetwork).Assembly;
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            if (asm != self && !asm.GetReferencedAssemblies().Any(n => n.Name == self.GetName().Name)) continue;
            Type[] types;
            try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var t in types)
            {
                var a = t.GetCustomAttribute<BoltGlobalBehaviourAttribute>(false);
                if (a == null || t.IsAbstract || !typeof(MonoBehaviour).IsAssignableFrom(t)) continue;
                bool fits = (a.Mode & m) != 0 && (a.Scenes.Length == 0 || a.Scenes.Contains(scene));
                var have = globalObject.GetComponent(t);
                if (fits && have == null) globalObject.AddComponent(t);
                else if (!fits && have != null) Object.Destroy(have);
            }
        }
    }

    // ---- connections (none are made: a client's Connect fails at the next update) ----
    public static void Connect(UdpEndPoint endpoint) { Connect(endpoint, null); }
    public static void Connect(UdpEndPoint endpoint, IProtocolToken token)
    {
        if (!isClient) { BoltLog.Error("Connect is only for a running client"); return; }
        later.Add(() => Each(l => l.ConnectFailed(endpoint, token)));
    }
    internal static void Drop(BoltConnection c)
    {
        if (!connectionList.Remove(c)) return;
        Each(l => l.Disconnected(c));
    }

    // ---- tokens: written to a UdpPacket and read back into a fresh instance of the registered class ----
    internal static IProtocolToken Pass(IProtocolToken token)
    {
        if (token == null) return null;
        var t = token.GetType();
        if (!tokenClasses.Contains(t)) { BoltLog.Error("Token class " + t.Name + " is not registered (RegisterTokenClass)"); return token; }
        var p = new UdpPacket();
        token.Write(p);
        p.Position = 0;
        var copy = (IProtocolToken)Activator.CreateInstance(t, true);
        copy.Read(p);
        return copy;
    }

    // ---- entities ----
    public static BoltEntity Instantiate(PrefabId prefabId) { return Instantiate(prefabId, null, Vector3.zero, Quaternion.identity); }
    public static BoltEntity Instantiate(PrefabId prefabId, IProtocolToken token) { return Instantiate(prefabId, token, Vector3.zero, Quaternion.identity); }
    public static BoltEntity Instantiate(PrefabId prefabId, IProtocolToken token, Vector3 position, Quaternion rotation)
    {
        if (!running) { BoltLog.Error("Instantiate needs Bolt running"); return null; }
        var go = (pool ?? (pool = new DefaultPrefabPool())).Instantiate(prefabId, position, rotation);
        var e = go.GetComponent<BoltEntity>() ?? go.AddComponent<BoltEntity>();
        Attach(e, prefabId, Pass(token));
        return e;
    }
    // Returns the GameObject (BoltEntity converts from it implicitly), as the callers use both.
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation) { return Instantiate(prefab, null, position, rotation); }
    public static GameObject Instantiate(GameObject prefab, IProtocolToken token, Vector3 position, Quaternion rotation)
    {
        var e = Instantiate(PrefabDatabase.IdOf(prefab), token, position, rotation);
        return e == null ? null : e.gameObject;
    }

    public static void Destroy(GameObject gameObject)
    {
        if (gameObject == null) return;
        var e = gameObject.GetComponent<BoltEntity>();
        if (e == null || !e.isAttached) { Object.Destroy(gameObject); return; }
        Detach(e);
        (pool ?? (pool = new DefaultPrefabPool())).Destroy(gameObject);
    }

    public static BoltEntity FindEntity(NetworkId id)
    {
        foreach (var e in entityList) if (e != null && e.networkId == id) return e;
        return null;
    }

    internal static void Attach(BoltEntity e, PrefabId id, IProtocolToken token)
    {
        e.pid = id; e.nid = new NetworkId(++nextEntity); e.attached = true; e.control = false; e.controller = null;
        e.attachToken = token; e.controlGainedToken = null;
        entityList.Add(e);
        if (e.persistThroughSceneLoads) Object.DontDestroyOnLoad(e.gameObject);
        e.EnsureState(null);
        e.attaching = true;
        foreach (var b in e.Behaviours()) Safe(b.Attached);
        e.attaching = false;
        Each(l => l.EntityAttached(e));
    }

    internal static void Detach(BoltEntity e)
    {
        if (!e.attached) return;
        if (e.control) e.ReleaseControl();
        foreach (var b in e.Behaviours()) Safe(b.Detached);
        Each(l => l.EntityDetached(e));
        e.attached = false; e.state = null;
        entityList.Remove(e);
    }

    static void AttachSceneEntities()
    {
        if (!serverMode) return;
        foreach (var e in Object.FindObjectsOfType<BoltEntity>()) if (!e.attached) Attach(e, e.pid, null);
    }

    // ---- scenes ----
    public static void LoadScene(string scene)
    {
        if (!isServer) { BoltLog.Error("Only the server loads scenes"); return; }
        loadingScene = scene;
        Each(l => l.SceneLoadLocalBegin(scene));
        // Only this process loads the scene, through Application.LoadLevel, whereas the library's
        // server LoadScene also makes every connected client load it.
        Application.LoadLevel(scene);
    }
    internal static void LevelLoaded()
    {
        if (!running || loadingScene == null) return;
        var scene = loadingScene; loadingScene = null;
        UpdateGlobalBehaviours(scene);
        AttachSceneEntities();
        later.Add(() => { if (running) Each(l => l.SceneLoadLocalDone(scene)); });
    }
    internal static void FixedTick() { if (running) frames++; }

    // ---- events ----
    internal static void Raise(Event ev)
    {
        if (!running) { BoltLog.Warn("Event " + ev.GetType().Name + " sent while Bolt is not running: dropped"); return; }
        foreach (var f in ev.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (typeof(IProtocolToken).IsAssignableFrom(f.FieldType)) f.SetValue(ev, Pass((IProtocolToken)f.GetValue(ev)));
        ev.RaisedBy = null;
        // An event that would not reach this process is dropped here and goes nowhere else, as no
        // connections exist, whereas the library sends it on to the remote peers that its targets
        // name.
        if (!ReachesSelf(ev)) return;
        later.Add(() => Deliver(ev));
    }

    static bool ReachesSelf(Event ev)
    {
        if (ev.toConnection) return false;
        if (ev.isEntityEvent)
        {
            var e = ev.targetEntity;
            if (e == null) return false;
            switch (ev.entityTargets)
            {
                case EntityTargets.EveryoneExceptOwner: return !e.isOwner;
                case EntityTargets.EveryoneExceptController: return !e.hasControl;
                case EntityTargets.EveryoneExceptOwnerAndController: return !e.isOwner && !e.hasControl;
                case EntityTargets.OnlyController: return e.hasControl;
                case EntityTargets.OnlyOwner: return e.isOwner;
                case EntityTargets.OnlyControllerAndOwner: return e.hasControl || e.isOwner;
                default: return true;
            }
        }
        switch (ev.globalTargets)
        {
            case GlobalTargets.Others: case GlobalTargets.OthersOnOrder: return false;
            case GlobalTargets.OnlyServer: return serverMode;
            default: return true; // Everyone, OnlySelf, AllClients (the host plays too)
        }
    }

    static void Deliver(Event ev)
    {
        if (!running) return;
        if (ev.isEntityEvent)
        {
            var e = ev.targetEntity;
            if (e == null || !e.isAttached) return;
            foreach (var b in e.Behaviours()) Call(b, ev);
        }
        else foreach (var l in listeners.ToArray()) if (l != null) Call(l, ev);
    }

    static void Call(object target, Event ev)
    {
        var key = (target.GetType(), ev.GetType());
        if (!onEventCache.TryGetValue(key, out var m))
            onEventCache[key] = m = target.GetType().GetMethod("OnEvent", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { ev.GetType() }, null);
        if (m != null) Safe(() => m.Invoke(target, new object[] { ev }));
    }
}

// The hidden component on "BoltBehaviours": counts simulation frames and runs the deferred work.
sealed class BoltPoll : MonoBehaviour
{
    void FixedUpdate() { BoltNetwork.FixedTick(); }
    void Update() { BoltNetwork.Poll(); }
    void OnLevelWasLoaded(int level) { BoltNetwork.LevelLoaded(); }
}

public class BoltEntity : MonoBehaviour
{
    // Prefab settings: whether instances survive scene loads, and the prefab id (PrefabDatabase.Register sets it).
    public bool persistThroughSceneLoads;
    internal PrefabId pid;
    [NonSerialized] internal NetworkId nid;
    [NonSerialized] internal bool attached, control, attaching;
    [NonSerialized] internal object state;

    public bool isAttached { get { return attached; } }
    /// <summary>
    /// Every attached entity counts as owned here, because entities only come from local
    /// Instantiate or scene attach, whereas in the library an entity received from a remote peer is
    /// not owned by this process.
    /// </summary>
    public bool isOwner { get { return attached; } }
    public bool hasControl { get { return attached && control; } }
    public bool persistsOnSceneLoad { get { return persistThroughSceneLoads; } }
    /// <summary>
    /// This stub always returns null, whereas in the library an entity replicated from a remote
    /// peer returns the connection it came from, and only a locally created one returns null.
    /// </summary>
    public BoltConnection source { get { return null; } }
    public BoltConnection controller { get; internal set; }
    public NetworkId networkId { get { return nid; } }
    public PrefabId prefabId { get { return pid; } }
    public IProtocolToken attachToken { get; internal set; }
    public IProtocolToken controlGainedToken { get; internal set; }

    public static implicit operator BoltEntity(GameObject gameObject) { return gameObject == null ? null : gameObject.GetComponent<BoltEntity>(); }

    internal EntityBehaviour[] Behaviours() { return GetComponentsInChildren<EntityBehaviour>(true).Where(b => b.entity == this).ToArray(); }

    // The state object: one per attach, for the most derived state interface among the entity's behaviours.
    internal object EnsureState(Type wanted)
    {
        if (state != null) return state;
        Type best = wanted;
        foreach (var b in GetComponentsInChildren<EntityBehaviour>(true))
            for (var t = b.GetType(); t != null; t = t.BaseType)
                if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(EntityBehaviour<>) || t.GetGenericTypeDefinition() == typeof(EntityEventListener<>)))
                {
                    var s = t.GetGenericArguments()[0];
                    if (best == null || best.IsAssignableFrom(s)) best = s;
                    break;
                }
        if (best != null && best.IsInterface) state = BoltState.Make(best, this);
        return state;
    }

    public TState GetState<TState>()
    {
        var s = EnsureState(typeof(TState));
        if (s is TState t) return t;
        BoltLog.Error("The state of " + name + " is not a " + typeof(TState).Name);
        return default(TState);
    }

    public void TakeControl() { TakeControl(null); }
    public void TakeControl(IProtocolToken token)
    {
        if (!attached || control) return;
        controller = null; control = true; controlGainedToken = BoltNetwork.Pass(token);
        foreach (var b in Behaviours()) b.ControlGained();
        BoltNetwork.Each(l => l.ControlOfEntityGained(this));
    }
    public void ReleaseControl() { ReleaseControl(null); }
    public void ReleaseControl(IProtocolToken token)
    {
        if (!control) return;
        control = false;
        foreach (var b in Behaviours()) b.ControlLost();
        BoltNetwork.Each(l => l.ControlOfEntityLost(this));
    }
    // Control given to a remote connection: this process loses it (the remote side is not simulated).
    public void AssignControl(BoltConnection connection) { AssignControl(connection, null); }
    public void AssignControl(BoltConnection connection, IProtocolToken token)
    {
        if (connection == null) { TakeControl(token); return; }
        ReleaseControl(); controller = connection;
    }
    public void RevokeControl() { RevokeControl(null); }
    /// <summary>
    /// This stub ignores the token and only clears the controller, whereas the library also tells
    /// the controlling connection, with that token, that it has lost control.
    /// </summary>
    public void RevokeControl(IProtocolToken token) { controller = null; }

    void OnDestroy() { if (attached) BoltNetwork.Detach(this); }
    public override string ToString() { return "[Entity " + nid + " " + PrefabDatabase.NameOf(pid) + "]"; }
}
