// Stand-in for the Unity engine (UnityEngine): time, log, application paths, input, saved prefs,
// resources and JSON. Time advances only when the host steps a frame; PlayerPrefs persist to a file
// in Application.persistentDataPath, which the setting GAME_DATA_DIR points anywhere; Resources reads
// the Resources folder beside the build output.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        internal static bool inFixedStep;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        static float frameDelta;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        public static float timeScale
        {
            get { return scale; }
            set { if (value < 0) throw new ArgumentException("Time.timeScale is out of range."); scale = value; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            unscaledTime += step;
            frameDelta = step * scale;
            time += frameDelta;
        }

        internal static void Reset()
        {
            scale = 1; time = unscaledTime = unscaledDeltaTime = frameDelta = 0; frameCount = 0; fixedDeltaTime = 0.02f; inFixedStep = false;
        }
    }

    public static class Debug
    {
        /// <summary>Where log lines go; standard output unless the host says otherwise.</summary>
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object message) => Sink(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Sink("Warning: " + message);
        /// <summary>
        /// The context argument is dropped in this stub, while Unity uses it to tie the message to
        /// an object in the editor.
        /// </summary>
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogException(Exception e) => Sink("Exception: " + e);
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string dataDir;
        /// <summary>The save folder: the setting GAME_DATA_DIR, else a folder under the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataDir == null)
                {
                    dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dataDir))
                        dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-save");
                }
                Directory.CreateDirectory(dataDir);
                return dataDir;
            }
            // Unity's persistentDataPath is read-only, but this stub lets the host set it. Setting
            // it also drops the cached PlayerPrefs, so they load again from the new folder.
            set { dataDir = value; PlayerPrefs.Reset(); }
        }
        /// <summary>
        /// This gives the build output folder, while Unity gives the project's Assets folder in the
        /// editor or the player's data folder in a build.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory;
        /// <summary>
        /// The identifier and version are fixed values in this stub, while Unity takes them from
        /// the player settings.
        /// </summary>
        public static string identifier => "com.game.app";
        public static string version => "1.0";
        /// <summary>
        /// The host can set this here to choose a state, while Unity's is read-only and follows the
        /// device.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The URLs the game asked to open, in order (no browser here).</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323
    }

    /// <summary>Keys and the pointer, as the host's input sets them (SetKey, SetMouse).</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLast = new HashSet<KeyCode>();
        static bool mouse, mouseLast;
        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        public static void SetMouse(bool down, Vector3 position) { mouse = down; mousePosition = position; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLast.Contains(key);
        /// <summary>
        /// Only button 0 is modelled here, so the right and middle buttons always read as up,
        /// unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse && !mouseLast;

        internal static void EndFrame()
        {
            heldLast.Clear(); heldLast.UnionWith(held); mouseLast = mouse;
        }
        internal static void Reset() { held.Clear(); heldLast.Clear(); mouse = mouseLast = false; mousePosition = Vector3.zero; }
    }

    /// <summary>Saved preferences: a JSON file in persistentDataPath, written at each change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        var raw = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                        foreach (var kv in raw) values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
                    }
                }
                return values;
            }
        }

        static void Write() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        /// <summary>
        /// Each set rewrites the whole file here at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Write(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void DeleteAll() { Values.Clear(); Write(); }
        internal static void Reset() { values = null; }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset(string text) { m_text = text; }
        public string text => m_text;
        public override string ToString() => m_text;
    }

    /// <summary>Loads what the game keeps in Resources: text files as TextAsset, by path without the extension.</summary>
    public static class Resources
    {
        /// <summary>The Resources folder: beside the build output.</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load<Object>(path);
        /// <summary>
        /// Every matching file becomes a TextAsset, so asking for any other type gives null here,
        /// unlike Unity, which also loads textures, prefabs and other assets.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var dir = Path.GetDirectoryName(Path.Combine(Root, path));
            var name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir))
            {
                if (Path.GetFileNameWithoutExtension(f) != name) continue;
                var asset = new TextAsset(File.ReadAllText(f)) { name = name };
                return asset as T;
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serialization.JsonSettings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var obj = JsonConvert.DeserializeObject(json, type, Serialization.JsonSettings);
            Serialization.FillNulls(obj);
            return obj;
        }
        public static void FromJsonOverwrite(string json, object target)
        {
            JsonConvert.PopulateObject(json, target, Serialization.JsonSettings);
            Serialization.FillNulls(target);
        }
    }
}
