// Stand-in for the Unity engine's services that the game's scripts call (UnityEngine.Time,
// Application, PlayerPrefs, Resources, Screen, Input, Shader, Debug, Gizmos, GUI, Social, WWW and
// the serialization attributes). Unity is not rebuilt: the prefs live in memory, scenes are not
// loaded (a load only changes loadedLevelName), nothing is drawn, no user is signed in to a social
// platform, and WWW reads local files, since there is no network.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, WP8Player }

    public static class Application
    {
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        public static int targetFrameRate;
        public static RuntimePlatform platform = RuntimePlatform.WP8Player;
        public static string loadedLevelName { get; private set; }

        public static void LoadLevel(string name) { loadedLevelName = name; }

        /// <summary>The scene counts as loaded, and the operation done, in the next frame.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation(name);
            loads.Add(op);
            return op;
        }

        internal static void CompleteLoads()
        {
            foreach (AsyncOperation op in loads)
            {
                LoadLevel(op.levelName);
                op.progress = 1f;
            }
            loads.Clear();
        }

        internal static void Reset()
        {
            loads.Clear();
            loadedLevelName = "";
            platform = RuntimePlatform.WP8Player;
            targetFrameRate = 0;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal readonly string levelName;
        internal AsyncOperation(string levelName) { this.levelName = levelName; }
        public float progress { get; internal set; }
        public bool isDone { get { return progress >= 1f; } }
    }

    /// <summary>Player preferences, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void Save() { }
        public static void DeleteAll() { prefs.Clear(); }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return prefs.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }

    public static class Resources
    {
        /// <summary>The asset that the host registered under the path, else null.</summary>
        public static Object Load(string path) { return Host.LoadResource(path); }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 480;
    }

    public static class Input
    {
        /// <summary>The phone's tilt, which the host sets.</summary>
        public static Vector3 acceleration;
    }

    public static class Shader
    {
        public static void SetGlobalFloat(string propertyName, float value) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GUI
    {
        public static Color color = Color.white;

        /// <summary>True when the host's tap of this frame falls inside the button.</summary>
        public static bool Button(Rect position, string text)
        {
            return Host.click.HasValue && position.Contains(Host.click.Value);
        }
    }

    public static class Social
    {
        /// <summary>The scores reported, which no platform receives.</summary>
        public static readonly List<long> reportedScores = new List<long>();

        /// <summary>No user is signed in to a social platform, so every report fails.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback) { reportedScores.Add(score); callback(false); }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        readonly byte[] data;
        public Texture2D(byte[] data) { this.data = data; }
        public byte[] GetRawTextureData() { return data; }
    }

    /// <summary>Reads a file:// address from disk at once; there is no network.</summary>
    public class WWW : YieldInstruction
    {
        readonly byte[] bytes;
        public WWW(string url) { bytes = File.ReadAllBytes(new Uri(url).LocalPath); }
        public Texture2D texture { get { return new Texture2D(bytes); } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
