// Not in Unity as such: the stand-in engine's scene and the MonoBehaviour life (Awake, OnEnable, Start, Update, OnDisable, OnDestroy), messages found by reflection, coroutines, Invoke timers, Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();

        sealed class InvokeEntry
        {
            public MonoBehaviour Owner; public string Method; public float Time; public float Rate;
        }

        // ---- Scene bookkeeping ----
        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) => roots.Remove(g);

        static void Walk(GameObject g, bool activeOnly, List<GameObject> into)
        {
            if (g.destroyed || (activeOnly && !g.mActive)) return;
            into.Add(g);
            foreach (var c in g.transform.children.ToArray()) Walk(c.go, activeOnly, into);
        }
        internal static List<GameObject> AllActiveObjects()
        {
            var l = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r, true, l);
            return l;
        }
        internal static List<Object> FindObjects(Type type, bool activeOnly)
        {
            var l = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r, activeOnly, l);
            var res = new List<Object>();
            foreach (var g in l)
            {
                if (type.IsInstanceOfType(g)) res.Add(g);
                foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) res.Add(c);
            }
            return res;
        }
        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var g in AllActiveObjects()) if (g.name == name) return g;
                return null;
            }
            bool rootOnly = name.StartsWith("/");
            string p = name.TrimStart('/');
            int slash = p.IndexOf('/');
            string first = slash < 0 ? p : p.Substring(0, slash), rest = slash < 0 ? "" : p.Substring(slash + 1);
            var candidates = rootOnly ? roots.FindAll(r => r.mActive) : AllActiveObjects();
            foreach (var g in candidates)
            {
                if (g.name != first) continue;
                Transform t = g.transform.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        // Moves a subtree into the scene or out of it (to a template).
        internal static void ChangeAssetState(GameObject g, bool asset)
        {
            var all = new List<GameObject>();
            Walk(g, false, all);
            foreach (var o in all)
            {
                o.asset = asset;
                foreach (var c in o.components)
                    if (c is MonoBehaviour mb) { if (asset) behaviours.Remove(mb); else if (!behaviours.Contains(mb)) behaviours.Add(mb); }
            }
        }

        // ---- Messages ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> messageCache = new Dictionary<(Type, string, bool), MethodInfo>();

        // The most derived method of that name, public or private; with an argument, a one-parameter method first, else a parameterless one.
        internal static MethodInfo FindMessage(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            lock (messageCache)
            {
                if (messageCache.TryGetValue(key, out var cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    MethodInfo zero = null, one = null;
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n == 0 && zero == null) zero = m;
                        else if (n == 1 && one == null) one = m;
                    }
                    found = withArg ? (one ?? zero) : (zero ?? one);
                }
                messageCache[key] = found;
                return found;
            }
        }

        // Calls a message; exceptions are logged and the frame goes on. An IEnumerator result runs as a coroutine.
        static bool Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            var m = FindMessage(mb.GetType(), name, withArg);
            if (m == null) return false;
            object[] args = null;
            var ps = m.GetParameters();
            if (ps.Length == 1)
            {
                if (withArg && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
                {
                    try { arg = Convert.ChangeType(arg, ps[0].ParameterType); }
                    catch { Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name + ": wrong argument type"); return true; }
                }
                args = new[] { withArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            }
            object result;
            try { result = m.Invoke(mb, args); }
            catch (Exception e) { Debug.LogException(Unwrap(e), mb); return true; }
            if (result is IEnumerator e2 && typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) StartCoroutine(mb, e2, name);
            return true;
        }

        internal static bool Deliver(GameObject g, string method, object value, bool withArg)
        {
            bool any = false;
            foreach (var c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && Call(mb, method, value, withArg)) any = true;
            return any;
        }
        internal static void SendMessage(GameObject g, string method, object value, bool withArg, SendMessageOptions options)
        {
            if (g == null || !g.activeInHierarchy) return;
            if (!Deliver(g, method, value, withArg) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        // ---- Components and the life ----
        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null) { Debug.LogError("AddComponent asking for invalid type"); return null; }
            if (type == typeof(Transform)) return g.transform;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: " + type.Name + " is not a component that can be added");
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in rc.Types)
                    if (req != null && g.GetComponent(req) == null) AddComponent(g, req);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e) { Debug.LogException(Unwrap(e)); return null; }
            c.go = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb && !g.asset)
            {
                behaviours.Add(mb);
                if (g.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.go.activeInHierarchy) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.mEnabled && !mb.onEnableCalled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
        }

        // The object just became active in the hierarchy: Awake (first time) and OnEnable for each behaviour below it.
        internal static void Activate(GameObject g)
        {
            var all = new List<GameObject>();
            Walk(g, true, all);
            foreach (var o in all)
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb) Wake(mb);
        }

        // The object just became inactive: OnDisable for each enabled behaviour below it, and their coroutines stop.
        internal static void Deactivate(GameObject g)
        {
            var all = new List<GameObject>();
            Walk(g, false, all);
            foreach (var o in all)
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb && mb.onEnableCalled && !(o.activeInHierarchy))
                    {
                        mb.onEnableCalled = false;
                        StopCoroutines(mb, x => true);
                        Call(mb, "OnDisable");
                    }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.go == null || mb.go.asset || mb.destroyed) return;
            if (mb.mEnabled && !mb.onEnableCalled && mb.awoken && mb.go.activeInHierarchy) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
            else if (!mb.mEnabled && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.mEnabled && mb.go != null && mb.go.activeInHierarchy;

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.awoken && Live(mb)) { mb.started = true; Call(mb, "Start"); }
        }
        // Fixed steps of Time.fixedDeltaTime game time, as many as the frame's time covers.
        static void RunFixedUpdates()
        {
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.FixedStep();
                CallAll("FixedUpdate");
            }
        }

        /// <summary>Sends a message with one argument to every live behaviour (OnApplicationPause, OnApplicationQuit...).</summary>
        internal static void Broadcast(string message, object arg, bool withArg)
        {
            foreach (var mb in behaviours.ToArray())
                if (Live(mb)) Call(mb, message, arg, withArg);
        }

        static void CallAll(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Live(mb)) Call(mb, message);
        }

        // ---- Coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(mb, routine, name);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(Unwrap(e), c.Owner); c.Done = true; return; }
                if (c.Done) return;
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) { c.Done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.Stack.Push(nested); continue; }
                c.Wait = y;
                c.WaitFrame = Time.frameCount;
                c.WaitUntil = y is WaitForSeconds w ? Time.time + w.Seconds : 0f;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            try
            {
                switch (c.Wait)
                {
                    case null: return Time.frameCount > c.WaitFrame;
                    case WaitForSeconds _: return Time.time >= c.WaitUntil - 1e-5f && Time.frameCount > c.WaitFrame;
                    case WaitForEndOfFrame _: return false;
                    case Coroutine other: return other.Done;
                    case AsyncOperation op: return op.isDone;
                    case WWW www: return www.isDone;
                    // Any other yielded value, for example a number, waits a single frame. In
                    // Unity a WaitForFixedUpdate resumes only after the next fixed step, but here
                    // it would take this branch and wait just one frame.
                    default: return Time.frameCount > c.WaitFrame;
                }
            }
            catch (Exception e) { Debug.LogException(Unwrap(e)); c.Done = true; return false; }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.Done) continue;
                if (c.Owner.destroyed) { c.Done = true; continue; }
                bool go = endOfFrame ? c.Wait is WaitForEndOfFrame : Ready(c);
                if (go) Step(c);
            }
            coroutines.RemoveAll(c => c.Done);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines) if (c.Owner == (object)mb && !c.Done && match(c)) c.Done = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { Owner = mb, Method = method, Time = Time.time + Math.Max(0f, time), Rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string method) => invokes.RemoveAll(i => i.Owner == (object)mb && (method == null || i.Method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Exists(i => i.Owner == (object)mb && (method == null || i.Method == method));

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.Owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-5f < inv.Time) continue;
                if (inv.Rate > 0f) inv.Time += inv.Rate; else if (inv.Rate == 0f) inv.Time = Time.time; else invokes.Remove(inv);
                if (!inv.Owner.go.activeInHierarchy) continue;
                if (!Call(inv.Owner, inv.Method))
                    Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
            }
        }

        // ---- Destroy ----
        internal static void DestroyAtEndOfFrame(Object o)
        {
            if (!destroyQueue.Contains(o)) destroyQueue.Add(o);
            if (o is GameObject g) g.destroyPending = true;
        }
        internal static void DestroyLater(Object o, float at) => delayedDestroys.Add(new KeyValuePair<Object, float>(o, at));

        static void RunDelayedDestroys()
        {
            foreach (var kv in delayedDestroys.ToArray())
                if (Time.time + 1e-5f >= kv.Value) { delayedDestroys.Remove(kv); DestroyAtEndOfFrame(kv.Key); }
        }
        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Guard(() => DestroyNow(o));
            }
        }

        static readonly HashSet<Object> dying = new HashSet<Object>();

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed || dying.Contains(o)) return;
            dying.Add(o);
            try
            {
                if (o is GameObject g) DestroyTree(g);
                else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                else if (o is Component c) DestroyComponent(c);
                else { o.destroyed = true; (o as AssetBundle)?.Close(); }
            }
            finally { dying.Remove(o); }
        }

        static void DestroyTree(GameObject g)
        {
            if (g.activeInHierarchy)
            {
                g.mActive = false;        // deactivate for OnDisable, as Unity does before destroying
                Deactivate(g);
                g.mActive = true;
            }
            var all = new List<GameObject>();
            Walk(g, false, all);
            foreach (var o in all)
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) { mb.awoken = false; Call(mb, "OnDestroy"); }
            Transform p = g.transform.parent;
            if (p != null) p.children.Remove(g.transform);
            else RemoveRoot(g);
            g.transform.Detach();
            foreach (var o in all)
            {
                o.destroyed = true;
                RemoveRoot(o);
                foreach (var c in o.components)
                {
                    c.destroyed = true;
                    if (c is MonoBehaviour mb) Forget(mb);
                }
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
                if (mb.awoken) { mb.awoken = false; Call(mb, "OnDestroy"); }
                Forget(mb);
            }
            c.go?.components.Remove(c);
            c.destroyed = true;
        }

        static void Forget(MonoBehaviour mb)
        {
            behaviours.Remove(mb);
            StopCoroutines(mb, x => true);
            CancelInvoke(mb, null);
        }

        // ---- Scene loads ----
        sealed class PendingLoad { public string Name; public int Index; public bool Additive; public AsyncOperation Op; }
        static PendingLoad pendingLoad;

        internal static AsyncOperation QueueLoad(string name, int index, bool additive)
        {
            var op = new AsyncOperation();
            pendingLoad = new PendingLoad { Name = name, Index = index, Additive = additive, Op = op };
            return op;
        }

        // Loads at the end of the frame: every root not kept (DontDestroyOnLoad) is destroyed, then the scene's blank
        // placeholder is built: Assets/Scenes/<name>.scene in the prefab form, each top-level object of it a root
        // (a scene with no such file loads empty).
        static void RunSceneLoad()
        {
            var load = pendingLoad;
            if (load == null) return;
            pendingLoad = null;
            if (!load.Additive)
                foreach (var r in roots.ToArray())
                    if (!r.keepOnLoad) Guard(() => DestroyNow(r));
            // The name and index are recorded, and the old roots are already destroyed, even when
            // the scene file is absent. Unity refuses to load a scene that is missing from the
            // build settings and keeps the current one.
            Application.SetLoaded(load.Name, load.Index);
            Guard(() => BuildScene(load.Name));
            Time.LevelLoaded();
            load.Op.done = true;
            foreach (var mb in behaviours.ToArray())
                if (Live(mb)) Call(mb, "OnLevelWasLoaded", load.Index, true);
        }

        static void BuildScene(string name)
        {
            string file = System.IO.Path.Combine(AssetsPath, "Scenes", name + ".scene");
            if (name == null || !System.IO.File.Exists(file)) return;
            var template = Prefab.Build(name, Prefab.Decode(System.IO.File.ReadAllBytes(file)), p => Resources.Load(p, typeof(Object)));
            foreach (var t in template.transform.children.ToArray())
            {
                var g = (GameObject)Instantiate(t.go, null, false, null, null);
                g.name = t.go.name;
            }
        }
    }
}
