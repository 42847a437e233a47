// Stand-in for Unity's static services: Time, Input (set by the example), Application, Cursor,
// Screen and QualitySettings (a display stand-in), PlayerPrefs (a JSON file) and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Time
    {
        public static int frameCount;
        /// <summary>
        /// The step is fixed at 1/60 s here, so Time.time is simply frameCount / 60. In Unity,
        /// deltaTime is measured each frame and varies.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float fixedDeltaTime => 1f / 60f;
        public static double timeAsDouble => frameCount / 60.0;
        public static float time => (float)timeAsDouble;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> down = new HashSet<string>();
        public static Vector3 mousePosition;

        /// <summary>Holds an axis at a value until it is set again.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>A button or key down for the next frame.</summary>
        public static void Press(string name) => down.Add(name);
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { axes.Clear(); down.Clear(); mousePosition = Vector3.zero; }

        /// <summary>
        /// An axis that was never set reads 0 here. Unity throws an ArgumentException for an axis
        /// name that is not defined in its Input settings.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        /// <summary>
        /// This returns the same value as GetAxis here. In Unity, GetAxis applies smoothing and
        /// GetAxisRaw does not.
        /// </summary>
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetMouseButtonDown(int button) => down.Contains("Mouse" + button);
        public static bool anyKeyDown => down.Count > 0;
    }

    public static class Application
    {
        public static void Quit() { Debug.Log("quit"); Engine.quit = true; }
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => $"{width} x {height} @ {refreshRate}Hz";
    }

    public static class Screen
    {
        public static readonly Resolution[] resolutions =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
        };
        public static Resolution currentResolution = resolutions[2];
        public static bool fullScreen = true;
        public static int width => currentResolution.width;
        public static int height => currentResolution.height;
        /// <summary>
        /// The new size takes effect at once here. Unity applies a resolution change only when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        public static readonly string[] names = { "Low", "Medium", "High", "Ultra" };
        static int level = 2;
        public static int vSyncCount = 1;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index) => level = index;
    }

    /// <summary>Kept in PlayerPrefs.json in the working directory, so a save lasts between starts.</summary>
    public static class PlayerPrefs
    {
        const string File = "PlayerPrefs.json";
        static JsonObject Data => System.IO.File.Exists(File) ? JsonNode.Parse(System.IO.File.ReadAllText(File)).AsObject() : new JsonObject();
        static void Set(string key, JsonNode value)
        {
            var d = Data;
            d[key] = value;
            System.IO.File.WriteAllText(File, d.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
        static JsonNode Get(string key) => Data.TryGetPropertyValue(key, out var v) ? v : null;

        public static bool HasKey(string key) => Get(key) != null;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key) is JsonNode v ? (int)v.GetValue<double>() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key) is JsonNode v ? (float)v.GetValue<double>() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) is JsonNode v ? v.GetValue<string>() : defaultValue;
        public static void DeleteAll() => System.IO.File.Delete(File);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
