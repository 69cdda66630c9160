// Stand-in for UnityEngine's static services: Time, Random, Debug, PlayerPrefs (JSON file),
// Screen, Application, Input, Social and the UnityEngine.SocialPlatforms interfaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float fixedDeltaTime { get; internal set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        internal static double timeD;
        public static float time { get { return (float)timeD; } }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) { rng = new System.Random(seed); }

        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

        /// <summary>
        /// Never returns max here, since NextDouble stays below 1, whereas Unity's float Range can
        /// also return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        public static float value { get { return (float)rng.NextDouble(); } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Writes to standard output exactly as Log does, with no error marking, unlike Unity,
        /// which logs it as an error.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;   // int, float or string
        static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "runner-game", "playerprefs.json");

        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; values = null; Load(); }
        }

        static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }

        static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(filePath)) return;
            try
            {
                JsonObject root = JsonNode.Parse(File.ReadAllText(filePath)) as JsonObject;
                if (root == null) return;
                foreach (var kv in root)
                {
                    string type = (string)kv.Value["type"];
                    JsonNode v = kv.Value["value"];
                    if (type == "int") values[kv.Key] = (int)v;
                    else if (type == "float") values[kv.Key] = (float)v;
                    else if (type == "string") values[kv.Key] = (string)v;
                }
            }
            catch (Exception e) { Debug.LogError("PlayerPrefs: cannot read " + filePath + ": " + e.Message); }
        }

        public static void Save()
        {
            JsonObject root = new JsonObject();
            foreach (var kv in Values)
            {
                JsonObject entry = new JsonObject();
                if (kv.Value is int i) { entry["type"] = "int"; entry["value"] = i; }
                else if (kv.Value is float f)
                {
                    entry["type"] = "float";
                    entry["value"] = float.IsFinite(f) ? JsonValue.Create(f) : JsonValue.Create(0f);
                }
                else { entry["type"] = "string"; entry["value"] = (string)kv.Value; }
                root[kv.Key] = entry;
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(filePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        /// <summary>
        /// Each setter here rewrites the whole file at once, whereas Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        public static bool isQuitRequested { get; internal set; }
        /// <summary>
        /// Only raises a flag here, while Unity's Quit closes the player.
        /// </summary>
        public static void Quit() { isQuitRequested = true; }
    }

    public static class Input
    {
        // The held keys with the frames each stays held, and those that went down this frame.
        internal static readonly Dictionary<string, int> heldKeys = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        internal static readonly HashSet<string> keysDown = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// An unknown key name gives false here, unlike Unity, which throws.
        /// </summary>
        public static bool GetKeyDown(string name) { return keysDown.Contains(name); }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        // Without a platform, a local user whose Authenticate answers false.
        public static ILocalUser localUser { get { return Active == null ? NoUser.Instance : Active.localUser; } }

        sealed class NoUser : ILocalUser
        {
            internal static readonly NoUser Instance = new NoUser();
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else if (callback != null) callback(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else if (callback != null) callback(false);
        }

        public static void ShowAchievementsUI() { if (Active != null) Active.ShowAchievementsUI(); }
    }
}
