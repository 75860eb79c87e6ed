// Stand-in for UnityEngine: Time, Application, Screen, SystemInfo, Profiler, Handheld, Gizmos, Debug, Input, Random, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        internal static float unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1;
        // Real time, run Speed times faster like the frames.
        public static float realtimeSinceStartup { get { return (float)(clock.Elapsed.TotalSeconds * EngineHost.Speed); } }

        internal static void Reset()
        {
            time = deltaTime = smoothDeltaTime = unscaledTime = 0;
            frameCount = 0;
            timeScale = 1;
            clock.Restart();
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            smoothDeltaTime = smoothDeltaTime == 0 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
        }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed value, unlike Unity, which reports the platform the game runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get; internal set; }
        public static string temporaryCachePath { get; internal set; }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always reports a local network whatever the connection, unlike Unity, which reports the
        /// device's real reachability.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        // The scene is loaded at the end of the frame.
        public static void LoadLevel(string name) { EngineHost.pendingScene = name; }
        public static AsyncOperation LoadLevelAsync(string name)
        {
            EngineHost.pendingScene = name;
            return EngineHost.pendingLoad = new AsyncOperation();
        }
        /// <summary>
        /// Only writes the address to the output; Unity opens it in a browser or app.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Output.WriteLine("[url] " + url); }
        /// <summary>
        /// Only raises a flag and writes a line; Unity closes the application.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.Output.WriteLine("[quit]");
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed here, unlike Unity, which reports the device's screen.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static float dpi { get { return 320; } }
        /// <summary>
        /// Stored only, with no effect on the device sleeping.
        /// </summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static int systemMemorySize { get { return 2048; } }
        public static string deviceModel { get { return "Stand-in Android Device"; } }
    }

    public static class Profiler
    {
        public static uint usedHeapSize { get { return (uint)Math.Min(GC.GetTotalMemory(false), uint.MaxValue); } }
    }

    public static class Handheld
    {
        /// <summary>
        /// An empty body; on a device Unity hides the activity spinner here.
        /// </summary>
        public static void StopActivityIndicator() { }
    }

    // Nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        static void Write(string prefix, object message)
        {
            lock (EngineHost.Output) EngineHost.Output.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
        public static void Log(object message, Object context = null) { Write("", message); }
        public static void LogWarning(object message, Object context = null) { Write("[warning] ", message); }
        public static void LogError(object message, Object context = null) { Write("[error] ", message); }
        // The stack trace without the engine's own and reflection frames.
        public static void LogException(Exception exception, Object context = null)
        {
            string[] lines = exception.ToString().Split('\n');
            Write("[exception] ", string.Join("\n", Array.FindAll(lines, l => !l.Contains(" at System.Reflection.") && !l.Contains(" at UnityEngine."))));
        }
    }

    // Only the Android back key: down for one frame after EngineHost.Back().
    public static class Input
    {
        internal static bool escape, escapePending;
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && escape; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        /// <summary>
        /// System.Random.NextDouble never reaches 1, while Unity's Random.value may return 1.0 as
        /// well as 0.0.
        /// </summary>
        public static float value { get { return (float)rng.NextDouble(); } }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, one "kind key value" line each (key and value URL-escaped).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        // Beside persistentDataPath, not inside it, as on Android: deleting the game's files leaves them.
        static string FilePath { get { return Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] p = line.Split(' ');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                values[key] = p[0] == "i" ? (object)int.Parse(v) : p[0] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
            }
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(kind).Append(' ').Append(Uri.EscapeDataString(kv.Key)).Append(' ').Append(Uri.EscapeDataString(v)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        /// <summary>
        /// Every Set writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        static void Set(string key, object value) { values[key] = value; Save(); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
    }
}
