// Stand-in for the engine's services (UnityEngine): time, screen, touch input, the console,
// saved preferences, JSON, loaded resources, the application and the device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes in this stub, unlike Unity, where these give the current screen resolution
        /// in pixels.
        /// </summary>
        public static int width => 1242;
        public static int height => 2208;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        static Touch? _touch;

        public static int touchCount => _touch.HasValue ? 1 : 0;
        /// <summary>
        /// Any index gives the single touch, and with no touch this throws
        /// InvalidOperationException, unlike Unity, which rejects an index not below touchCount.
        /// </summary>
        public static Touch GetTouch(int index) => _touch.Value;

        /// <summary>The host's finger: a phase and a position for the coming frame, or none.</summary>
        public static void SetTouch(TouchPhase? phase, Vector2 position)
        {
            if (phase == null) { _touch = null; return; }
            var delta = _touch.HasValue ? new Vector2(position.x - _touch.Value.position.x, position.y - _touch.Value.position.y) : Vector2.zero;
            _touch = new Touch { phase = phase.Value, position = position, deltaPosition = delta };
        }

        internal static void EndFrame()
        {
            if (!_touch.HasValue) return;
            var t = _touch.Value;
            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) _touch = null;
            else _touch = new Touch { phase = TouchPhase.Stationary, position = t.position };
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Writes to standard output with a prefix, unlike Unity, which logs it as an error to its
        /// console and log file.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>Preferences kept in a JSON file (PlayerPrefs.path), written at the end of each frame.</summary>
    public static class PlayerPrefs
    {
        static bool _dirty;
        public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SytaVex", "PlayerPrefs.json");
        static Dictionary<string, JsonElement> _values;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
                return _values;
            }
        }

        /// <summary>Reads the file again at the next access (after path changed).</summary>
        public static void Reload() { _values = null; }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); _dirty = true; }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static void DeleteKey(string key) { Values.Remove(key); _dirty = true; }
        public static void DeleteAll() { Values.Clear(); _dirty = true; }

        internal static void Flush()
        {
            if (_dirty) Save();
        }

        public static void Save()
        {
            _dirty = false;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }

    /// <summary>JSON over public fields; a field of a class type is never null after FromJson.</summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using var doc = JsonDocument.Parse(json);
            return (T)Read(typeof(T), doc.RootElement, null);
        }

        /// <summary>
        /// Every public instance field is taken and no private one, unlike Unity's JsonUtility,
        /// which also takes private fields marked SerializeField and skips nested classes lacking
        /// the Serializable attribute.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public);

        static object Read(Type type, JsonElement e, object existing)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing ?? "";
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind != JsonValueKind.False && (existing as bool? ?? false));
            if (type.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, e.GetInt32()) : existing ?? Activator.CreateInstance(type);
            if (type.IsPrimitive) return e.ValueKind == JsonValueKind.Number ? Convert.ChangeType(e.GetDouble(), type) : existing ?? Activator.CreateInstance(type);
            if (type.IsArray)
            {
                var el = type.GetElementType();
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(i => Read(el, i, null)).ToArray() : null;
                if (items == null) return existing ?? Array.CreateInstance(el, 0);
                var arr = Array.CreateInstance(el, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var obj = existing ?? Activator.CreateInstance(type);
            if (e.ValueKind != JsonValueKind.Object) return obj;
            foreach (var f in Fields(type))
                f.SetValue(obj, e.TryGetProperty(f.Name, out var v) ? Read(f.FieldType, v, f.GetValue(obj)) : f.GetValue(obj) ?? Read(f.FieldType, default, null));
            return obj;
        }

        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            Write(obj, sb);
            return sb.ToString();
        }

        static void Write(object v, StringBuilder sb)
        {
            switch (v)
            {
                case null: sb.Append("{}"); break;
                case string s: sb.Append(JsonSerializer.Serialize(s)); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case Enum en: sb.Append(Convert.ToInt32(en)); break;
                case float f: sb.Append(f.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                case IConvertible c when v.GetType().IsPrimitive: sb.Append(Convert.ToString(c, System.Globalization.CultureInfo.InvariantCulture)); break;
                case IEnumerable list:
                    sb.Append('[');
                    bool first = true;
                    foreach (var item in list) { if (!first) sb.Append(','); first = false; Write(item, sb); }
                    sb.Append(']');
                    break;
                default:
                    sb.Append('{');
                    bool firstField = true;
                    foreach (var f in Fields(v.GetType()))
                    {
                        if (!firstField) sb.Append(',');
                        firstField = false;
                        sb.Append('"').Append(f.Name).Append("\":");
                        Write(f.GetValue(v), sb);
                    }
                    sb.Append('}');
                    break;
            }
        }
    }

    /// <summary>Assets by path, registered by the host as the build's Resources folder would hold them.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        public static void Register(string path, Object asset) => _assets[path] = asset;
        public static T Load<T>(string path) where T : Object => _assets.TryGetValue(path, out var a) ? a as T : null;
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, whatever machine runs it, unlike Unity, which reports the
        /// platform the player runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        /// <summary>
        /// Only prints the URL; nothing is opened, unlike Unity.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Built from the machine name here, unlike Unity, which takes an identifier from the
        /// device.
        /// </summary>
        public static string deviceUniqueIdentifier => "device-" + Environment.MachineName;
    }
}
