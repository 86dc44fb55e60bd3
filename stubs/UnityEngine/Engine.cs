// Stand-in for the Unity engine: time, log, screen, input, application, resources, prefs, settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return EngineHost.s_time; } }
        public static float deltaTime { get { return EngineHost.FrameStep * timeScale; } }
        public static float timeSinceLevelLoad { get { return EngineHost.s_time - EngineHost.s_levelTime; } }
        /// <summary>
        /// This is frames times the fixed step, so it is not wall-clock time, and it also ignores
        /// timeScale. Unity's realtimeSinceStartup follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get { return EngineHost.s_frame * EngineHost.FrameStep; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return EngineHost.s_frame; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    public static class Screen
    {
        // The size the game lays its windows out for.
        public static int width { get; set; } = 960;
        public static int height { get; set; } = 640;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { Escape = 27, Menu = 319 }

    public static class Input
    {
        public static Vector3 mousePosition { get; set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        static bool[] s_held = new bool[3];
        static int[] s_downFrame = { -1, -1, -1 };
        static int s_upFrame = -1;
        // A press from the start or a test: held until released, "down" only in the frame it began.
        public static void SetMouseButton(int button, bool held)
        {
            if (held && !s_held[button])
            {
                s_downFrame[button] = Time.frameCount;
            }
            s_held[button] = held;
            s_upFrame = -1;
        }
        // A tap (a click): the pointer is down at the point in the next frame and up after it.
        public static void Tap(Vector3 at)
        {
            mousePosition = at;
            SetMouseButton(0, true);
            s_upFrame = Time.frameCount + 1;
        }
        public static bool GetMouseButton(int button) { return s_held[button] && (0 != button || s_upFrame < 0 || Time.frameCount < s_upFrame); }
        public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && s_downFrame[button] == Time.frameCount; }
        /// <summary>
        /// Always false in this stub, so Escape and Menu key handlers never run. Unity reports a
        /// real key press in its frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Quaternion.identity; } }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, Normal = 2, High = 4 }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string dataPath { get { return EngineHost.DataPath; } }
        /// <summary>
        /// This is the same folder as dataPath in this stub. In Unity, StreamingAssets is a
        /// separate folder inside the data folder, or inside the app package on Android.
        /// </summary>
        public static string streamingAssetsPath { get { return EngineHost.DataPath; } }
        public static string persistentDataPath
        {
            get
            {
                // The folder is a fixed name under the system temp path in this stub. Unity uses a
                // folder for each app in the user's data location.
                string p = Path.Combine(Path.GetTempPath(), "ZaldaDor");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static string version { get { return "1.0"; } }
        public static string loadedLevelName { get { return EngineHost.s_level; } }
        // Set by Quit; the start ends when it sees it.
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// This stub only logs the link. Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void LoadLevel(string name) { EngineHost.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadSceneAsync(name); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return EngineHost.LoadAsset(path, null); }
        public static Object Load(string path, Type type) { return EngineHost.LoadAsset(path, type); }
        public static T Load<T>(string path) where T : Object { return (T)EngineHost.LoadAsset(path, typeof(T)); }
        public static void UnloadAsset(Object o) { }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "stand-in"; } }
        public static string deviceUniqueIdentifier { get { return "stand-in-" + Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static bool supportsGyroscope { get { return false; } }
    }

    // Values in memory, saved to one file under persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] f = line.Split('\t');
                            if (f.Length == 3)
                            {
                                string v = Uri.UnescapeDataString(f[2]);
                                s_values[Uri.UnescapeDataString(f[0])] = f[1] == "i" ? (object)int.Parse(v) : f[1] == "f" ? (object)float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
                            }
                        }
                    }
                }
                return s_values;
            }
        }

        static T Get<T>(string key, T def)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T ? (T)v : def;
        }
        static void Set(string key, object v)
        {
            Values[key] = v;
            // Every change rewrites the whole file at once in this stub. Unity keeps changes in
            // memory until Save or a normal quit.
            Save();
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int def) { return Get(key, def); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float def) { return Get(key, def); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string def) { return Get(key, def); }
        public static void SetInt(string key, int v) { Set(key, v); }
        public static void SetFloat(string key, float v) { Set(key, v); }
        public static void SetString(string key, string v) { Set(key, v); }
        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }
        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + t + "\t" + Uri.EscapeDataString(v));
            }
            File.WriteAllLines(FilePath, lines);
        }
    }

    public enum AnisotropicFiltering { Disable, Enable }

    public static class QualitySettings
    {
        public static int pixelLightCount { get; set; }
        public static AnisotropicFiltering anisotropicFiltering { get; set; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    }

}

namespace UnityEngine.Scripting
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
    }
}
