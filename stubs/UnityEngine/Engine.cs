// Stand-in for the Unity engine (UnityEngine): the host side. Engine.Frame runs one frame in the engine's order on simulated
// time; the object registry, lifecycle calls (cached per type), coroutines, Invoke, destruction and level loads live here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs the imitated Unity player loop one frame at a time on simulated time: queued Starts,
    /// fixed steps with physics, mouse messages, Update, coroutines and Invokes, LateUpdate,
    /// end-of-frame coroutines, then destruction and level loads. It keeps the registry of objects
    /// and behaviours, finds lifecycle methods by reflection and caches them per type, and collects
    /// exceptions from the methods it calls in Exceptions and the log.
    /// </summary>
    public static class Engine
    {
        // ---- host API ----
        public static readonly List<string> Log = new List<string>();
        public static bool EchoLogToConsole;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static event Action Resetting;
        public static readonly List<string> Scenes = new List<string>();

        public static void RegisterScene(string name, Action build)
        {
            if (!Scenes.Contains(name)) Scenes.Add(name);
            builders[name] = build;
        }
        public static void RegisterResource(string path, Object asset)
        {
            if (asset is GameObject g) MakePrefab(g);
            resources[path] = asset;
        }
        // A prefab: a GameObject outside the scene (activeSelf, never activeInHierarchy, no lifecycle) to Instantiate from.
        public static GameObject NewPrefab(string name, params Type[] components)
        {
            var g = new GameObject(name) { isAsset = true };
            foreach (var t in components) g.AddComponent(t);
            return g;
        }
        public static void MakePrefab(GameObject g)
        {
            if (g.transform.parentTr != null) g.transform.SetParent(null);
            g.isAsset = true;
            HierarchyChanged(g);
        }
        public static void LoadLevelNow(string name) { LoadNow(name, Application.IndexOf(name), false); }

        public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }
        public static void SetMouseButton(int button, bool down) { Input.Set(KeyCode.Mouse0 + button, down); }
        public static void SetAxis(string name, float value) { Input.axes[name] = value; }
        public static void SetMousePosition(Vector3 position) { Input.mouse = position; }
        public static void TypeText(string text) { Input.pendingText += text; }

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            int n = (int)Math.Ceiling(seconds / dt - 1e-4);
            for (int i = 0; i < n; i++) Frame(dt);
        }

        public static void Frame(float dt = 1f / 60f)
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame called from inside a frame");
            inFrame = true;
            try
            {
                Time.frames++; Time.unscaledDt = dt; Time.dt = dt * Time.scale;
                Time.now += Time.dt; Time.unscaledNow += dt; Time.real += dt;
                Input.BeginFrame();
                phase = 1;
                RunStarts();
                fixedAcc += Time.dt;
                // Fixed steps are not capped in this stub: a long dt runs as many FixedUpdates as
                // fit, whereas Unity limits a frame's catch-up by Time.maximumDeltaTime.
                while (Time.dt > 0 && fixedAcc >= Time.fixedDt - 1e-7)
                {
                    fixedAcc -= Time.fixedDt; Time.fixedNow += Time.fixedDt; Time.inFixed = true;
                    try
                    {
                        RunStarts();
                        RunPhase(fixedList, 0);
                        try { Physics.Simulate(Time.fixedDt); } catch (Exception e) { Report(e); }
                        fixedSteps++;
                        RunCos(K_FIXED);
                    }
                    finally { Time.inFixed = false; }
                }
                phase = 2;
                RunStarts();
                MouseEvents();
                RunPhase(updateList, 1);
                RunCos(K_FRAME);
                RunInvokes();
                phase = 3;
                RunPhase(lateList, 2);
                phase = 4;
                RunCos(K_EOF);
                phase = 5;
                ProcessDestroys();
                ProcessLoad();
                ProcessDestroys();
                // Quit only sets a flag here; OnApplicationQuit runs for live behaviours at the
                // end of the frame and later frames still run, unlike a Unity player, which shuts
                // down.
                if (quitPending) { quitPending = false; foreach (var b in behaviours.ToArray()) if (b.live) Call(b, CB(b).OnApplicationQuit); PlayerPrefs.Save(); }
                Compact();
                Input.EndFrame();
            }
            finally { inFrame = false; phase = 0; }
        }

        public static void Reset()
        {
            pendingLoad = null; quitPending = false;
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parentTr == null) { try { DestroyNow(g); } catch (Exception e) { Report(e); } }
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            PlayerPrefs.Save(); PlayerPrefs.Unload();
            objects.Clear(); behaviours.Clear(); fixedList.Clear(); updateList.Clear(); lateList.Clear(); pendingStarts.Clear();
            pendingDestroys.Clear(); invokes.Clear(); coroutines.Clear(); Scenes.Clear(); builders.Clear(); resources.Clear();
            Log.Clear(); Exceptions.Clear(); QuitRequested = false; anyMouse = false; hover = pressed = null; fixedAcc = 0; fixedSteps = 0;
            Time.Clear(); Input.Clear(); Application.Clear(); Screen.Clear(); Physics.ResetState();
            Resetting?.Invoke();
        }

        // ---- registries ----
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(), fixedList = new List<MonoBehaviour>(),
            updateList = new List<MonoBehaviour>(), lateList = new List<MonoBehaviour>(), pendingStarts = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
        static bool inFrame, quitPending, dirty, loading;
        static int phase, fixedSteps;
        static double fixedAcc;

        internal static bool IsLoading { get { return loading || pendingLoad != null; } }
        internal static void RequestQuit() { QuitRequested = true; quitPending = true; }

        internal static void Write(string level, object message)
        {
            var line = level + ": " + (message == null ? "Null" : message.ToString());
            Log.Add(line);
            if (EchoLogToConsole) Console.WriteLine(line);
        }
        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            if (e != null) Exceptions.Add(e);
            Write("Error", e);
        }

        internal static List<GameObject> Subtree(GameObject g)
        {
            var l = new List<GameObject>(); Add(g.transform, l); return l;
        }
        static void Add(Transform t, List<GameObject> l) { l.Add(t.gameObject); foreach (var c in t.children) Add(c, l); }

        internal static List<Object> FindAll(Type type, bool includeInactive, bool first = false)
        {
            var l = new List<Object>();
            for (int i = 0; i < objects.Count; i++)
            {
                var g = objects[i];
                if (g.destroyed || (!includeInactive && !g.activeInHierarchy)) continue;
                if (type.IsInstanceOfType(g)) l.Add(g);
                var cs = g.components;
                for (int j = 0; j < cs.Count; j++) if (!cs[j].destroyed && type.IsInstanceOfType(cs[j])) l.Add(cs[j]);
                if (first && l.Count > 0) break;
            }
            return l;
        }

        // ---- lifecycle ----
        internal sealed class Callbacks
        {
            internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnLevelWasLoaded;
            internal bool Mouse;
        }
        static readonly Dictionary<Type, Callbacks> cbCache = new Dictionary<Type, Callbacks>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static Callbacks CB(MonoBehaviour b)
        {
            if (b.cb != null) return b.cb;
            var t = b.GetType();
            if (!cbCache.TryGetValue(t, out var c))
                cbCache[t] = c = new Callbacks
                {
                    Awake = Lookup(t, "Awake", 0), OnEnable = Lookup(t, "OnEnable", 0), Start = Lookup(t, "Start", 0),
                    FixedUpdate = Lookup(t, "FixedUpdate", 0), Update = Lookup(t, "Update", 0), LateUpdate = Lookup(t, "LateUpdate", 0),
                    OnDisable = Lookup(t, "OnDisable", 0), OnDestroy = Lookup(t, "OnDestroy", 0),
                    OnApplicationQuit = Lookup(t, "OnApplicationQuit", 0), OnLevelWasLoaded = Lookup(t, "OnLevelWasLoaded", 1),
                    Mouse = Array.Exists(new[] { "OnMouseEnter", "OnMouseOver", "OnMouseExit", "OnMouseDown", "OnMouseDrag", "OnMouseUp", "OnMouseUpAsButton" }, n => Lookup(t, n, 0) != null),
                };
            return b.cb = c;
        }
        static MethodInfo Lookup(Type t, string name, int argc)
        {
            foreach (var m in Methods(t, name)) if (m.GetParameters().Length == argc) return m;
            return null;
        }
        static MethodInfo[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var r)) return r;
            var l = new List<MethodInfo>();
            for (var k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(object); k = k.BaseType)
                foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
            return methodCache[(t, name)] = l.ToArray();
        }
        // The method a message, Invoke or StartCoroutine(string) reaches: with a value, one taking it is preferred.
        internal static MethodInfo FindMethod(Type t, string name, bool withValue)
        {
            MethodInfo zero = null, one = null;
            foreach (var m in Methods(t, name)) if (m.GetParameters().Length == 0) zero ??= m; else one ??= m;
            return withValue ? one ?? zero : zero ?? one;
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (Exception e) { Report(e); return null; }
        }

        internal static bool Deliver(GameObject g, string name, object value)
        {
            bool any = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = FindMethod(mb.GetType(), name, value != null);
                if (m == null) continue;
                any = true;
                var ps = m.GetParameters();
                if (ps.Length == 0) { Call(mb, m); continue; }
                var pt = ps[0].ParameterType;
                object arg = value;
                if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (!pt.IsInstanceOfType(arg) && arg is IConvertible && pt.IsPrimitive) arg = Convert.ChangeType(arg, pt);
                Call(mb, m, arg);
            }
            return any;
        }

        internal static void RegisterBehaviour(MonoBehaviour b)
        {
            var c = CB(b);
            behaviours.Add(b);
            if (c.FixedUpdate != null) fixedList.Add(b);
            if (c.Update != null) updateList.Add(b);
            if (c.LateUpdate != null) lateList.Add(b);
            if (c.Mouse) anyMouse = true;
        }

        // OnMouseEnter/Over/Exit/Down/Drag/Up/UpAsButton for the collider under the mouse, seen from the main camera.
        static bool anyMouse;
        static GameObject hover, pressed;
        static void MouseEvents()
        {
            if (!anyMouse) return;
            var cam = Camera.main;
            if (cam == null) { var all = Camera.allCameras; cam = all.Length > 0 ? all[0] : null; }
            GameObject hit = null;
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out var h)) hit = h.collider.gameObject;
            if (hit != hover) { if (hover != null) Deliver(hover, "OnMouseExit", null); hover = hit; if (hit != null) Deliver(hit, "OnMouseEnter", null); }
            if (hit != null) Deliver(hit, "OnMouseOver", null);
            if (hit != null && Input.GetMouseButtonDown(0)) { pressed = hit; Deliver(hit, "OnMouseDown", null); }
            if (pressed != null && Input.GetMouseButton(0)) Deliver(pressed, "OnMouseDrag", null);
            if (pressed != null && Input.GetMouseButtonUp(0))
            {
                var p = pressed; pressed = null;
                Deliver(p, "OnMouseUp", null);
                if (p == hit) Deliver(p, "OnMouseUpAsButton", null);
            }
        }

        internal static void Activate(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, CB(b).Awake); }
            Refresh(b);
        }

        // Brings OnEnable/OnDisable in line with enabled, active-in-hierarchy and destruction.
        internal static void Refresh(MonoBehaviour b)
        {
            bool want = b.awoken && !b.destroyed && !b.dying && b.enabledFlag && b.go != null && !b.go.dying && b.go.activeInHierarchy;
            if (want == b.live) return;
            b.live = want;
            if (!want) { Call(b, CB(b).OnDisable); return; }
            Call(b, CB(b).OnEnable);
            if (!b.started && !b.startQueued) { b.startQueued = true; pendingStarts.Add(b); }
        }

        internal static void HierarchyChanged(GameObject root)
        {
            foreach (var g in Subtree(root))
            {
                if (g.destroyed) continue;
                bool act = g.activeInHierarchy;
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (act && g.activeInHierarchy) Activate(mb);
                    else { Refresh(mb); StopCo(mb, null); }
                }
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                var snap = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (var b in snap)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.live) continue;
                    b.started = true;
                    if (Call(b, CB(b).Start) is IEnumerator e) StartCo(b, e, null);
                }
            }
        }

        static void RunPhase(List<MonoBehaviour> list, int which)
        {
            foreach (var b in list.ToArray())
            {
                if (!b.started || !b.live || b.destroyed) continue;
                var c = b.cb;
                Call(b, which == 0 ? c.FixedUpdate : which == 1 ? c.Update : c.LateUpdate);
            }
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (o == null) return;
            pendingDestroys.Add(new KeyValuePair<Object, double>(o, t <= 0 ? double.NegativeInfinity : Time.now + t));
        }
        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100 && pendingDestroys.Count > 0; guard++)
            {
                var due = pendingDestroys.FindAll(p => p.Value <= Time.now + 1e-6);
                if (due.Count == 0) break;
                pendingDestroys.RemoveAll(p => p.Value <= Time.now + 1e-6);
                foreach (var p in due) DestroyNow(p.Key);
            }
        }
        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            dirty = true;
            if (o is GameObject g)
            {
                if (g.dying) return;
                var all = Subtree(g);
                foreach (var x in all) x.dying = true;
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour mb) Refresh(mb);
                foreach (var x in all) foreach (var c in x.components.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, CB(mb).OnDestroy);
                g.transform.parentTr?.children.Remove(g.transform);
                foreach (var x in all) { foreach (var c in x.components) Kill(c); x.destroyed = true; }
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (o is Component c)
            {
                if (c.dying) return;
                c.dying = true;
                if (c is MonoBehaviour mb) { Refresh(mb); if (mb.awoken) Call(mb, CB(mb).OnDestroy); }
                c.go?.components.Remove(c);
                Kill(c);
            }
            else o.destroyed = true;
        }
        static void Kill(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            try { c.EngineDetached(); } catch (Exception e) { Report(e); }
            if (c is MonoBehaviour mb) { mb.live = false; StopCo(mb, null); CancelInvokes(mb, null); }
        }
        static void Compact()
        {
            coroutines.RemoveAll(x => x.done);
            if (!dirty) return;
            dirty = false;
            objects.RemoveAll(x => x.destroyed);
            foreach (var l in new[] { behaviours, fixedList, updateList, lateList }) l.RemoveAll(x => x.destroyed);
        }

        // ---- level loading ----
        sealed class PendingLoad { internal string name; internal int index; internal bool additive; internal AsyncOperation op; }
        static PendingLoad pendingLoad;
        internal static void RequestLoad(string name, int index, bool additive, AsyncOperation op)
        {
            pendingLoad = new PendingLoad { name = name, index = index, additive = additive, op = op };
        }
        static void ProcessLoad()
        {
            var l = pendingLoad;
            if (l == null) return;
            pendingLoad = null;
            LoadNow(l.name, l.index, l.additive);
            if (l.op != null) { l.op.progress = 1f; l.op.isDone = true; }
        }
        static void LoadNow(string name, int index, bool additive)
        {
            loading = true;
            try
            {
                if (!additive)
                {
                    foreach (var g in objects.ToArray())
                        if (!g.destroyed && g.transform.parentTr == null && !g.persistent && !g.isAsset) DestroyNow(g);
                    Time.levelStart = Time.now;
                    Application.loaded = index; Application.loadedName = name;
                }
                if (builders.TryGetValue(name, out var build) && build != null) { try { build(); } catch (Exception e) { Report(e); } }
                if (!additive) foreach (var b in behaviours.ToArray()) if (b.live && Call(b, CB(b).OnLevelWasLoaded, index) is IEnumerator e) StartCo(b, e, null);   // may be a coroutine, as Start
            }
            finally { loading = false; }
        }

        // ---- coroutines ----
        internal const int K_FRAME = 0, K_SECONDS = 1, K_EOF = 2, K_FIXED = 3, K_CO = 4, K_ASYNC = 5;
        internal sealed class CoState
        {
            internal MonoBehaviour owner; internal IEnumerator root; internal string name;
            internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            internal int kind, frame; internal double until; internal object on; internal bool done;
        }
        static readonly List<CoState> coroutines = new List<CoState>();

        internal static Coroutine StartCo(MonoBehaviour b, IEnumerator e, string name)
        {
            if (e == null) return null;
            if (b.destroyed || b.go == null || !b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new CoState { owner = b, root = e, name = name };
            co.stack.Push(e);
            coroutines.Add(co);
            var h = new Coroutine { state = co };
            Step(co);
            return h;
        }
        internal static void StopCo(MonoBehaviour b, Predicate<CoState> which)
        {
            foreach (var co in coroutines) if (co.owner == (object)b && !co.done && (which == null || which(co))) co.done = true;
        }

        static void Step(CoState co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); Finish(co); return; }
                if (co.done) return;
                if (!moved) { co.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.on = null;
                if (y is WaitForSeconds ws) { co.kind = K_SECONDS; co.until = (Time.inFixed ? Time.fixedNow : Time.now) + ws.seconds; co.frame = Time.frames + 1; }
                else if (y is WaitForEndOfFrame) { co.kind = K_EOF; co.frame = inFrame && phase < 4 ? Time.frames : Time.frames + 1; }
                else if (y is WaitForFixedUpdate) { co.kind = K_FIXED; co.frame = fixedSteps + 1; }
                else if (y is Coroutine c && c.state != null) { if (c.state.done) continue; co.kind = K_CO; co.on = c.state; }
                else if (y is AsyncOperation op) { if (op.isDone) continue; co.kind = K_ASYNC; co.on = op; }
                else { co.kind = K_FRAME; co.frame = Time.frames + 1; }
                return;
            }
        }
        static void Finish(CoState co)
        {
            co.done = true;
            foreach (var w in coroutines.ToArray()) if (!w.done && w.kind == K_CO && w.on == co && w.owner != null) Step(w);
        }

        static void RunCos(int phaseKind)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner == null) { co.done = true; continue; }
                bool ready;
                switch (co.kind)
                {
                    case K_FIXED: ready = phaseKind == K_FIXED && fixedSteps >= co.frame; break;
                    case K_EOF: ready = phaseKind == K_EOF && Time.frames >= co.frame; break;
                    case K_SECONDS: ready = phaseKind == K_FRAME && Time.frames >= co.frame && Time.now + 1e-6 >= co.until; break;
                    case K_CO: ready = phaseKind == K_FRAME && ((CoState)co.on).done; break;
                    case K_ASYNC: ready = phaseKind == K_FRAME && ((AsyncOperation)co.on).isDone; break;
                    default: ready = phaseKind == K_FRAME && Time.frames >= co.frame; break;
                }
                if (ready) Step(co);
            }
        }

        // ---- Invoke ----
        internal sealed class InvokeState { internal MonoBehaviour owner; internal string name; internal double at; internal float rate; internal bool cancelled; }
        internal static readonly List<InvokeState> invokes = new List<InvokeState>();
        internal static void AddInvoke(MonoBehaviour b, string name, float time, float rate)
        {
            invokes.Add(new InvokeState { owner = b, name = name, at = Time.now + time, rate = rate });
        }
        internal static void CancelInvokes(MonoBehaviour b, string name)
        {
            foreach (var i in invokes) if (i.owner == (object)b && (name == null || i.name == name)) i.cancelled = true;
            invokes.RemoveAll(i => i.cancelled);
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner == null) { i.cancelled = true; continue; }
                // As the engine does, an Invoke runs on an inactive object too (only coroutines stop with it).
                if (Time.now + 1e-6 < i.at) continue;
                if (i.rate >= 0) i.at += Math.Max(i.rate, 0); else i.cancelled = true;
                var m = FindMethod(i.owner.GetType(), i.name, false);
                if (m == null || m.GetParameters().Length != 0) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                else Call(i.owner, m);
            }
            invokes.RemoveAll(i => i.cancelled);
        }
    }
}
