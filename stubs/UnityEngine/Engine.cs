// Not in Unity: the stand-in engine's own driver. Settings (data/assets folders, URL map, output), the frame loop, Post and UnitySendMessage.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const int FramesPerSecond = 30;
        public const float FrameTime = 1f / FramesPerSecond;

        // ---- Settings ----
        static string dataPath, assetsPath;
        static Dictionary<string, string> urlMap;
        static TextWriter output;

        /// <summary>PlayerPrefs file and the Caching folder (env GAME_DATA_DIR, default ./data).</summary>
        public static string DataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    dataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? "data" : env);
                }
                return dataPath;
            }
            set { dataPath = value == null ? null : Path.GetFullPath(value); PlayerPrefs.Forget(); }
        }

        /// <summary>The Assets folder: Resources.Load reads its Resources/ (env GAME_ASSETS_DIR, default the first Assets folder walking up).</summary>
        public static string AssetsPath
        {
            get
            {
                if (assetsPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_ASSETS_DIR");
                    assetsPath = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env)
                        : FindAssetsUp(Directory.GetCurrentDirectory()) ?? FindAssetsUp(AppContext.BaseDirectory) ?? Path.GetFullPath("Assets");
                }
                return assetsPath;
            }
            set => assetsPath = value == null ? null : Path.GetFullPath(value);
        }
        static string FindAssetsUp(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "Assets");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        /// <summary>URL prefix rewrites (env GAME_URL_MAP "prefix=replacement;prefix2=replacement2"). The longest matching prefix wins.</summary>
        public static Dictionary<string, string> UrlMap
        {
            get
            {
                if (urlMap == null)
                {
                    urlMap = new Dictionary<string, string>();
                    string env = Environment.GetEnvironmentVariable("GAME_URL_MAP");
                    if (!string.IsNullOrEmpty(env))
                        foreach (var pair in env.Split(';'))
                        {
                            int eq = pair.IndexOf('=');
                            if (eq > 0) urlMap[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
                        }
                }
                return urlMap;
            }
            set => urlMap = value;
        }

        public static string MapUrl(string url)
        {
            if (url == null) return null;
            string best = null;
            lock (UrlMap)
                foreach (var kv in UrlMap)
                    if (url.StartsWith(kv.Key, StringComparison.Ordinal) && (best == null || kv.Key.Length > best.Length)) best = kv.Key;
            return best == null ? url : UrlMap[best] + url.Substring(best.Length);
        }

        /// <summary>Where Debug.Log and the console write (default Console.Out).</summary>
        public static TextWriter Out
        {
            get => output ?? Console.Out;
            set => output = value;
        }
        internal static readonly object OutLock = new object();
        internal static void WriteLine(string s)
        {
            lock (OutLock) { Out.WriteLine(s); Out.Flush(); }
        }

        // ---- Cross-thread posts ----
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

        /// <summary>Thread-safe: runs the action on the frame thread at the start of the next frame.</summary>
        public static void Post(Action a)
        {
            if (a != null) posted.Enqueue(a);
        }

        /// <summary>Thread-safe, as Unity's Java-side UnitySendMessage: on the next frame GameObject.Find(objectName).SendMessage(method, message).</summary>
        public static void UnitySendMessage(string objectName, string method, string message)
        {
            Post(() =>
            {
                var g = GameObject.Find(objectName);
                if (g == null) { Debug.LogWarning("UnitySendMessage: object " + objectName + " not found"); return; }
                g.SendMessage(method, message);
            });
        }

        /// <summary>Holds a key down for the next frame (Input.GetKeyDown/GetKey true then, GetKeyUp the frame after).</summary>
        public static void PressKey(KeyCode key) => Input.Press(key);

        /// <summary>Set by Application.Quit: the loop that runs frames (the console) stops.</summary>
        public static bool QuitRequested { get; set; }


        // ---- The frame ----
        static bool inFrame;

        /// <summary>Runs one frame: posted actions, Start, Update, Invoke timers, coroutines, LateUpdate, end-of-frame coroutines, pending Destroy, scene load.</summary>
        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame called from inside a frame");
            inFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                int n = posted.Count;
                for (int i = 0; i < n && posted.TryDequeue(out var a); i++) Guard(a);
                RunStarts();
                RunFixedUpdates();
                CallAll("Update");
                RunInvokes();
                RunDelayedDestroys();
                ResumeCoroutines(false);
                CallAll("LateUpdate");
                ResumeCoroutines(true);
                FlushDestroys();
                RunSceneLoad();
                FlushDestroys();
            }
            finally { inFrame = false; }
        }

        /// <summary>Runs frames for that much game time (30 a second), paced to real time so replies from other threads arrive.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds * FramesPerSecond - 1e-4));
            var clock = Stopwatch.StartNew();
            for (int i = 1; i <= frames; i++)
            {
                Frame();
                long due = (long)(i * 1000.0 / FramesPerSecond);
                long wait = due - clock.ElapsedMilliseconds;
                if (wait > 0) Thread.Sleep((int)wait);
            }
        }

        /// <summary>Destroys every object and clears the engine's statics (time, input, scene, prefs cache, Resources cache), for tests. Settings and Java registrations stay.</summary>
        public static void Reset()
        {
            while (posted.TryDequeue(out _)) { }
            foreach (var r in roots.ToArray()) Guard(() => DestroyNow(r));
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); delayedDestroys.Clear();
            pendingLoad = null;
            Time.Reset(); Input.Reset(); Random.Reset();
            Application.Reset();
            PlayerPrefs.Forget();
            Resources.Reset();
            inFrame = false;
        }

        // A type by name across every loaded assembly (global namespace first, then UnityEngine, then any namespace).
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        internal static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (typeCache)
            {
                if (typeCache.TryGetValue(name, out var t)) return t;
                Type byShortName = null;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, x => x != null); }
                    foreach (var x in types)
                    {
                        if (x.FullName == name || (x.Namespace == null && x.Name == name) || x.FullName == "UnityEngine." + name) { t = x; break; }
                        if (byShortName == null && x.Name == name && !x.IsNested) byShortName = x;
                    }
                    if (t != null) break;
                }
                t = t ?? byShortName;
                if (t != null) typeCache[name] = t;
                return t;
            }
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(Unwrap(e)); }
        }
        internal static Exception Unwrap(Exception e)
        {
            while (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return e;
        }
    }
}
