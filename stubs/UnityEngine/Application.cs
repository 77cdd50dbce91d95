// Stand-in for UnityEngine's Application, Screen, Time and SystemInfo: an Android device with a fixed 1280x720 screen; time advances 1/30 s a frame.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        static string loadedName = "";
        static int loadedIndex;

        /// <summary>
        /// Always Android, on any machine that runs this; Unity reports the platform the game is
        /// actually running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        /// <summary>
        /// A fixed Chinese here, whereas Unity gives the language the device is set to.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.Chinese;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// A fixed "1.0" here, where Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";

        // The editor's meaning: the Assets folder (a player's own data lives nowhere on disk here).
        public static string dataPath => Engine.AssetsPath.Replace('\\', '/');
        /// <summary>
        /// Built from the Assets folder here, while on an Android player Unity gives a jar: URL
        /// inside the APK.
        /// </summary>
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";


        public static void LoadLevel(string name) => Engine.QueueLoad(name, IndexOf(name), false);
        public static void LoadLevel(int index) => Engine.QueueLoad(NameOf(index), index, false);
        public static void LoadLevelAdditive(string name) => Engine.QueueLoad(name, IndexOf(name), true);
        public static void LoadLevelAdditive(int index) => Engine.QueueLoad(NameOf(index), index, true);
        public static AsyncOperation LoadLevelAsync(string name) => Engine.QueueLoad(name, IndexOf(name), false);
        public static AsyncOperation LoadLevelAsync(int index) => Engine.QueueLoad(NameOf(index), index, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Engine.QueueLoad(name, IndexOf(name), true);
        public static AsyncOperation LoadLevelAdditiveAsync(int index) => Engine.QueueLoad(NameOf(index), index, true);

        // Scenes are not written: a name gets the next free index the first time it is loaded.
        static readonly System.Collections.Generic.List<string> levels = new System.Collections.Generic.List<string>();
        static int IndexOf(string name) { int i = levels.IndexOf(name); if (i < 0) { levels.Add(name); i = levels.Count - 1; } return i; }
        /// <summary>
        /// An index past the known names gets a made-up "Level&lt;n&gt;" name and still loads,
        /// where Unity logs that the level is not in the build settings and loads nothing.
        /// </summary>
        static string NameOf(int index) { while (levels.Count <= index) levels.Add("Level" + levels.Count); return levels[index]; }

        internal static void SetLoaded(string name, int index) { loadedName = name; loadedIndex = index; }
        internal static void Reset() { loadedName = ""; loadedIndex = 0; levels.Clear(); Engine.QuitRequested = false; }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            if (!Engine.QuitRequested) Engine.Broadcast("OnApplicationQuit", null, false);
            Engine.QuitRequested = true;
        }
        /// <summary>
        /// Only logged here; Unity opens the URL in the device's browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;
    }

    public static class Time
    {
        static float mTimeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        // Game frames, not the wall clock: each frame is 1/30 s (Engine.Run paces frames to real time).
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get => mTimeScale; set => mTimeScale = Math.Max(0f, value); }
        static float levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            unscaledTime += unscaledDeltaTime;
            deltaTime = Engine.FrameTime * mTimeScale;
            time += deltaTime;
        }
        internal static void FixedStep() => fixedTime += fixedDeltaTime;
        internal static void LevelLoaded() => levelLoadTime = time;
        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = levelLoadTime = fixedTime = 0f;
            frameCount = 0; mTimeScale = 1f;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // A stable id per data folder, as a device keeps its own.
                string file = Path.Combine(Engine.DataPath, "device-id.txt");
                try
                {
                    if (File.Exists(file)) return File.ReadAllText(file).Trim();
                    Directory.CreateDirectory(Engine.DataPath);
                    string id = Guid.NewGuid().ToString("N");
                    File.WriteAllText(file, id);
                    return id;
                }
                catch (IOException) { return "0123456789abcdef0123456789abcdef"; }
            }
        }
    }
}
