// Stand-in for the Unity engine's static services: Time, Input, KeyCode, Application, Debug,
// PlayerPrefs (kept in a file), Resources (files under src/Resources) and Social.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// A fixed 0.02 seconds every frame, unlike Unity, which gives the measured time the last
        /// frame took.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode { Escape }

    /// <summary>Mouse button 0 and the keys, set by the host; down and up hold for one frame.</summary>
    public static class Input
    {
        private static bool held, down, up;
        private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>
        /// The button number is ignored in all three mouse checks, so every button reads as button
        /// 0, unlike Unity, which tracks each button apart.
        /// </summary>
        public static bool GetMouseButton(int button) { return held; }
        public static bool GetMouseButtonDown(int button) { return down; }
        public static bool GetMouseButtonUp(int button) { return up; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static void SetMouseButton(bool value)
        {
            if (value != held) { down = value; up = !value; }
            held = value;
        }

        public static void SetKey(KeyCode key, bool value)
        {
            if (value) keys.Add(key);
            else keys.Remove(key);
        }

        internal static void EndFrame() { down = up = false; }
    }

    public static class Application
    {
        public static int targetFrameRate;

        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        /// <summary>
        /// Only logs the address, unlike Unity, which opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Engine.Log("open URL " + url); }
        public static void Quit() { Engine.quit = true; Engine.Log("quit"); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Log("log " + message); }
    }

    /// <summary>Kept in a file, so a second start reads what the first wrote. The path is a setting.</summary>
    public static class PlayerPrefs
    {
        public static string path = System.Environment.GetEnvironmentVariable("PREFS_FILE") ?? "player.prefs";
        private static string loadedPath;
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return Get(key) is int value ? value : 0; }
        public static float GetFloat(string key) { return Get(key) is float value ? value : 0f; }
        public static string GetString(string key) { return Get(key) as string ?? string.Empty; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            Load();
            values.Clear();
            Write();
        }

        /// <summary>Reads the file once for each path it is set to.</summary>
        private static void Load()
        {
            if (loadedPath == path) return;
            loadedPath = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split('\t');
                if (parts[0] == "i") values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[0] == "f") values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else values[parts[1]] = parts[2];
            }
        }

        private static object Get(string key)
        {
            Load();
            return values.TryGetValue(key, out var found) ? found : null;
        }

        private static void Set(string key, object value)
        {
            Load();
            values[key] = value;
            Write();
        }

        private static void Write()
        {
            var lines = new List<string>();
            foreach (var pair in values)
            {
                var type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                lines.Add(type + "\t" + pair.Key + "\t" + System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(path, lines);
        }
    }

    /// <summary>Loads the file at that path under src/Resources (copied beside the program), any extension.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            var folder = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder)) return null;
            foreach (var file in Directory.GetFiles(folder))
            {
                if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path)) continue;
                var name = Path.GetFileName(path);
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    // Sounds and images come back holding only a name and no data, unlike Unity,
                    // which loads their contents.
                    case ".wav": case ".ogg": case ".mp3": return new AudioClip { name = name };
                    case ".png": case ".jpg": return new Texture2D { name = name };
                    default: return new TextAsset { name = name, bytes = File.ReadAllBytes(file) };
                }
            }
            return null;
        }
    }

    /// <summary>Answered by the platform that was made active (the Google Play Games stand-in).</summary>
    public static class Social
    {
        public static ISocialPlatform Active;

        /// <summary>
        /// With no platform activated this throws NullReferenceException, unlike Unity, whose
        /// Social.Active falls back to a built-in local platform.
        /// </summary>
        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, System.Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(System.Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, System.Action<bool> callback);
    }
}
